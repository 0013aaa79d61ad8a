/*
 * Lists writing templates bound through a CreationModel data context and opens the clicked one in
 * the main window, provided a user id is stored. Typing in the search box swaps the full list for
 * a filtered list. That list is built from the templates saved as JSON in the templateDatas
 * setting.
 */
using talbeno.Api;
using talbeno.Common;
using talbeno.Models;
using talbeno.ViewModels;

using talbeno.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace talbeno.Views
{
    /// <summary>
    /// MakeWorks.xaml 的交互逻辑
    /// </summary>
    public partial class MakeWorks : Page
    {

        /// <summary>
        /// Looked up once at page creation from the open windows; null if no MainWindow exists yet.
        /// </summary>
        MainWindow _mainWindow = System.Windows.Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

        public MakeWorks()
        {
            InitializeComponent();

            // The full template list binds from this model.
            DataContext = new CreationModel();
        }

        //点击模板
        private void ClickCreation(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the template it displays; it is passed to the
            // main window only after the login check.
            var word = (sender as FrameworkElement).DataContext as CreationContentModel;

            //判断用户是否登录 = = = = = = = = 
            if (UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                //跳转登录界面  = = = = = = = = =
                _mainWindow.ClickLogin(null, null);
                return;
            }

            //进去模板 = = = = = = = = = =
            _mainWindow.SelectOneOfAiWriter(word, null);


        }

        //搜索模板
        private void filtMenuList_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Blank or whitespace-only search text restores the full list.
            if (filtMenuList.Text.Trim() == "")
            {
                menuList.Visibility = Visibility.Visible;
                filterMenuList.Visibility = Visibility.Collapsed;
            }
            else
            {

                // Deserializes the stored template JSON on every keystroke and keeps templates
                // whose title contains the trimmed text, compared case-sensitively.
                List<CreationContentModel> _filterMenuList = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<CreationContentModel>>(UserInfo.GetSettingString("templateDatas")).Where(a => a.title.Contains(filtMenuList.Text.Trim())).ToList().Distinct().ToList();
                menuList_.ItemsSource = _filterMenuList;


                // Only one of the two lists is visible at a time.
                menuList.Visibility = Visibility.Collapsed;
                filterMenuList.Visibility = Visibility.Visible;
            }
        }
    }
}
