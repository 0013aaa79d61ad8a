/*
 * Turns a pasted share link or a chosen audio/video file into transcribed text, and loads text or
 * Word files straight into the output box. Both media paths end with a parse request that returns
 * a task id. DescribeTaskStatus polls that task once a second until it finishes, fails or errors,
 * then hides the loading indicator picked by its type argument and fills outputText. Login and
 * membership settings are checked before any work starts, and a failed check redirects to the main
 * window's login or membership page. OutTextChanged and ClickOutput react to outputText, whichever
 * path filled it.
 */
using talbeno.Api;
using talbeno.Common;
using talbeno.Utils;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Reflection.Metadata;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using HandyControl.Controls;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using TencentCloud.Asr.V20190614.Models;
using TencentCloud.Asr.V20190614;
using TencentCloud.Common;
using TencentCloud.Common.Profile;

namespace talbeno.Views
{
    /// <summary>
    /// Extract.xaml 的交互逻辑
    /// </summary>
    public partial class Extract : Page
    {

        /// <summary>
        /// Resolved once when the page is created, from the windows open at that moment; the login
        /// and membership redirects go through it, and it is null if no MainWindow is open yet.
        /// </summary>
        MainWindow _mainWindow = System.Windows.Application.Current.Windows.Cast<System.Windows.Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

        public Extract()
        {

            InitializeComponent();


        }

        //提取内容
        private async void ClickInput(object sender, RoutedEventArgs e)
        {


            // Only an exactly empty box is rejected here; a box holding only spaces or line breaks
            // passes, and the Trim below reduces it to an empty link.
            if ("" == inputText.Text)
            {
                Growl.Info("请输入文本");
                return;
            }

            // A blank or whitespace-only user id means not logged in; the membership check runs
            // only after this one passes.
            if (UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                //跳转登录界面  = = = = = = = = =
                _mainWindow.ClickLogin(null, null);
                return;
            }

            // Anything other than the exact string "1" counts as no membership.
            if (UserInfo.GetSettingString("vipstatus") != "1")
            {
                _mainWindow.ClickVip(null, null);
                return;
            }

            // Line breaks are removed rather than replaced, so a link wrapped over two lines is
            // rejoined: "ab\r\ncd " becomes "abcd".
            var parms1 = inputText.Text.Replace("\r\n", "").Trim();

            var postData1 = new JObject();
            postData1.Add("link", parms1);


            // On success the indicator stays visible; DescribeTaskStatus hides it when polling
            // ends, while each failure branch below hides it itself.
            loading_importCopywritingForLink.Visibility = Visibility.Visible;

            var response1 = await RequestApi.RemoveWatermark(postData1);
            if (response1["code"].ToString() == "200")
            {

                // The link reply carries its payload encrypted in data; DesUtil decrypts it with
                // the named key, and playAddr from the parsed JSON is the media address handed to
                // the parse request.
                string jsonStr1 = DesUtil.Decrypt(response1["data"].ToString(), "DES_KEY1");
                JObject jsonObject1 = JsonConvert.DeserializeObject<JObject>(jsonStr1);

                var response4 = await RequestApi.VideoParse(new JObject() { { "videoPath", jsonObject1["playAddr"].ToString() } });
                // A reply with no code property is treated the same as a non-200 code.
                if (response4.Property("code") != null)
                {

                    if (response4["code"].ToString() == "200")
                    {
                        string taskJson = DesUtil.Decrypt(response4["data"].ToString(), "DES_KEY2");
                        JObject taskData = JsonConvert.DeserializeObject<JObject>(taskJson);

                        // Type "1" makes the poller hide the link indicator when it stops.
                        DescribeTaskStatus(taskData["taskId"].ToString(), "1");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("解析失败");
                        loading_importCopywritingForLink.Visibility = Visibility.Collapsed;
                        return;

                    }

                }
                else
                {

                    System.Windows.MessageBox.Show("解析失败");
                    loading_importCopywritingForLink.Visibility = Visibility.Collapsed;
                    return;

                }

            }
            else
            {
                // A failed link request shows the server's own message instead of the generic one.
                System.Windows.MessageBox.Show(response1["message"].ToString());

                loading_importCopywritingForLink.Visibility = Visibility.Collapsed;
            }


        }

