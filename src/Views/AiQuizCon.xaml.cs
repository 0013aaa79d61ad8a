/*
 * Chat page for one assistant. ClickSend checks input, login and trial quota, adds a question
 * bubble and an empty answer bubble, then awaits the streaming request carrying the assistant's
 * prompt. Streamed chunks arrive through Request.MyEvent1013, which the page subscribes to only
 * while loaded; MyClass_MyEvent appends them to result and starts a 15 ms timer for the answer.
 * Timer_Tick reveals result one character per tick into the last bubble. When it catches up with a
 * result ending in '|', it shows the text with every '|' removed and clears the busy flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using talbeno.Api;
using talbeno.Common;
using talbeno.Models;
using talbeno.Utils;
using talbeno.ViewModels;
using Newtonsoft.Json.Linq;

namespace talbeno.Views
{
    /// <summary>
    /// AiQuizCon.xaml 的交互逻辑：与助手对话
    /// </summary>
    public partial class AiQuizCon : Page
    {
        private AssistantModel model;
        public ObservableCollection<ChatMessage> Messages { get; set; } = new ObservableCollection<ChatMessage>();
        /// <summary>
        /// isWriting blocks a new send until the '|' end marker has been shown, even after the send
        /// button reappears; isResult tells whether the timer for the current answer is already
        /// running.
        /// </summary>
        bool isWriting = false;//打字中
        bool isResult = false;//响应中
        string result = "";
        /// <summary>
        /// Number of characters of result already shown; reset to 0 for each question.
        /// </summary>
        int currentIndex = 0;
        DispatcherTimer timer;

        public AiQuizCon(AssistantModel model)
        {
            InitializeComponent();
            this.model = model;
            textList.ItemsSource = Messages;
            Loaded += (s, e) => Request.MyEvent1013 += MyClass_MyEvent;
            Unloaded += (s, e) => Request.MyEvent1013 -= MyClass_MyEvent;
        }

        private void Back(object sender, MouseButtonEventArgs e)
        {
            MainWindow.Instance.checkedMenu4(null, null);
        }

        private async void ClickSend(object sender, MouseButtonEventArgs e)
        {
            if ("" == questionText.Text)
            {
                HandyControl.Controls.Growl.Info("请输入文本");
                return;
            }
            if (isWriting)
            {
                HandyControl.Controls.Growl.Info("创作中，请稍后");
                return;
            }
            if (UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                MainWindow.Instance.ClickLogin(null, null);
                return;
            }
            if (UserInfo.GetSettingString("vipstatus") != "1" && APP.Coins == "0")
            {
                HandyControl.Controls.Growl.Warning("试用机会已用完，请开通会员使用");
                MainWindow.Instance.ClickVip(null, null);
                return;
            }
            string text = questionText.Text;
            questionText.Text = "";
            Messages.Add(new ChatMessage("/Assets/Images/1_icon3.png", "Transparent", text, "1"));
            // The empty answer bubble must be last, because Timer_Tick always writes into
            // Messages.Last().
            Messages.Add(new ChatMessage("/Assets/Images/1_icon2.png", "#F5F5F5", "", "0"));
            SendBtn.Visibility = Visibility.Hidden;
            result = "";
            isResult = false; isWriting = true; currentIndex = 0;
            await RequestApi.BdStreamNew(new JObject() { { "prompt", model.prompt }, { "content", text } });
            SendBtn.Visibility = Visibility.Visible;
        }

        private void MyClass_MyEvent(string message)
        {
            result += message;
            if (message.Contains("次数已用完") && UserInfo.GetSettingString("vipstatus") != "1")
            {
                MainWindow.Instance.ClickVip(null, null);
            }
            if (!isResult)
            {
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(15);
                timer.Tick += Timer_Tick;
                timer.Start();
                isResult = true;
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // For example, result "你好|" shows "你", "你好" and "你好|" on three ticks, and the fourth
            // tick sees the trailing '|' and sets "你好". If the shown text has caught up but does
            // not end in '|', ticks do nothing until more arrives.
            if (currentIndex < result.Length)
            {
                Messages.Last().Content = result.Substring(0, currentIndex + 1);
                currentIndex++;
                scrollViewer.ScrollToEnd();
            }
            else if (result[result.Length - 1] == '|')
            {
                Messages.Last().Content = result.Replace("|", "");
                timer.Stop();
                isResult = false;
                isWriting = false;
            }
        }
    }
}
