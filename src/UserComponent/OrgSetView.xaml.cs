/*
 * Collects article settings: one article type chosen by click, plus up to three audience and three
 * style labels chosen by checkboxes. Checkbox clicks keep the two local JArrays in step with the
 * checked boxes and refuse a fourth pick. Confirm rebuilds the shared APP.OriSetArray in a fixed
 * order: article name, audiences joined by "、", then styles joined the same way. Close and Cancel
 * empty APP.OriSetArray instead. Every exit passes through TransData, which clears both local
 * lists and calls the host's closeSet delegate.
 */
using talbeno.Common;
using talbeno.ViewModels;
using HandyControl.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace talbeno.UserComponent
{
    /// <summary>
    /// OrgSetView.xaml 的交互逻辑
    /// </summary>
    public partial class OrgSetView : UserControl
    {
        public delegate void CloseSet(String value1);
        public CloseSet closeSet;
        /// <summary>
        /// Labels of the checked audience boxes, in click order, capped at 3.
        /// </summary>
        JArray reader = new JArray();
        JArray style = new JArray();

        public OrgSetView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OrgSetView_Loaded);
        }

        private void OrgSetView_Loaded(object sender, RoutedEventArgs e)
        {
            // A new view model is built on each load, so options are rebuilt every time the view
            // appears.
            DataContext = new OriginalSetViewModel();
        }

        private void Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            APP.OriSetArray.RemoveAll();
            // Empties the shared settings so closing without confirming leaves none behind.
            TransData("");
        }
        private void TransData(String u)
        {
            // Clearing both lists lets the next open start with no picks carried over.
            style.RemoveAll();
            reader.RemoveAll();
            closeSet(u);
        }

        /// <summary>
        /// Adding happens only while fewer than 3 labels are held; a fourth check is undone and a
        /// message shown. Unchecking removes entries equal to the box's label.
        /// </summary>
        private void ReaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            string checktext = checkBox.Content.ToString();

            if (checkBox != null)
            {
                if (checkBox.IsChecked.GetValueOrDefault())
                {
                    if (reader.Count < 3)
                    {
                        reader.Add(checktext);
                    }
                    else
                    {
                        HandyControl.Controls.MessageBox.Show("最多只能选中3个选项");
                        checkBox.IsChecked = false;
                    }
                }
                else
                {
                    for (int i = 0; i < reader.Count; i++)
                    {
                        if (reader[i].ToString() == checktext)
                        {
                            reader.RemoveAt(i);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same 3-pick rule as the audience boxes, applied to the style list.
        /// </summary>
        private void StyleCheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            string checktext = checkBox.Content.ToString();

            if (checkBox != null)
            {
                if (checkBox.IsChecked.GetValueOrDefault())
                {
                    if (style.Count < 3)
                    {
                        style.Add(checktext);
                    }
                    else
                    {
                        HandyControl.Controls.MessageBox.Show("最多只能选中3个选项");
                        checkBox.IsChecked = false;
                    }
                }
                else
                {
                    for (int i = 0; i < style.Count; i++)
                    {
                        if (style[i].ToString() == checktext)
                        {
                            style.RemoveAt(i);
                        }
                    }
                }
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            APP.OriSetArray.RemoveAll();
            TransData("");
        }

        /// <summary>
        /// Records the clicked item's TypeModel Id and Name globally; ConfirmButton_Click later
        /// reads the name.
        /// </summary>
        private void Article_Click(object sender, RoutedEventArgs e)
        {
            var model = (sender as FrameworkElement).DataContext as Models.TypeModel;
            APP.ChangeType = model.Id.ToString();
            APP.ArticleString = model.Name;
        }

        /// <summary>
        /// Both lists must be non-empty, or a warning is shown and the view stays open. For
        /// example, audiences "A","B" and style "C" give OriSetArray [article, "A、B", "C"].
        /// </summary>
        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            APP.OriSetArray.RemoveAll();
            APP.OriSetArray.Add(APP.ArticleString);
            if (reader.Count > 0)
            {
                String readerValue = string.Join("、", reader);
                APP.OriSetArray.Add(readerValue);
            }
            else
            {
                Growl.Warning("请选择对应人群");
                return;
            }
            if (style.Count > 0)
            {
                String styleValue = string.Join("、", style);
                APP.OriSetArray.Add(styleValue);
            }
            else
            {
                Growl.Warning("请选择对应风格");
                return;
            } 
            TransData("");
        }
    }
}
