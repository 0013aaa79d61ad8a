/*
 * Sends the typed text to one of two rewrite requests and types the streamed reply into the output
 * box one character at a time. Each of the two buttons checks for input, login and membership or
 * remaining coins, then calls SeniorWyc, which disables the buttons and sends content, slider
 * strength, type and any conditions. The reply does not come back from that call: it arrives as
 * chunks through Request.MyEvent, which MyClass_MyEvent adds to result while a 15 ms timer reveals
 * it until a trailing '|' marks the end. Copy, save and export act on the output, and
 * ChooseOriginalModel loads a saved work back into the page and sets the writingModel that
 * ClickSave fills.
 */
using talbeno.Api;
using talbeno.Models;
using talbeno.Utils;
using talbeno.ViewModels;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using static System.Net.WebRequestMethods;

namespace talbeno.Views
{
    /// <summary>
    /// Original.xaml 的交互逻辑
    /// </summary>
    public partial class Original : Page
    {
        /// <summary>
        /// Records whether the last request went to the L3 endpoint; ClickSave uses it to label the
        /// saved work.
        /// </summary>
        private bool isSenior;
        /// <summary>
        /// The first open MainWindow found when the page is built; login, VIP, loading and
        /// navigation all go through it.
        /// </summary>
        private MainWindow _mainWindow = Application.Current.Windows
                                       .Cast<Window>()
                                       .FirstOrDefault(window => window is MainWindow)
                                        as MainWindow;
        /// <summary>
        /// Set by ChooseOriginalModel, either to the work being reopened or to a new blank model,
        /// and filled and inserted by ClickSave.
        /// </summary>
        public WritingModel writingModel;
        private OriginalSetViewModel viewModel;
        /// <summary>
        /// Accumulates every streamed chunk; Timer_Tick reads it on each tick, so text arriving
        /// mid-animation is still shown.
        /// </summary>
        string result = "";
        /// <summary>
        /// True from the first chunk until Timer_Tick sees the end marker; it keeps later chunks
        /// from starting a second timer and blocks Back.
        /// </summary>
        bool isResult = false;
        /// <summary>
        /// Number of characters of result already shown in the output box.
        /// </summary>
        int currentIndex = 0;
        private string intensity = "2";
        private DispatcherTimer timer;
        public Original()
        {
            InitializeComponent();
            viewModel = new OriginalSetViewModel();
            this.DataContext = viewModel;
            // The handler runs for every message the static Request.MyEvent raises, which is how
            // reply chunks reach this page.
            Request.MyEvent += MyClass_MyEvent;
        }
        /// <summary>
        /// Shows the character count against the 5000 limit, for example 120 characters give
        /// "120/5000".
        /// </summary>
        private void InputTextChanged(object sender, TextChangedEventArgs e)
        {
            if (inputText.Text == "")
            {
                textMaxLength.Text = "0/5000";
            }
            else
            {
                textMaxLength.Text = inputText.Text.Length.ToString()+"/5000";
            }
        }

        private void OutputTextChanged(object sender, TextChangedEventArgs e)
        {
        }


        /// <summary>
        /// Checks run in order: empty input, then login, then membership; a non-member goes ahead
        /// only while Common.APP.Coins is not exactly the string "0". Type "0" selects the L2
        /// request.
        /// </summary>
        private void ClickInput(object sender, RoutedEventArgs e)
        {
            outputText.Text = "";
            // Each line break, CRLF or a lone LF or CR, becomes one comma: "a\r\nb\nc" is sent as
            // "a,b,c".
            string content = inputText.Text.Replace("\r\n",",").Replace("\n", ",").Replace("\r", ",");
            // The check uses the raw input, so content built above is only used once this passes.
            if ("" == inputText.Text)
            {
                HandyControl.Controls.Growl.Info("请输入文本");
                return;
            }
            if (talbeno.Utils.UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                _mainWindow.ClickLogin(null, null);
                return;
            }
            if (talbeno.Utils.UserInfo.GetSettingString("vipstatus") != "1")
            {
                if (Common.APP.Coins != "0")
                {
                    SeniorWyc(content, "0");
                }
                else
                {
                    HandyControl.Controls.Growl.Warning("试用机会已用完，请开通会员使用");
                    _mainWindow.ClickVip(null, null);
                }
            }
            else
            {
                SeniorWyc(content, "0");
            }
        }

        /// <summary>
        /// Same checks as ClickInput but sends type "1", which selects the L3 request.
        /// </summary>
        private void ClickInput2(object sender, RoutedEventArgs e)
        {
            outputText.Text = "";
            string content = inputText.Text.Replace("\r\n", ",").Replace("\n", ",").Replace("\r", ",");
            if ("" == inputText.Text)
            {
                HandyControl.Controls.Growl.Info("请输入文本");
                return;
            }
            if (talbeno.Utils.UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                _mainWindow.ClickLogin(null, null);
                return;
            }
            if (talbeno.Utils.UserInfo.GetSettingString("vipstatus") != "1")
            {
                if (Common.APP.Coins != "0")
                {
                    SeniorWyc(content, "1");
                }
                else
                {
                    HandyControl.Controls.Growl.Warning("试用机会已用完，请开通会员使用");
                    _mainWindow.ClickVip(null, null);
                }
            }
            else
            {
                SeniorWyc(content, "1");
            }
        }