        //输出文本变化触发
        private void OutTextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the copy button's background in step with whether there is anything to copy:
            // one brush while the output has text, the other when it is empty.
            if (outputText.Text.Length > 0)
            {
                CopyBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1675FE"));

            }
            else
            {
                CopyBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB9D5FF"));
            }
        }

        //复制输出文本
        private void ClickOutput(object sender, RoutedEventArgs e)
        {
            // Copying with an empty output does nothing and shows no message.
            if (outputText.Text.Length > 0)
            {
                Clipboard.SetDataObject(outputText.Text);
                Growl.Info("转换结果已经复制");
            }
        }

        //导入提取文案 音频/视频
        private async void ChooseImportCopywritingOfMedia(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same login and membership gate as link extraction, run before the file dialog opens.
            if (UserInfo.GetSettingString("userid").Trim().Length == 0)
            {

                _mainWindow.ClickLogin(null, null);
                return;
            }

            if (UserInfo.GetSettingString("vipstatus") != "1")
            {
                _mainWindow.ClickVip(null, null);
                return;
            }

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = APP.AppName + "-选择音视频文件";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "音视频文件|*.mp3;*.mp4;*.wav;*.aac;*.ops";
            if (openFileDialog.ShowDialog() == true)
            {
                Growl.Info("音视频文件上传中");
                loading_importCopywritingForMedia.Visibility = Visibility.Visible;
                string filePath = openFileDialog.FileName;

                // Takes the file name after the last backslash, up to its first dot:
                // C:\m\clip.v2.mp4 gives "clip".
                string name = filePath.Substring(filePath.LastIndexOf("\\") + 1).Split(".")[0];


                DateTime dt = DateTime.Now;

                Uri Url = null;
                // The upload call is synchronous, so it runs on a pool thread to keep the window
                // responsive; the await resumes on the UI thread before Url is read.
                await Task.Run(() =>
                {
                    // Object key: date folders made from unpadded numbers (month 3 gives "3"),
                    // then the user id followed directly by the Unix time in seconds, with a fixed
                    // .mp3 ending whatever the source extension.
                    Url = AliyunOssUtil.upload("web2/music/" + dt.Year + "/" + dt.Month + "/" + dt.Day + "/" + APP.UserId + DateTimeOffset.Now.ToUnixTimeSeconds() + ".mp3", filePath);

                });

                String mediaUrl = Url.ToString();



                // Drops any query string on the returned address, so an address ending in
                // "a.mp3?sig=1" is passed on ending in "a.mp3".
                int queryIndex = mediaUrl.IndexOf('?');
                if (queryIndex != -1)
                {
                    mediaUrl = mediaUrl.Substring(0, queryIndex);
                }

                var response3 = await RequestApi.VideoParse(new JObject() { { "videoPath", mediaUrl } });
                if (response3.Property("code") != null)
                {
                    if (response3["code"].ToString() == "200")
                    {

                        string taskJson = DesUtil.Decrypt(response3["data"].ToString(), "DES_KEY2");
                        JObject taskData = JsonConvert.DeserializeObject<JObject>(taskJson);

                        // Type "2" makes the poller hide the media indicator when it stops.
                        DescribeTaskStatus(taskData["taskId"].ToString(), "2");
                    }
                    else
                    {

                        System.Windows.MessageBox.Show("解析失败");
                        loading_importCopywritingForMedia.Visibility = Visibility.Collapsed;
                        return;
                    }
                }
                else
                {

                    System.Windows.MessageBox.Show("解析失败");

                    loading_importCopywritingForMedia.Visibility = Visibility.Collapsed;

                    return;

                }
            }
        }

