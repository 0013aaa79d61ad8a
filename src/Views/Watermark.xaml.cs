/*
 * Turns a pasted video link into a direct play address, then either copies that address or
 * downloads the video to a chosen file. Both buttons require login, either of two membership flags
 * equal to "1", and a non-empty link before calling Water. Water shows the loading overlay and
 * sends the link to videoParse; each path then closes it, the download path doing so on cancel, on
 * error or through the download-completed handler.
 */
using talbeno.Api;
using talbeno.Common;
using talbeno.Models;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace talbeno.Views
{
    /// <summary>
    /// Watermark.xaml 的交互逻辑
    /// </summary>
    public partial class Watermark : Page
    {
        string VideoUrl = "";
        /// <summary>
        /// The first open MainWindow found when the page is built; login, VIP and the loading
        /// overlay go through it.
        /// </summary>
        private MainWindow _mainWindow = Application.Current.Windows
                                        .Cast<Window>()
                                        .FirstOrDefault(window => window is MainWindow)
                                        as MainWindow;
        public Watermark()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Type "0" copies the play address to the clipboard.
        /// </summary>
        private void ClickCopy(object sender, RoutedEventArgs e)
        {
            if (talbeno.Utils.UserInfo.GetSettingString("userid") == null || talbeno.Utils.UserInfo.GetSettingString("userid") == "")
            {
                _mainWindow.ClickLogin(null, null);
                return;
            }
            // Access is refused only when neither flag equals "1".
            if (talbeno.Utils.UserInfo.GetSettingString("isinsvip") != "1" && talbeno.Utils.UserInfo.GetSettingString("vipStatus") != "1")
            {
                _mainWindow.ClickVip(null, null);
                return;
            }
            if (text.Text == "")
            {
                MessageBox.Show("链接不能为空...");
                return;
            }
            Water("0");
        }

        /// <summary>
        /// Runs the same checks as ClickCopy; type "1" downloads the video instead of copying its
        /// address.
        /// </summary>
        private void ClickExport(object sender, RoutedEventArgs e)
        {
            if (talbeno.Utils.UserInfo.GetSettingString("userid") == null || talbeno.Utils.UserInfo.GetSettingString("userid") == "")
            {
                _mainWindow.ClickLogin(null, null);
                return;
            }
            if (talbeno.Utils.UserInfo.GetSettingString("isinsvip") != "1" && talbeno.Utils.UserInfo.GetSettingString("vipStatus") != "1")
            {
                _mainWindow.ClickVip(null, null);
                return;
            }
            if (text.Text == "")
            {
                MessageBox.Show("链接不能为空...");
                return;
            }
            Water("1");
        }

        /// <summary>
        /// A null reply shows the retry message; a reply without playAddr, or with an empty one,
        /// shows the failure message.
        /// </summary>
        private async void Water(string type)
        {
            _mainWindow.ShowLoading("");
            var output = await RequestApi.videoParse(new JObject()
            {
                 { "link", text.Text }
            });
            if (output != null)
            {
                if (!output.ContainsKey("playAddr"))
                {
                    _mainWindow.CloseLoading();
                    MessageBox.Show("解析失败");
                    return;
                }
                string url = output["playAddr"].ToString();
                if (url.Length > 0)
                {
                    // The copy path closes the loading overlay itself; the download path leaves it
                    // open until DownloadSave ends.
                    if (type == "0")
                    {
                        _mainWindow.CloseLoading();
                        Clipboard.SetDataObject(url);
                        MessageBox.Show("链接已经复制","");
                    }
                    else
                    {
                        // The file name is the first five characters of desc plus "_去水印", so
                        // "abcdefg" gives "abcde_去水印"; DownloadSave then adds ".mp4". A reply
                        // without desc gives "_去水印".
                        string title = output["desc"]?.ToString() ?? "";
                        if (title.Length >5)
                        {
                            title = title.Substring(0, 5);
                        }
                        DownloadSave(url,"mp4",title+"_去水印");
                    }
                }
                else
                {
                    _mainWindow.CloseLoading();
                    MessageBox.Show("解析失败");
                }
            }
            else
            {
                _mainWindow.CloseLoading();
                MessageBox.Show("解析失败，请稍后重试或联系客服.");
            }
        }

        private void clickClear(object sender, RoutedEventArgs e)
        {
            text.Text = "";
        }

        /// <summary>
        /// Only hides the loading overlay; a download already running is not stopped.
        /// </summary>
        private void clickClose(object sender, RoutedEventArgs e)
        {
            _mainWindow.CloseLoading();
        }
        /// <summary>
        /// The file name defaults to title plus "." and type, for example "abcde_去水印.mp4".
        /// Cancelling the dialog closes the loading overlay, and nothing is downloaded.
        /// </summary>
        private async void DownloadSave(string url, string type, string title) 
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Title = Common.APP.AppName + "-保存";
            saveFileDialog.RestoreDirectory = true;
            // With no filter the dialog lists no file-type choices.
            saveFileDialog.Filter = null;
            saveFileDialog.FileName = title;
            saveFileDialog.DefaultExt = "." + type;
            bool flag = (bool)saveFileDialog.ShowDialog();
            if (flag)
            {
                string selectPath = saveFileDialog.FileName;
                using WebClient webClient = new WebClient();
                try
                {
                    webClient.DownloadFileCompleted += webClient_DownloadFileCompleted;
                    // When this finishes webClient_DownloadFileCompleted closes the overlay; if it
                    // throws, the catch closes it, shows the exception text and returns before the
                    // completion message.
                    await webClient.DownloadFileTaskAsync(new System.Uri(url), selectPath);
                }
                catch (System.Exception ex)
                {
                    _mainWindow.CloseLoading();
                    MessageBox.Show("下载出错，请重新合成！错误原因：" + ex.ToString());
                    return;
                }
                MessageBox.Show("作品下载完成","");
            }
            else 
            {
                _mainWindow.CloseLoading();
            }
        }
       
        /// <summary>
        /// Closes the loading overlay that Water opened once the download ends.
        /// </summary>
        void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            _mainWindow.CloseLoading();
        }
        
    }
}