        /// <summary>
        /// Async void: the reply is not returned here but raised through Request.MyEvent, and the
        /// buttons disabled here are only re-enabled by Timer_Tick once the end marker arrives.
        /// </summary>
        private async void SeniorWyc(string text, string type)
        {
            _mainWindow._loading.Visibility = Visibility.Visible;
            _mainWindow._loading.TextBox.Text = "正在转换";
            ButtonEnabled(false);
            // changeType is the stored type id plus one, so a ChangeType of "0" is sent as 1; a
            // non-numeric ChangeType makes int.Parse throw.
            JObject jObject = new JObject()
            {
                {"content", text},
                {"intensity", StrengthSlider.Value.ToString() },
                {"changeType", int.Parse(Common.APP.ChangeType)+1 },
            };
            // The conditions key is added only when at least one condition is set.
            if (Common.APP.OriSetArray.Count > 0)
            {
                jObject.Add("conditions", Common.APP.OriSetArray);
            }
            outputText.Text = "";
            // Clearing these lets the first chunk of the new reply start a fresh animation instead
            // of adding to the old text.
            isResult = false;
            result = "";
            if (type == "0")
            {
                await RequestApi.PseudoBd(jObject);
                // The level label and isSenior are set only after the awaited request returns.
                Jibie.Text = "L2智能";
                isSenior = false;
            }
            else
            {
                await RequestApi.PseudoMaxBd(jObject);
                Jibie.Text = "L3智能";
                isSenior = true;
            }
        }
        /// <summary>
        /// Hides the loading overlay on every chunk; a message containing the quota-used text sends
        /// a non-member to the VIP page before the text is still added to result.
        /// </summary>
        private void MyClass_MyEvent(string message)
        {
            _mainWindow._loading.Visibility = Visibility.Hidden;
            if (message.Contains("次数已用完") && talbeno.Utils.UserInfo.GetSettingString("vipstatus") != "1")
            {
                _mainWindow.ClickVip(null, null);
            }
            result += message;
            // Only the first chunk starts the timer; later chunks just lengthen result, which the
            // running timer picks up.
            if (!isResult)
            {
                StartAnimation();
                isResult = true;
            }
        }

        /// <summary>
        /// Creates a new timer on each call, ticking every 15 ms, so one character appears about
        /// every 15 ms.
        /// </summary>
        private void StartAnimation()
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(15);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        /// <summary>
        /// For result "ab|": ticks show "a", "ab", "ab|", then on the fourth tick currentIndex
        /// equals the length, the last character is '|', and the box becomes "ab" and the timer
        /// stops. While the stream has not ended with '|', ticks do nothing.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (currentIndex < result.Length)
            {
                outputText.Text = result.Substring(0, currentIndex + 1);
                outputText.ScrollToEnd();
                currentIndex++;
            }
            else
            {
                if (result[result.Length - 1] == '|')
                {
                    // Replace removes every '|', so one inside the reply is dropped as well as the
                    // end marker.
                    outputText.Text = result.Replace("|", "");
                    timer.Stop();
                    isResult = false;
                    currentIndex = 0;
                    ButtonEnabled(true);
                }
            }
        }

        /// <summary>
        /// Copies only when there is output; an empty box does nothing.
        /// </summary>
        private void ClickOutput(object sender, RoutedEventArgs e)
        {
            if (outputText.Text.Length > 0)
            {
                Clipboard.SetDataObject(outputText.Text);
                HandyControl.Controls.Growl.Info("转换结果已经复制");
            }
        }

        /// <summary>
        /// Saves the trimmed output together with enough of the input and settings for
        /// ChooseOriginalModel to restore the page later.
        /// </summary>
        private void ClickSave(object sender, RoutedEventArgs e)
        {
            if (outputText.Text.Length > 0)
            {
                string _text = outputText.Text.Trim();
                string str = _text;
                if (_text.Length > 10)
                {
                    str = _text.Substring(0, 10);
                }
                writingModel.text = _text;
                if (isSenior)
                {
                    writingModel.question = "高级伪原创";
                }
                else
                {
                    writingModel.question = "伪原创";
                }
                // Stored as input|strength|type. ChooseOriginalModel splits on '|' and reads
                // strength and type from the end, so this order must stay.
                writingModel.conditions = inputText.Text + "|" + StrengthSlider.Value + "|" + Common.APP.ChangeType;
                writingModel.type = 1;
                // Local time in yyyy-MM-dd HH:mm:ss form.
                writingModel.createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                SqliteHelperUtil.Instance.insertModel(writingModel);
                HandyControl.Controls.Growl.Info("已保存");
            }
        }