        //腾讯语音解析获取id
        public String getTaskId(String url)
        {

            // Null or empty input returns an empty string without contacting the service;
            // otherwise the method blocks on CreateRecTaskSync until the recognition task is
            // created.
            if (url == "" || url == null)
            {
                return "";
            }

            Credential cred = new Credential
            {
                SecretId = APP.TxRecordID,
                SecretKey = APP.TxRecordKey
            };

            ClientProfile clientProfile = new ClientProfile();
            HttpProfile httpProfile = new HttpProfile();
            httpProfile.Endpoint = ("asr.tencentcloudapi.com");
            clientProfile.HttpProfile = httpProfile;
            // The client is built from the endpoint profile above, with an empty region string.
            AsrClient client = new AsrClient(cred, "", clientProfile);

            // Single-channel 16k_zh model with no speaker separation and result format 0; the
            // audio is referenced by Url.
            CreateRecTaskRequest createRecTaskRequest = new CreateRecTaskRequest
            {
                EngineModelType = "16k_zh",
                ChannelNum = 1,
                SpeakerDiarization = 0,
                SpeakerNumber = 0,
                ResTextFormat = 0,
                SourceType = 0,
                Url = url
            };



            // The typed response is serialized back to JSON and reparsed so the id can be read by
            // path as Data.TaskId; a reply without a Data node makes this throw.
            var responseJson = AbstractModel.ToJsonString(client.CreateRecTaskSync(createRecTaskRequest));

            JObject response = (JObject)JsonConvert.DeserializeObject(responseJson);

            return response["Data"]["TaskId"].ToString();

        }

        //同部腾讯语音解析结果
        public async void DescribeTaskStatus(string taskId, string type)
        {

            //type 1链接 2文件


            Credential cred = new Credential
            {
                SecretId = APP.TxRecordID,
                SecretKey = APP.TxRecordKey
            };


            // A DispatcherTimer ticks on the UI thread, so the handler can change the indicators
            // and outputText directly; each call gets its own timer, captured by the handler, and
            // only the handler stops it.
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(1000);


            // Each tick makes one result request, and the await resumes on the UI thread. The next
            // tick is scheduled only by the restart in the still-running branch, so requests are
            // spaced one second plus the request time apart.
            timer.Tick += async delegate
            {
                // Stopped while the request is out, so ticks never overlap; restarted below while
                // the task is still running.
                timer.Stop();

                var postData1 = new JObject();
                postData1.Add("taskId", taskId);

                var response = await RequestApi.GetTransResult(postData1);
                // A non-200 reply ends polling: the indicator matching type is hidden, with "3"
                // for text imports alongside link and file, and the server message is shown.
                if (response["code"].ToString() != "200")
                {
                    if ("1" == type) { loading_importCopywritingForLink.Visibility = Visibility.Hidden; }
                    if ("2" == type) { loading_importCopywritingForMedia.Visibility = Visibility.Hidden; }
                    if ("3" == type) { loading_importCopywritingForText.Visibility = Visibility.Hidden; }

                    System.Windows.MessageBox.Show(response["message"].ToString());
                    timer.Stop();
                    return;
                }

                // The result payload is decrypted with its own key name and parsed before its
                // status is read.
                string jsonStr = DesUtil.Decrypt(response["data"].ToString(), "DES_KEY3");
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(jsonStr);
                try
                {
                    // Status "2" means finished and "3" means failed; any other status restarts
                    // the timer so the task is asked again a second later.
                    if (jsonObject["status"].ToString() == "2")
                    {

                        if ("1" == type) { loading_importCopywritingForLink.Visibility = Visibility.Hidden; }
                        if ("2" == type) { loading_importCopywritingForMedia.Visibility = Visibility.Hidden; }
                        if ("3" == type) { loading_importCopywritingForText.Visibility = Visibility.Hidden; }

                        String resultText = jsonObject["result"].ToString();

                        // Removes every bracketed run with at least one character inside:
                        // "[0:0.000,0:2.000]  hi" becomes "  hi", while an empty "[]" is kept.
                        resultText = Regex.Replace(resultText, "\\[[^\\]]+\\]", ""); //去[1:1:1,1:1:2]时间文案中括号里面的

                        outputText.Text = resultText;
                        timer.Stop();
                    }
                    else if (jsonObject["status"].ToString() == "3")
                    {

                        System.Windows.MessageBox.Show("解析失败", "");

                        if ("1" == type) { loading_importCopywritingForLink.Visibility = Visibility.Hidden; }
                        if ("2" == type) { loading_importCopywritingForMedia.Visibility = Visibility.Hidden; }
                        if ("3" == type) { loading_importCopywritingForText.Visibility = Visibility.Hidden; }

                        timer.Stop();
                    }
                    else
                    {
                        timer.Start();
                    }

                }
                catch
                {
                    // An exception while reading the status or result, such as a missing field, is
                    // reported as a failed parse and ends polling.
                    if ("1" == type) { loading_importCopywritingForLink.Visibility = Visibility.Hidden; }
                    if ("2" == type) { loading_importCopywritingForMedia.Visibility = Visibility.Hidden; }
                    if ("3" == type) { loading_importCopywritingForText.Visibility = Visibility.Hidden; }
                    System.Windows.MessageBox.Show("解析失败", "");

                    timer.Stop();

                }
            };
            // The first request goes out one interval after this call, not immediately.
            timer.Start();
        }

