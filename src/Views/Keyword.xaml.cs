/*
 * Sends the typed lines, joined by commas, to the dictionary service with a request for 20
 * results, and shows the results one per line in outputText. The page also keeps a live character
 * count and offers copy and clear actions. ClickInput decides whether a request may be made:
 * non-members need a coin value other than "0", and members need their daily limit above the used
 * count. GoCreation makes the request while the main window's loading overlay is shown.
 */
using talbeno.Api;
using talbeno.Common;
using talbeno.Models;
using talbeno.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using HandyControl.Controls;

namespace talbeno.Views
{
    /// <summary>
    /// Keyword.xaml 的交互逻辑
    /// </summary>
    public partial class Keyword : Page
    {

        /// <summary>
        /// Looked up once at page creation from the open windows; null if no MainWindow exists yet.
        /// </summary>
        MainWindow _mainWindow = System.Windows.Application.Current.Windows.Cast<System.Windows.Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

        public Keyword()
        {
            InitializeComponent();

}

        //输入文本变化
        private void InputTextChanged(object sender, TextChangedEventArgs e)
        {

            // An empty box shows 0; otherwise the count includes line-break characters, so
            // "a\r\nb" counts 4.
            if ("" == inputText.Text)
            {
                textCount.Text = "0";
                return;
            }
            textCount.Text = inputText.Text.Length.ToString();
        }

        //输出文本变化触发
        private void OutputTextChanged(object sender, TextChangedEventArgs e)
        {
            // One brush while there is output to copy, the other when it is empty.
            if (outputText.Text.Length > 0)
            {
                CopyBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1675FE"));

            }
            else
            {
                CopyBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB9D5FF"));
            }
        }

        //文案生成
        private void ClickInput(object sender, RoutedEventArgs e)
        {
            // Line breaks of any style become commas; "\r\n" is replaced first so a Windows break
            // yields one comma, not two: "a\r\nb\nc" becomes "a,b,c".
            var textAll = inputText.Text.Replace("\r\n", ",").Replace("\n", ",").Replace("\r", ",");

            if (UserInfo.GetSettingString("vipstatus") != "1")
            {
                // Non-members may proceed while APP.Coins is anything but the exact string "0".
                if (APP.Coins != "0")
                {
                    GoCreation(textAll);
                }
                else
                {
                    Growl.Warning("试用机会已用完，请开通会员使用");
                    _mainWindow.ClickVip(null, null);
                }
            }
            else
            {
                // Both counters are strings parsed on each click: a limit of "10" with "10" used
                // fails the test and shows the daily warning. A non-numeric value makes int.Parse
                // throw.
                if (int.Parse(APP.Ailimit) > int.Parse(APP.Ainum))//付费用户是否使用超限
                {
                    GoCreation(textAll);
                }
                else
                {
                    Growl.Warning("当天免费次数已经用完");
                }
            }

        }

        private async void GoCreation(string text)
        {

            Newtonsoft.Json.Linq.JArray textArr = new Newtonsoft.Json.Linq.JArray();
            // The whole comma-joined text is sent as a single element of the text array.
            textArr.Add(text);

            Newtonsoft.Json.Linq.JObject postData = new Newtonsoft.Json.Linq.JObject();
            postData.Add("text", textArr);
            postData.Add("num", 20); //收费模块默认20条

            _mainWindow._loading.Visibility = Visibility.Visible;
            _mainWindow._loading.TextBox.Text = "正在提取";
            var res = await RequestApi.GetDictInfo(postData);
            // A null response and any non-200 code give the same warning; the overlay is hidden
            // after both outcomes.
            if (res != null && res["code"].ToString() == "200")
            {
                // Each element of data.results is written on its own line.
                outputText.Text = string.Join("\n", res["data"]["results"]);
            }
            else
            {
                Growl.Warning("提取失败，请联系客服或稍后重试");
            }
            _mainWindow._loading.Visibility = Visibility.Collapsed;
        }

        //复制输出文本
        private void ClickOutput(object sender, RoutedEventArgs e)
        {
            if (outputText.Text.Length > 0)
            {
                Clipboard.SetDataObject(outputText.Text);
                Growl.Info("转换结果已经复制");
            }
        }

        //清除文本
        private void ClickClear(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = HandyControl.Controls.MessageBox.Show("是否清空文本", APP.AppName, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                ClearText();
            }
        }

        //清空文本
        private void ClearText()
        {
            // Only the input side is reset; outputText keeps its last result.
            textCount.Text = "0";
            inputText.Text = "";
        }
    }
}