        /// <summary>
        /// The suggested file name is the first five characters of the trimmed output plus ".txt",
        /// so "hello world" gives "hello.txt"; shorter text is used whole.
        /// </summary>
        private void ClickExport(object sender, RoutedEventArgs e)
        {
            if (outputText.Text.Length > 0)
            {
                string _text = outputText.Text.Trim();
                string str = "";
                if (_text.Length > 5)
                {
                    str = _text.Substring(0, 5);
                }
                else
                {
                    str = _text;
                }
                string defaultFileName = str + ".txt";
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = defaultFileName;
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "所有文件|*.*";
                // ShowDialog returns a nullable bool, which is cast here; the file is written only
                // when the user confirms.
                bool flag = (bool)saveFileDialog.ShowDialog();
                if (flag)
                {
                    System.IO.File.WriteAllText(@saveFileDialog.FileName, _text);
                    HandyControl.Controls.Growl.Info("导出成功");
                }
            }
        }

        /// <summary>
        /// Only the input is cleared, after a Yes on the confirmation; the output box is left as
        /// is.
        /// </summary>
        private void ClickClear(object sender, RoutedEventArgs e)
        {
            var result = HandyControl.Controls.MessageBox.Show("是否清空文本", talbeno.Common.APP.AppName, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                ClearText();
            }
        }

        private void ClearText()
        {
            textMaxLength.Text = "0/5000";
            inputText.Text = "";                
        }

        private void ClickSet(object sender, RoutedEventArgs e)
        {
            _mainWindow.ClickSet();
        }
       
        /// <summary>
        /// Shows SetCell only while conditions exist, then builds a new view model and binds it
        /// again so the bound lists reload.
        /// </summary>
        public void ChangeDict()
        {
            if (Common.APP.OriSetArray.Count > 0)
            {
                SetCell.Visibility = Visibility.Visible;
            }
            else
            {
                SetCell.Visibility = Visibility.Hidden;
            }
            this.DataContext = viewModel = new OriginalSetViewModel();
        }

        /// <summary>
        /// Clears every stored condition, then refreshes through ChangeDict so SetCell hides.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Common.APP.OriSetArray.RemoveAll();
            ChangeDict();
        }

        /// <summary>
        /// Stores the chosen type id as a string; SeniorWyc later sends it plus one and ClickSave
        /// writes it as the last part of conditions.
        /// </summary>
        private void Article_Click(object sender, RoutedEventArgs e)
        {
            var radioButton = sender as RadioButton;
            var model = radioButton.DataContext as TypeModel;
            Common.APP.ChangeType = model.Id.ToString();

        }
        /// <summary>
        /// A null model gives a blank page with a new WritingModel and no back button. Otherwise
        /// conditions "a|b|3|0" restore input "a|b", strength 3 and type "0".
        /// </summary>
        public void ChooseOriginalModel(WritingModel model)
        {
            writingModel = model;
            if (writingModel == null)
            {
                writingModel = new WritingModel();
                BackButton.Visibility = Visibility.Hidden;
            }
            else
            {
                BackButton.Visibility = Visibility.Visible;
                outputText.Text = writingModel.text;
                if (writingModel.conditions.Length > 0)
                {
                    // Strength and type are the last two parts; any '|' belongs to the input.
                    string[] conditionArr = writingModel.conditions.Split("|");
                    inputText.Text = string.Join("|", conditionArr.Take(conditionArr.Length - 2));
                    StrengthSlider.Value = Convert.ToInt32(conditionArr[conditionArr.Length - 2]);
                    initTypeList(conditionArr[conditionArr.Length - 1]);
                }
            }
        }

        /// <summary>
        /// Checks the type whose Id equals value and unchecks the rest, so exactly the matching
        /// item, if any, is selected.
        /// </summary>
        private void initTypeList(string value)
        {
            for (int i = 0; i < viewModel.TypeList.Count; i++)
            {
                var item = viewModel.TypeList[i];
                if (item.Id == int.Parse(value))
                {
                    item.isChecked = true;
                }
                else
                {
                    item.isChecked = false;
                }
            }
        }

        /// <summary>
        /// Disabled when a request starts and enabled again only when Timer_Tick finds the end
        /// marker.
        /// </summary>
        private void ButtonEnabled(bool isEnabled)
        {
           CopyButton.IsEnabled = isEnabled;
           SaveButton.IsEnabled = isEnabled;
           ExportButton.IsEnabled = isEnabled;
           CreateButton.IsEnabled = isEnabled;
           CreateButton2.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Leaves the page only while no reply is being animated; otherwise it shows a warning and
        /// stays.
        /// </summary>
        private void Back(object sender, MouseButtonEventArgs e)
        {
            if (!isResult)
            {
                _mainWindow.checkedMenu11(null, null);
            }
            else
            {
                HandyControl.Controls.Growl.Warning("创作进行中，请稍后再试");
            }
        }
    }
}