        //导入提取文案 文本
        private void ChooseImportCopywritingOfText(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                //跳转登录界面  = = = = = = = = =
                _mainWindow.ClickLogin(null, null);
                return;
            }

            // This gate passes when either of the two membership settings is exactly "1".
            if (UserInfo.GetSettingString("vipStatus") != "1" && UserInfo.GetSettingString("isinsvip") != "1")
            {
                _mainWindow.ClickVip(null, null);
                return;
            }

            // The indicator is shown before the dialog opens, so the cancel branch at the end has
            // to hide it again.
            loading_importCopywritingForText.Visibility = Visibility.Visible;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = APP.AppName + "-选择文本文件";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "文本文件|*.txt;*.doc;*.docx;*.ass;*.srt";
            if (openFileDialog.ShowDialog() == true)
            {
                Growl.Info("文本文件解析中...", "文本文件解析中...");
                loading_importCopywritingForText.Visibility = Visibility.Visible;

                string filePath = openFileDialog.FileName;
                // The extension is the part after the last dot of the file name, lowercased:
                // "Notes.Final.DOCX" gives "docx"; a name with no dot yields the whole name.
                string fileFormat = filePath.Substring(filePath.LastIndexOf("\\") + 1).Split(".").Last().ToLower();

                String contents = "";
                try
                {


                    if (fileFormat == "docx" || fileFormat == "doc")
                    {


                        // Word files go through ReadDocxUtil, and "<br>" and "&nbsp" markers are
                        // stripped from its result; every other extension is read as UTF-8 text.
                        contents = ReadDocxUtil.ReadFileContentDoc(filePath).Replace("<br>", "").Replace("&nbsp", "");

                    }
                    else
                    {

                        using (StreamReader reader = new StreamReader(filePath, System.Text.Encoding.UTF8))
                        {
                            // 读取文件内容
                            contents = reader.ReadToEnd();
                        }
                    }
                }
                catch (Exception Msg)
                {

                    loading_importCopywritingForText.Visibility = Visibility.Hidden;


                    // The in-use case is recognised by a fragment of the localized exception
                    // message, so it only matches when the system reports that wording; any other
                    // error shows its raw message.
                    if (Msg.Message.Contains("另一进程使用"))
                    {
                        System.Windows.MessageBox.Show("请关闭文件再上传");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Msg.Message);
                    }


                    return;
                }

                // With a single string the join returns it unchanged, so the file contents replace
                // the output as read.
                outputText.Text = String.Join(Environment.NewLine, contents);

                loading_importCopywritingForText.Visibility = Visibility.Hidden;

                Growl.Success("解析成功");
            }
            else
            {
                loading_importCopywritingForText.Visibility = Visibility.Hidden;
            }


        }
    }
}
