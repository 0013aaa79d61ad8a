/*
 * Runs an AI chat page: each question is added to a bound message list along with an empty answer
 * bubble, then sent through RequestApi.BdStream. The answer arrives in chunks through the static
 * Request.MyEvent1012 event and collects in result. A 15 ms DispatcherTimer copies one more
 * character per tick into the last message, which gives a typing effect. A '|' at the end of
 * result marks the answer as complete; only then is the marker stripped, the whole history saved
 * as JSON under the aiDialoageRecord setting, and copy and delete allowed again. The saved history
 * is restored when the page loads.
 */
using talbeno.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using talbeno.Api;

namespace talbeno.Views
{
    /// <summary>
    /// AiQuiz.xaml 的交互逻辑
    /// </summary>
    public partial class AiQuiz : Page
    {
        /// <summary>
        /// Found once, when the page is created, by scanning the open windows; it is null if no
        /// MainWindow is open at that moment.
        /// </summary>
        MainWindow _mainWindow = Application.Current.Windows
            .Cast<Window>()
            .FirstOrDefault(window => window is MainWindow) as MainWindow;

        /// <summary>
        /// Replaced by a new collection when saved history is loaded, which is why ItemsSource is
        /// set again afterwards.
        /// </summary>
        public ObservableCollection<ChatMessage> Messages { get; set; } = new ObservableCollection<ChatMessage>();
        /// <summary>
        /// True from the moment a question is sent until the timer has written out a completed
        /// answer; CopyText and DeleteText refuse to act while it is set.
        /// </summary>
        bool isWriting =false;//打字中
        /// <summary>
        /// Set when the first chunk of an answer arrives, so that only one typing timer is started
        /// per answer.
        /// </summary>
        bool isResult =false;//响应中
        /// <summary>
        /// Raw streamed answer text, including the trailing '|' completion marker.
        /// </summary>
        string result="";
        /// <summary>
        /// Number of characters of result already shown in the answer bubble.
        /// </summary>
        int currentIndex = 0;  // 当前字符的索引
        DispatcherTimer timer;  // 一个定时器
        public AiQuiz()
        {
            InitializeComponent();
            // Streamed answer chunks reach the page through this static event.
            Request.MyEvent1012 += MyClass_MyEvent;
            Loaded += AiQuiz_Loaded;
        }

        private void AiQuiz_Loaded(object sender, RoutedEventArgs e)
        {
            string jsonText = Utils.UserInfo.GetSettingString("aiDialoageRecord");
            if (jsonText != "" && jsonText != null)
            {
                // Answers in the restored list are as they were saved, with the '|' marker already
                // removed.
                Messages = JsonConvert.DeserializeObject<ObservableCollection<ChatMessage>>(jsonText);
                textList.ItemsSource = Messages;
                // This offset is far past the content, and the ScrollViewer clamps it to the end,
                // so the newest message is in view.
                scrollViewer.ScrollToVerticalOffset(1000000);
            }
            Utils.CommonUtil.UseTheScrollViewerScrolling(textList);
        }

        private void text_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void DockPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Question(question1.Text);
        }
        private void DockPanel_MouseLeftButtonDown2(object sender, MouseButtonEventArgs e)
        {
            Question(question2.Text);
        }
        private void DockPanel_MouseLeftButtonDown3(object sender, MouseButtonEventArgs e)
        {
            Question(question3.Text);
        }
        private void ClickSend(object sender, MouseButtonEventArgs e)
        {
            if ("" == questionText.Text)
            {
                HandyControl.Controls.Growl.Info("请输入文本");
                return;
            }
            Question(questionText.Text);
        }
        private void MyTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if ("" == questionText.Text)
                {
                    HandyControl.Controls.Growl.Info("请输入文本");
                    return;
                }
                Question(questionText.Text);
            }
        }

        private void Question(string text)
        {
            // A blank user id opens the login dialog, and nothing is sent.
            if (talbeno.Utils.UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                _mainWindow.ClickLogin(null, null);
            }
            else if (talbeno.Utils.UserInfo.GetSettingString("vipstatus") != "1")
            {

                // Non-members can ask only while Coins is not the string "0"; members skip this
                // check.
                if (talbeno.Common.APP.Coins != "0")
                {
                    GoCreation(text);
                }
                else//提示开通会员
                {
                    HandyControl.Controls.Growl.Warning("试用机会已用完，请开通会员使用");
                    _mainWindow.ClickVip(null, null);

                }

            }
            else
            {
                GoCreation(text);
            }


        }
        async private void GoCreation(string text)
        {
            JObject payload = new JObject();
            // The question bubble is type "1" and the empty answer bubble is type "0". delete
            // relies on this pairing and order, and Timer_Tick writes into the last item, which is
            // this placeholder.
            Messages.Add(new ChatMessage("/Assets/Images/1_icon3.png", "Transparent", text, "1"));
            Messages.Add(new ChatMessage("/Assets/Images/1_icon2.png", "#F5F5F5", "", "0"));

            questionText.Text = "";
            ChangeMessage();
            Loading.Visibility = Visibility.Visible;
            SendBtn.Visibility = Visibility.Hidden;
            SendLoading.Visibility = Visibility.Visible;

            payload.Add("content", text);

            // Stops a previous typing timer before the shared result and currentIndex are reset;
            // otherwise it would keep writing into the new placeholder.
            timer?.Stop();
            result = "";
            isResult = false; isWriting = true; currentIndex = 0;
            try
            {
                // Returns once the stream ends; chunks arrive in the meantime through
                // MyClass_MyEvent.
                await RequestApi.BdStream(payload);
            }
            catch (Exception)
            {
                HandyControl.Controls.Growl.Info("服务器请求失败");
            }
            // A stream that failed or ended without the '|' marker is closed here, so the timer
            // can finish and isWriting goes back to false.
            if (!result.EndsWith("|"))
            {
                MyClass_MyEvent("|");
            }
            Loading.Visibility = Visibility.Hidden;
            SendBtn.Visibility = Visibility.Visible;
            SendLoading.Visibility = Visibility.Hidden;
        }

        private void MyClass_MyEvent(string message)
        {
            // Chunks are appended even while the timer is running; the timer then simply has more
            // characters to reveal.
            result += message;

            // For non-members, a chunk carrying this text also opens the membership dialog; the
            // text still goes into the answer.
            if (message.Contains("次数已用完")){
                if (talbeno.Utils.UserInfo.GetSettingString("vipstatus") != "1")
                {
                    _mainWindow.ClickVip(null, null);
                }
            }
            
            // The first chunk starts the typing timer; later chunks only extend result.
            if (!isResult)
            {
                StartAnimation();
                isResult = true;

            }
        }
        private void StartAnimation()
        {
            // A new timer is created for each answer; GoCreation stops the previous one.
            timer = new DispatcherTimer();
            //定时器间隔，数字越小，效果越明显，越卡
            timer.Interval = TimeSpan.FromMilliseconds(15);
            timer.Tick += Timer_Tick;
            timer.Start();
        }
        //触发器进行时
        private async void Timer_Tick(object sender, EventArgs e)
        {
           
            // Example: result "Hi|" is shown as "H", "Hi", "Hi|" over three ticks. On the fourth
            // tick currentIndex equals the length, and the final '|' ends the answer as "Hi".
            if (currentIndex < result.Length)
            {
                Messages.LastOrDefault().Content = result.Substring(0, currentIndex + 1);

                currentIndex++;  // 增加索引
                ChangeMessage();

            }
            else
            {
                // If the timer has caught up but the marker has not arrived yet, the tick does
                // nothing and waits for more chunks.
                if (result[result.Length - 1] == '|')
                {
                    // Replace removes every '|' in the answer, not just the final marker.
                    Messages.LastOrDefault().Content = result.Replace("|", "");
                    Utils.UserInfo.UpdateSettingString("aiDialoageRecord", JsonConvert.SerializeObject(Messages));
                    timer.Stop();
                    isResult = false;
                    isWriting = false;
                }
            }
        }
        /// <summary>
        /// Reassigns ItemsSource to the current collection and scrolls down one viewport height
        /// from the current position.
        /// </summary>
        private void ChangeMessage() {

            textList.ItemsSource = Messages;
            var items = textList.Items;
            var count = items.Count;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.ActualHeight + scrollViewer.VerticalOffset);
        }


        private void CopyText(Object sender, MouseButtonEventArgs e)//保存文本
        {
            // Blocked while an answer is still being typed.
            if (!isWriting)
            {
                var txt = (sender as FrameworkElement).DataContext as ChatMessage;
                System.Windows.Clipboard.SetDataObject(txt.Content);
                HandyControl.Controls.Growl.Success("复制成功");
            }
            else
            {
                HandyControl.Controls.Growl.Info("创作中，请稍后");
            }

        }
        private void DeleteText(Object sender, MouseButtonEventArgs e)//删除
        {
           
            if (!isWriting)
            {
                var txt = (sender as FrameworkElement).DataContext as ChatMessage;
                string text = txt.Content;
              delete(text);
                HandyControl.Controls.Growl.Success("删除成功");
            }
            else
            {
                HandyControl.Controls.Growl.Info("创作中，请稍后");
            }

        }
        /// <summary>
        /// Removes the first message whose content equals text, together with its pair (a question
        /// with the answer after it, an answer with the question before it), then saves the history.
        /// </summary>
        private void delete(string text)
        {

            for (int i = 0; i < Messages.Count; i++)
            {
                var item = Messages[i];
                // Example: with [Q1, A1, Q2, A2], clicking A2 (type "0" at index 3) gives first =
                // 2, and two removals at index 2 drop Q2 and then A2. When two messages have the
                // same content, the earliest one is removed.
                if (item.content.Equals(text))
                {
                    int first = item.type == "1" ? i : i - 1;
                    Messages.RemoveAt(first);
                    Messages.RemoveAt(first);
                    ChangeMessage();
                    Utils.UserInfo.UpdateSettingString("aiDialoageRecord", JsonConvert.SerializeObject(Messages));

                    break;
                }
            }
        }

       
    }
}
