/*
 * Runs one writing-template page. pageModel.title selects one of many input panels, and the boxes
 * of that panel become the conditions of a generation request. ChooseMenuList shows the panel and,
 * when writingModel was assigned beforehand, refills its boxes from the pipe-joined conditions
 * string. StartMake reads the same boxes back, checks the required ones, sends them with promptId
 * through RequestApi.MagicChatStream and writes the pipe-joined form onto writingModel. Streamed
 * chunks arrive through Request.MyEvent1038 into MyClass_MyEvent, and a 15 ms DispatcherTimer
 * reveals them into outputText until a trailing '|' ends the text, which can then be copied, saved
 * or exported.
 */
using talbeno.Api;
using talbeno.Common;
using talbeno.Models;
using talbeno.Utils;
using talbeno.ViewModels;
using HandyControl.Controls;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
namespace talbeno.Views
{
    /// <summary>
    /// Document.xaml 的交互逻辑
    /// </summary>
    public partial class Document : Page
    {
        /// <summary>
        /// Set once in the constructor. Its title chooses both the panel that ChooseMenuList shows
        /// and the branch that StartMake validates, so the two long if-chains must stay in step for
        /// every template. A new writingModel gets a copy of its promptId, every request sends
        /// promptId, and ClickSave stores its title as the question of the saved record.
        /// </summary>
        private DocumentsModel pageModel;
        /// <summary>
        /// Flags a generation that is being revealed. MyClass_MyEvent sets it when it starts the
        /// reveal timer, Timer_Tick clears it once the trailing '|' has been shown, and StartMake
        /// clears it before each request. While it is true, TextBlock_MouseLeftButtonDown shows a
        /// warning and stays on the page instead of navigating.
        /// </summary>
        private bool isResult = false;
        /// <summary>
        /// Public so that a caller can hand in a saved work before ChooseMenuList runs.
        /// ChooseMenuList creates a fresh instance when it is still null, and StartMake and
        /// ClickSave then use it without a null check, so ChooseMenuList has to run before the
        /// generate or save buttons are used. Its conditions string is the pipe-joined copy of the
        /// input boxes that lets a reopened work refill them.
        /// </summary>
        public WritingModel writingModel;
        /// <summary>
        /// Resolved once while the page object is built: the first window in
        /// Application.Current.Windows that is a MainWindow, or null if none is open at that
        /// moment. The loading overlay, the login and VIP prompts and both back-navigation targets
        /// are all reached through this reference.
        /// </summary>
        private MainWindow _mainWindow = System.Windows.Application.Current.Windows.Cast<System.Windows.Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        /// <summary>
        /// Created in the constructor and set as the page's DataContext, so the XAML bindings of
        /// this page resolve against it. initGongshi walks its Gongshi collection to mark which
        /// formula option is checked when a saved Excel work is reopened.
        /// </summary>
        CustomizeAiPageViewModel viewModel;
        /// <summary>
        /// All chunks of the current generation, end marker included. It is emptied only in
        /// StartMake.
        /// </summary>
        private string result = "";
        /// <summary>
        /// Holds the Content of the radio button that was last clicked through Gongshi_click, and
        /// StartMake sends it as the first Excel condition, ahead of the description in text4_1. It
        /// starts with a fixed value, so a request made before any option is clicked still carries
        /// a first condition, and the stored string still splits into two parts.
        /// </summary>
        string gs = "平均值";
        /// <summary>
        /// Counts how many characters of result Timer_Tick has already written to outputText. It
        /// grows by one per tick while unshown characters remain and goes back to 0 only when the
        /// end marker is reached; StartMake does not touch it.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// Each generation gets a new DispatcherTimer from StartAnimation. The field refers to the
        /// newest one, which is the instance that Timer_Tick stops once the end marker has been
        /// shown.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// The constructor only wires up state: it shows no panel and fills no input box.
        /// ChooseMenuList is not called anywhere in this class, so the code that creates the page
        /// has to call it, after assigning writingModel when a saved work is being reopened.
        /// </summary>
        public Document(DocumentsModel model)
        {

            // Creates the named XAML elements (BackButton, the numbered panels, the text boxes,
            // outputText and the four buttons); every other member of the page relies on them
            // existing.
            InitializeComponent();
            this.pageModel = model;
            viewModel = new CustomizeAiPageViewModel();
            // DataContext is set before the page is loaded, so bindings such as the formula radio
            // list find the view model when they are first evaluated.
            DataContext = viewModel;
            // Streamed chunks reach MyClass_MyEvent through this subscription, held only while the
            // page is shown.
            Loaded += (s, e) => Request.MyEvent1038 += MyClass_MyEvent;
            // Removing the handler when the page unloads means a generation that is still
            // streaming when the user leaves stops feeding this page's result and timer. Each
            // Loaded adds one subscription and each Unloaded removes one, so a page shown again
            // resumes receiving chunks.
            Unloaded += (s, e) => Request.MyEvent1038 -= MyClass_MyEvent;
        }
        /// <summary>
        /// Click handler for the formula radio buttons. Both casts assume that sender is a
        /// RadioButton whose Content is a plain string, and any other sender or content type throws
        /// InvalidCastException. Only the string is kept; StartMake reads it when the Excel
        /// template generates.
        /// </summary>
        private void Gongshi_click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton radioButton = (System.Windows.Controls.RadioButton)sender;
            gs = (string)radioButton.Content;
        }
        /// <summary>
        /// Prepares the page for pageModel.title. A null writingModel starts a new work; otherwise
        /// writingModel is treated as a reopened work, its saved text is shown and its conditions
        /// are split. Exactly one panel, the one whose title matches, is then made visible, and
        /// when saved conditions exist its boxes are filled in the same order StartMake wrote them.
        /// It must run once before StartMake or ClickSave, since both use writingModel.
        /// </summary>
        public void ChooseMenuList()
        {
            // Stays null for a new work and for a reopened work whose conditions string is empty.
            string[] storedConditions = null;
            // A null writingModel means the page was opened for a new work rather than a saved
            // one. This is also the only place in this class where a WritingModel is created.
            if (this.writingModel == null)
            {
                this.writingModel = new WritingModel();
                // Copying promptId here ties a new work to the template that created it; StartMake
                // itself sends pageModel.promptId, not this copy.
                this.writingModel.promptId = pageModel.promptId;
                // The back text also records where the page was opened from:
                // TextBlock_MouseLeftButtonDown checks whether the text contains this string to
                // choose the navigation target.
                this.BackButton.Text = $"返回办公助手>";
            }
            else
            {
                // A reopened work gets the other back text, so the back link goes to checkedMenu11
                // instead of checkedMenu8.
                this.BackButton.Text = $"返回我的作品>";
                // Shows the saved generated text at once with no reveal animation. isResult stays
                // false, so the back link is not blocked for a reopened work.
                outputText.Text = writingModel.text;
                // An empty conditions string leaves storedConditions null, and the guards in the
                // per-title blocks below then skip the refill.
                if (writingModel.conditions.Length > 0)
                {
                    // Split keeps empty parts: "a||c" gives {"a", "", "c"}, so an empty optional
                    // box keeps its index. StartMake writes exactly one part per box of the
                    // title's panel.
                    storedConditions = writingModel.conditions.Split("|");

                }
            }
            // Titles must match StartMake's strings character for character. A title with no
            // branch here leaves every panel collapsed.
            if (this.pageModel.title == "公文写作")
            {
                // The panel is the only element this method shows; the boxes inside it are the
                // same ones StartMake reads for this title.
                this.零.Visibility = Visibility.Visible;
                // storedConditions is filled only in the reopened branch. These guards index it only
                // when conditions is non-empty, which relies on a WritingModel created above
                // starting with null or empty conditions.
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    // Restores the single box. For a one-box template the whole conditions string
                    // is this part, because StartMake stores the box text with no separator.
                    this.text0.Text = storedConditions[0];

                }
                // Returning here, as every branch below does, keeps at most one panel visible and
                // stops any later title comparison from running.
                return;
            }
            if (this.pageModel.title == "行政通知")
            {
                this.一.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    // Index 0 is read without checking the array length. When conditions is
                    // non-empty, Split always returns at least one element, so this read stays in
                    // range for a one-box record.
                    this.text1.Text = storedConditions[0];
                }
                return;
            }
            if (this.pageModel.title == "工作计划")
            {
                this.二.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text2_1.Text = storedConditions[0];
                    // Two-box templates store "first|second". For example "Clerk|Weekly filing"
                    // splits into {"Clerk", "Weekly filing"}, filling text2_1 and then text2_2, in
                    // the order StartMake joined them.
                    this.text2_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "会议策划方案")
            {
                this.三.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text3_1.Text = storedConditions[0];
                    // Restores the optional second box as well; for a work saved with that box
                    // empty, an empty string is written back into it.
                    this.text3_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "Excel公式表")
            {
                // The Excel panel is the one template that mixes a radio choice with a text box,
                // so the first part is restored through initGongshi rather than by a Text
                // assignment.
                this.四.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    // The first stored part is the formula type that StartMake took from gs, so
                    // initGongshi re-checks the radio model whose type equals it; the description
                    // follows at index 1. Example: a stored "X|sum of column B" checks the option
                    // whose type is "X" and puts "sum of column B" in text4_1.
                    initGongshi(storedConditions[0]);
                    this.text4_1.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "工作汇报")
            {
                this.五.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text5_1.Text = storedConditions[0];
                    this.text5_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "PPT大纲")
            {
                this.六.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    // Both boxes of this template are required when generating, so a saved record
                    // holds two non-empty parts, restored here in the same order.
                    this.text6_1.Text = storedConditions[0];
                    this.text6_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "合同模版")
            {
                this.七.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text7_1.Text = storedConditions[0];

                }
                return;
            }
            if (this.pageModel.title == "大会心得")
            {
                this.八.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text8_1.Text = storedConditions[0];
                    this.text8_2.Text = storedConditions[1];
                    // Three-box templates store "a|b|c". The third box is not required by
                    // StartMake for this title, but it is always joined, so index 2 exists even
                    // when it was left empty: "Expo|Keynote|" splits into {"Expo", "Keynote", ""}.
                    this.text8_3.Text = storedConditions[2];
                }
                return;
            }
            if (this.pageModel.title == "学习总结")
            {
                this.九.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text9_1.Text = storedConditions[0];
                    this.text9_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "演讲稿")
            {
                this.十.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text10_1.Text = storedConditions[0];

                }
                return;
            }
            if (this.pageModel.title == "招标书")
            {
                this.十一.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    // Restores the whole single condition. StartMake requires this box, so the
                    // part read here was non-empty when the work was saved.
                    this.text11_1.Text = storedConditions[0];

                }
                return;
            }
            if (this.pageModel.title == "简历制作")
            {
                this.十二.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text12_1.Text = storedConditions[0];
                    this.text12_2.Text = storedConditions[1];
                    // StartMake requires all three boxes of this template, so a saved record holds
                    // three non-empty parts, restored here in the same order.
                    this.text12_3.Text = storedConditions[2];
                }
                return;
            }
            if (this.pageModel.title == "整改方案")
            {
                this.十三.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text13_1.Text = storedConditions[0];
                    this.text13_2.Text = storedConditions[1];
                    this.text13_3.Text = storedConditions[2];
                    // Four parts are expected here, matching the four boxes StartMake joins for
                    // this title.
                    this.text13_4.Text = storedConditions[3];
                }
                return;
            }
            if (this.pageModel.title == "考核总结")
            {
                this.十四.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text14_1.Text = storedConditions[0];
                    this.text14_2.Text = storedConditions[1];
                    // The third box is optional when generating, but its part is still written by
                    // StartMake and is read back here, possibly as an empty string.
                    this.text14_3.Text = storedConditions[2];
                }
                return;
            }
            if (this.pageModel.title == "整改报告")
            {
                this.十五.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    // Only the first box of this template is validated by StartMake, so
                    // storedConditions[1] may come back as an empty string.
                    this.text15_1.Text = storedConditions[0];
                    this.text15_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "转正总结")
            {
                this.十六.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text16_1.Text = storedConditions[0];
                    this.text16_2.Text = storedConditions[1];
                    this.text16_3.Text = storedConditions[2];
                }
                return;
            }
            if (this.pageModel.title == "自查报告")
            {
                this.十七.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text17_1.Text = storedConditions[0];
                    this.text17_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "考察报告")
            {
                this.十八.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text18_1.Text = storedConditions[0];
                    this.text18_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "搜集资料")
            {
                this.十九.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text19_1.Text = storedConditions[0];
                    this.text19_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "倡议书")
            {
                this.二十.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text20_1.Text = storedConditions[0];
                }
                return;
            }
            if (this.pageModel.title == "管理制度")
            {
                this.二十一.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text21_1.Text = storedConditions[0];
                    this.text21_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "邮件撰写")
            {
                this.二十二.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text22_1.Text = storedConditions[0];
                    this.text22_2.Text = storedConditions[1];
                    this.text22_3.Text = storedConditions[2];
                    // This template stores four parts, and StartMake refuses to generate unless
                    // all four boxes are filled, so each part read here was non-empty when saved.
                    this.text22_4.Text = storedConditions[3];
                }
                return;
            }
            if (this.pageModel.title == "申请报告")
            {
                this.二十三.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text23_1.Text = storedConditions[0];
                    this.text23_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "感谢信")
            {
                this.二十四.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text24_1.Text = storedConditions[0];
                    this.text24_2.Text = storedConditions[1];

                }
                return;
            }
            if (this.pageModel.title == "工作感想")
            {
                this.二十五.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text25_1.Text = storedConditions[0];
                    this.text25_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "职称总结")
            {
                this.二十六.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text26_1.Text = storedConditions[0];
                    this.text26_2.Text = storedConditions[1];
                    this.text26_3.Text = storedConditions[2];
                }
                return;
            }
            if (this.pageModel.title == "润色会议纪要")
            {
                this.二十七.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    // Single-box templates read only index 0. StartMake stores the box text
                    // unchanged, so that part is the whole conditions string as long as the saved
                    // text contains no '|'.
                    this.text27_1.Text = storedConditions[0];
                }
                return;
            }
            if (this.pageModel.title == "应急预案")
            {
                this.二十八.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text28_1.Text = storedConditions[0];
                }
                return;
            }
            if (this.pageModel.title == "先进事迹")
            {
                this.二十九.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text29_1.Text = storedConditions[0];
                    this.text29_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "启事文书")
            {
                this.三十.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text30_1.Text = storedConditions[0];
                    this.text30_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "主要事迹")
            {
                this.三十一.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text31_1.Text = storedConditions[0];
                    this.text31_2.Text = storedConditions[1];
                    this.text31_3.Text = storedConditions[2];
                    // The fourth part may be empty but still exists, because StartMake always
                    // joins four parts for this title.
                    this.text31_4.Text = storedConditions[3];
                }
                return;
            }
            if (this.pageModel.title == "入职报告")
            {
                this.三十二.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text32_1.Text = storedConditions[0];
                    this.text32_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "岗位事迹")
            {
                this.三十三.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text33_1.Text = storedConditions[0];
                    this.text33_2.Text = storedConditions[1];
                    this.text33_3.Text = storedConditions[2];
                    this.text33_4.Text = storedConditions[3];
                }
                return;
            }
            if (this.pageModel.title == "心得体会")
            {
                this.三十四.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text34_1.Text = storedConditions[0];
                    this.text34_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "工作总结")
            {
                this.三十五.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text35_1.Text = storedConditions[0];
                    this.text35_2.Text = storedConditions[1];
                    this.text35_3.Text = storedConditions[2];
                }
                return;
            }
            if (this.pageModel.title == "分析报告")
            {
                this.三十六.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text36_1.Text = storedConditions[0];
                    this.text36_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "活动方案")
            {
                this.三十七.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text37_1.Text = storedConditions[0];
                    this.text37_2.Text = storedConditions[1];
                    this.text37_3.Text = storedConditions[2];
                }
                return;
            }
            if (this.pageModel.title == "检讨书")
            {
                this.三十八.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text38_1.Text = storedConditions[0];
                    this.text38_2.Text = storedConditions[1];
                }
                return;
            }
            if (this.pageModel.title == "述职报告")
            {
                this.三十九.Visibility = Visibility.Visible;
                if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                {
                    this.text39_1.Text = storedConditions[0];
                    this.text39_2.Text = storedConditions[1];
                }
                // Last template handled. A title that matches no branch leaves the method without
                // showing a panel or restoring any box, although a reopened work still shows the
                // output text set above.
                return;
            }
        }
        /// <summary>
        /// Handler for the back link. It first refuses to leave while a generation is being
        /// revealed, then picks the destination from the text that ChooseMenuList put on
        /// BackButton.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // isResult is true from the first streamed chunk until Timer_Tick shows the end
            // marker, so leaving during the reveal is blocked with a warning toast. Between
            // StartMake and the first chunk it is still false, so leaving is allowed while the
            // loading overlay is up.
            if (this.isResult)
            {
                Growl.Warning("创作进行中，请稍后再试", "");
                return;
            }
            if (this.BackButton.Text.Contains("返回办公助手"))
            {
                // Null sender and arguments are passed because these MainWindow handlers are
                // invoked directly rather than by an event; ClickLogin and ClickVip are called the
                // same way below.
                this._mainWindow.checkedMenu8(null, null);
                return;
            }
            // Any other back text, which ChooseMenuList sets only for a reopened work, leads to
            // the checkedMenu11 target.
            this._mainWindow.checkedMenu11(null, null);
        }
        /// <summary>
        /// Entry point for generating. The checks run in order: signed in, then membership, then
        /// remaining trial coins, and StartMake runs only when they pass. Each failed check ends
        /// the click after opening the login or VIP flow.
        /// </summary>
        private void ClickInput(object sender, RoutedEventArgs e)
        {
            // An empty or whitespace-only stored user id counts as signed out. The Trim call
            // relies on GetSettingString returning a string rather than null.
            if (UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                this._mainWindow.ClickLogin(null, null);
            }
            else
            {
                // Any vipstatus other than the exact string "1" is treated as non-member. Members
                // skip the coin check and go straight to StartMake.
                if (UserInfo.GetSettingString("vipstatus") != "1")
                {
                    // APP.Coins is compared as a string, so only the exact text "0" stops a
                    // non-member here; any other value lets the request go ahead.
                    if (APP.Coins != "0")
                    {
                        StartMake();
                        return;
                    }
                    // Out of trial uses: a warning is shown and the VIP flow is opened, and
                    // StartMake is not called.
                    Growl.Warning("试用机会已用完，请开通会员使用", "");
                    this._mainWindow.ClickVip(null, null);
                    return;
                }
                StartMake();
            }
        }
        /// <summary>
        /// Builds one generation request from the visible panel. For the matching title it checks
        /// that the required boxes are non-empty, stopping with an info toast at the first empty
        /// one, then adds the boxes in panel order to a JSON array and writes the same values
        /// joined with '|' to writingModel.conditions. It then shows the loading overlay, disables
        /// the buttons, clears the output and the accumulated result, and awaits the streaming
        /// call.
        /// </summary>
        private async void StartMake()
        {
            // The request body gets two properties: conditions, an array of strings in box order,
            // and promptId from pageModel.
            JObject json = new JObject();
            // Entries are positional: an optional box that is left empty still adds an empty
            // string, so for a given title the array always has the same length.
            JArray conditionsJsonArray = new JArray();
            if (this.pageModel.title == "公文写作")
            {
                // The check is for an exactly empty string, so a box holding only spaces passes
                // and is sent as it is. Returning here happens before any state changes, so a
                // failed validation leaves the previous output, result and buttons untouched.
                if ("" == this.text0.Text)
                {
                    Growl.Info("请输入标题", "");
                    return;
                }
                conditionsJsonArray.Add(this.text0.Text);
                // conditions is overwritten on every valid request, even for a reopened work, so a
                // later save stores the inputs of the latest request. For a one-box template the
                // stored string is just the box text.
                this.writingModel.conditions = this.text0.Text;
            }
            else
            {
                if (this.pageModel.title == "行政通知")
                {
                    if ("" == this.text1.Text)
                    {
                        Growl.Info("请输入内容", "");
                        return;
                    }
                    conditionsJsonArray.Add(this.text1.Text);
                    this.writingModel.conditions = this.text1.Text;
                }
                else
                {
                    if (this.pageModel.title == "工作计划")
                    {
                        if ("" == this.text2_1.Text)
                        {
                            Growl.Info("请输入岗位", "");
                            return;
                        }
                        if ("" == this.text2_2.Text)
                        {
                            Growl.Info("请输入工作内容", "");
                            return;
                        }
                        conditionsJsonArray.Add(this.text2_1.Text);
                        conditionsJsonArray.Add(this.text2_2.Text);
                        // Two-box form "first|second". Example: text2_1 = "Clerk" and text2_2 =
                        // "Filing" store "Clerk|Filing", which ChooseMenuList splits back into the
                        // same two boxes.
                        this.writingModel.conditions = this.text2_1.Text + "|" + this.text2_2.Text;
                    }
                    else
                    {
                        if (this.pageModel.title == "会议策划方案")
                        {
                            if ("" == this.text3_1.Text)
                            {
                                Growl.Info("请输入方案主题", "");
                                return;
                            }
                            conditionsJsonArray.Add(this.text3_1.Text);
                            conditionsJsonArray.Add(this.text3_2.Text);
                            // text3_2 is optional. An empty second box still adds an empty array
                            // entry and an empty part, e.g. "Q3 review|", so the restore code
                            // always finds storedConditions[1].
                            this.writingModel.conditions = this.text3_1.Text + "|" + this.text3_2.Text;
                        }
                        else
                        {
                            if (this.pageModel.title == "Excel公式表")
                            {
                                if ("" == this.text4_1.Text)
                                {
                                    Growl.Info("请输入描述", "");
                                    return;
                                }
                                // The first Excel condition comes from gs rather than from a box,
                                // so it is always present and needs no check; only the description
                                // is validated.
                                conditionsJsonArray.Add(gs);
                                conditionsJsonArray.Add(this.text4_1.Text);
                                this.writingModel.conditions = gs + "|" + this.text4_1.Text;
                            }
                            else
                            {
                                if (this.pageModel.title == "工作汇报")
                                {
                                    if ("" == this.text5_1.Text)
                                    {
                                        Growl.Info("请输入岗位", "");
                                        return;
                                    }
                                    if ("" == this.text5_2.Text)
                                    {
                                        Growl.Info("请输入工作内容", "");
                                        return;
                                    }
                                    conditionsJsonArray.Add(this.text5_1.Text);
                                    conditionsJsonArray.Add(this.text5_2.Text);
                                    // Both boxes of this template are required and are checked
                                    // separately, so the toast names the first empty one.
                                    this.writingModel.conditions = this.text5_1.Text + "|" + this.text5_2.Text;
                                }
                                else
                                {
                                    if (this.pageModel.title == "PPT大纲")
                                    {
                                        if ("" == this.text6_1.Text)
                                        {
                                            Growl.Info("请输入主题", "");
                                            return;
                                        }
                                        if ("" == this.text6_2.Text)
                                        {
                                            Growl.Info("请输入辅助信息", "");
                                            return;
                                        }
                                        conditionsJsonArray.Add(this.text6_1.Text);
                                        conditionsJsonArray.Add(this.text6_2.Text);
                                        // Same two-part form; because both boxes were required,
                                        // neither stored part is empty.
                                        this.writingModel.conditions = this.text6_1.Text + "|" + this.text6_2.Text;
                                    }
                                    else
                                    {
                                        if (this.pageModel.title == "合同模版")
                                        {
                                            if ("" == this.text7_1.Text)
                                            {
                                                Growl.Info("请输入合同要求", "");
                                                return;
                                            }
                                            conditionsJsonArray.Add(this.text7_1.Text);
                                            // One-box template: the array gets a single entry and
                                            // conditions gets the text with no separator.
                                            this.writingModel.conditions = this.text7_1.Text;
                                        }
                                        else
                                        {
                                            if (this.pageModel.title == "大会心得")
                                            {
                                                if ("" == this.text8_1.Text)
                                                {
                                                    Growl.Info("请输入主题", "");
                                                    return;
                                                }
                                                if ("" == this.text8_2.Text)
                                                {
                                                    Growl.Info("请输入内容", "");
                                                    return;
                                                }
                                                conditionsJsonArray.Add(this.text8_1.Text);
                                                conditionsJsonArray.Add(this.text8_2.Text);
                                                conditionsJsonArray.Add(this.text8_3.Text);
                                                // The third box is sent and stored even when empty.
                                                // Example: "Expo", "Keynote" and an empty third box
                                                // give the array ["Expo","Keynote",""] and the
                                                // string "Expo|Keynote|".
                                                this.writingModel.conditions = this.text8_1.Text + "|" + this.text8_2.Text + "|" + this.text8_3.Text;
                                            }
                                            else
                                            {
                                                if (this.pageModel.title == "学习总结")
                                                {
                                                    if ("" == this.text9_1.Text)
                                                    {
                                                        Growl.Info("请输入学习内容", "");
                                                        return;
                                                    }
                                                    conditionsJsonArray.Add(this.text9_1.Text);
                                                    conditionsJsonArray.Add(this.text9_2.Text);
                                                    this.writingModel.conditions = this.text9_1.Text + "|" + this.text9_2.Text;
                                                }
                                                else
                                                {
                                                    if (this.pageModel.title == "演讲稿")
                                                    {
                                                        if ("" == this.text10_1.Text)
                                                        {
                                                            Growl.Info("请输入内容", "");
                                                            return;
                                                        }
                                                        conditionsJsonArray.Add(this.text10_1.Text);
                                                        // The single box text is stored without any
                                                        // separator, which matches the one-part read in
                                                        // ChooseMenuList.
                                                        this.writingModel.conditions = this.text10_1.Text;
                                                    }
                                                    else
                                                    {
                                                        if (this.pageModel.title == "招标书")
                                                        {
                                                            if ("" == this.text11_1.Text)
                                                            {
                                                                Growl.Info("请输入内容", "");
                                                                return;
                                                            }
                                                            conditionsJsonArray.Add(this.text11_1.Text);
                                                            this.writingModel.conditions = this.text11_1.Text;
                                                        }
                                                        else
                                                        {
                                                            if (this.pageModel.title == "简历制作")
                                                            {
                                                                if ("" == this.text12_1.Text)
                                                                {
                                                                    Growl.Info("请输入姓名", "");
                                                                    return;
                                                                }
                                                                if ("" == this.text12_2.Text)
                                                                {
                                                                    Growl.Info("请输入经历", "");
                                                                    return;
                                                                }
                                                                if ("" == this.text12_3.Text)
                                                                {
                                                                    Growl.Info("请输入职位", "");
                                                                    return;
                                                                }
                                                                conditionsJsonArray.Add(this.text12_1.Text);
                                                                conditionsJsonArray.Add(this.text12_2.Text);
                                                                conditionsJsonArray.Add(this.text12_3.Text);
                                                                // All three boxes are checked one by one above, so
                                                                // each of the three stored parts is non-empty.
                                                                this.writingModel.conditions = this.text12_1.Text + "|" + this.text12_2.Text + "|" + this.text12_3.Text;
                                                            }
                                                            else
                                                            {
                                                                if (this.pageModel.title == "整改方案")
                                                                {
                                                                    if ("" == this.text13_1.Text)
                                                                    {
                                                                        Growl.Info("请输入姓名", "");
                                                                        return;
                                                                    }
                                                                    if ("" == this.text13_2.Text)
                                                                    {
                                                                        Growl.Info("请输入情况", "");
                                                                        return;
                                                                    }
                                                                    if ("" == this.text13_3.Text)
                                                                    {
                                                                        Growl.Info("请输入内容", "");
                                                                        return;
                                                                    }
                                                                    conditionsJsonArray.Add(this.text13_1.Text);
                                                                    conditionsJsonArray.Add(this.text13_2.Text);
                                                                    conditionsJsonArray.Add(this.text13_3.Text);
                                                                    conditionsJsonArray.Add(this.text13_4.Text);
                                                                    // The fourth box is optional, so a saved record
                                                                    // still has four parts and ChooseMenuList can read
                                                                    // storedConditions[3].
                                                                    this.writingModel.conditions = this.text13_1.Text + "|" + this.text13_2.Text + "|" + this.text13_3.Text + "|" + this.text13_4.Text;
                                                                }
                                                                else
                                                                {
                                                                    if (this.pageModel.title == "考核总结")
                                                                    {
                                                                        if ("" == this.text14_1.Text)
                                                                        {
                                                                            Growl.Info("请输入考核主题", "");
                                                                            return;
                                                                        }
                                                                        if ("" == this.text14_2.Text)
                                                                        {
                                                                            Growl.Info("请输入考核表性", "");
                                                                            return;
                                                                        }
                                                                        conditionsJsonArray.Add(this.text14_1.Text);
                                                                        conditionsJsonArray.Add(this.text14_2.Text);
                                                                        conditionsJsonArray.Add(this.text14_3.Text);
                                                                        // Only the first two boxes are validated; the third
                                                                        // is optional but is joined like the others so the
                                                                        // record keeps three parts.
                                                                        this.writingModel.conditions = this.text14_1.Text + "|" + this.text14_2.Text + "|" + this.text14_3.Text;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (this.pageModel.title == "整改报告")
                                                                        {
                                                                            if ("" == this.text15_1.Text)
                                                                            {
                                                                                Growl.Info("请输入问题", "");
                                                                                return;
                                                                            }
                                                                            conditionsJsonArray.Add(this.text15_1.Text);
                                                                            conditionsJsonArray.Add(this.text15_2.Text);
                                                                            // Only text15_1 is validated, but both values are
                                                                            // sent and both parts stored, keeping the record at
                                                                            // two parts.
                                                                            this.writingModel.conditions = this.text15_1.Text + "|" + this.text15_2.Text;
                                                                        }
                                                                        else
                                                                        {
                                                                            if (this.pageModel.title == "转正总结")
                                                                            {
                                                                                if ("" == this.text16_1.Text)
                                                                                {
                                                                                    Growl.Info("请输入职位", "");
                                                                                    return;
                                                                                }
                                                                                if ("" == this.text16_2.Text)
                                                                                {
                                                                                    Growl.Info("请输入内容", "");
                                                                                    return;
                                                                                }
                                                                                conditionsJsonArray.Add(this.text16_1.Text);
                                                                                conditionsJsonArray.Add(this.text16_2.Text);
                                                                                conditionsJsonArray.Add(this.text16_3.Text);
                                                                                this.writingModel.conditions = this.text16_1.Text + "|" + this.text16_2.Text + "|" + this.text16_3.Text;
                                                                            }
                                                                            else
                                                                            {
                                                                                if (this.pageModel.title == "自查报告")
                                                                                {
                                                                                    if ("" == this.text17_1.Text)
                                                                                    {
                                                                                        Growl.Info("请输入报告", "");
                                                                                        return;
                                                                                    }
                                                                                    conditionsJsonArray.Add(this.text17_1.Text);
                                                                                    conditionsJsonArray.Add(this.text17_2.Text);
                                                                                    this.writingModel.conditions = this.text17_1.Text + "|" + this.text17_2.Text;
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (this.pageModel.title == "考察报告")
                                                                                    {
                                                                                        if ("" == this.text18_1.Text)
                                                                                        {
                                                                                            Growl.Info("请输入考察内容", "");
                                                                                            return;
                                                                                        }
                                                                                        conditionsJsonArray.Add(this.text18_1.Text);
                                                                                        conditionsJsonArray.Add(this.text18_2.Text);
                                                                                        this.writingModel.conditions = this.text18_1.Text + "|" + this.text18_2.Text;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (this.pageModel.title == "搜集资料")
                                                                                        {
                                                                                            if ("" == this.text19_1.Text)
                                                                                            {
                                                                                                Growl.Info("请输入领域", "");
                                                                                                return;
                                                                                            }
                                                                                            conditionsJsonArray.Add(this.text19_1.Text);
                                                                                            conditionsJsonArray.Add(this.text19_2.Text);
                                                                                            this.writingModel.conditions = this.text19_1.Text + "|" + this.text19_2.Text;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (this.pageModel.title == "倡议书")
                                                                                            {
                                                                                                if ("" == this.text20_1.Text)
                                                                                                {
                                                                                                    Growl.Info("请输入主题", "");
                                                                                                    return;
                                                                                                }
                                                                                                conditionsJsonArray.Add(this.text20_1.Text);
                                                                                                this.writingModel.conditions = this.text20_1.Text;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (this.pageModel.title == "管理制度")
                                                                                                {
                                                                                                    if ("" == this.text21_1.Text)
                                                                                                    {
                                                                                                        Growl.Info("请输入标题", "");
                                                                                                        return;
                                                                                                    }
                                                                                                    conditionsJsonArray.Add(this.text21_1.Text);
                                                                                                    conditionsJsonArray.Add(this.text21_2.Text);
                                                                                                    this.writingModel.conditions = this.text21_1.Text + "|" + this.text21_2.Text;
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    if (this.pageModel.title == "邮件撰写")
                                                                                                    {
                                                                                                        // Unlike the other templates, all four boxes are
                                                                                                        // checked in one condition with a single message, so
                                                                                                        // the toast does not say which box is empty.
                                                                                                        if ("" == this.text22_1.Text || "" == this.text22_2.Text || "" == this.text22_3.Text || "" == this.text22_4.Text)
                                                                                                        {
                                                                                                            Growl.Info("请输入内容", "");
                                                                                                            return;
                                                                                                        }
                                                                                                        conditionsJsonArray.Add(this.text22_1.Text);
                                                                                                        conditionsJsonArray.Add(this.text22_2.Text);
                                                                                                        conditionsJsonArray.Add(this.text22_3.Text);
                                                                                                        conditionsJsonArray.Add(this.text22_4.Text);
                                                                                                        this.writingModel.conditions = this.text22_1.Text + "|" + this.text22_2.Text + "|" + this.text22_3.Text + "|" + this.text22_4.Text;
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        if (this.pageModel.title == "申请报告")
                                                                                                        {
                                                                                                            if ("" == this.text23_1.Text)
                                                                                                            {
                                                                                                                Growl.Info("请输入内容", "");
                                                                                                                return;
                                                                                                            }
                                                                                                            conditionsJsonArray.Add(this.text23_1.Text);
                                                                                                            conditionsJsonArray.Add(this.text23_2.Text);
                                                                                                            this.writingModel.conditions = this.text23_1.Text + "|" + this.text23_2.Text;
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            if (this.pageModel.title == "感谢信")
                                                                                                            {
                                                                                                                // The same single-message check covers both boxes of
                                                                                                                // this template.
                                                                                                                if ("" == this.text24_1.Text || "" == this.text24_2.Text)
                                                                                                                {
                                                                                                                    Growl.Info("请输入内容", "");
                                                                                                                    return;
                                                                                                                }
                                                                                                                conditionsJsonArray.Add(this.text24_1.Text);
                                                                                                                conditionsJsonArray.Add(this.text24_2.Text);
                                                                                                                this.writingModel.conditions = this.text24_1.Text + "|" + this.text24_2.Text;
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                if (this.pageModel.title == "工作感想")
                                                                                                                {
                                                                                                                    if ("" == this.text25_1.Text)
                                                                                                                    {
                                                                                                                        Growl.Info("请输入内容", "");
                                                                                                                        return;
                                                                                                                    }
                                                                                                                    conditionsJsonArray.Add(this.text25_1.Text);
                                                                                                                    conditionsJsonArray.Add(this.text25_2.Text);
                                                                                                                    this.writingModel.conditions = this.text25_1.Text + "|" + this.text25_2.Text;
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    if (this.pageModel.title == "职称总结")
                                                                                                                    {
                                                                                                                        if ("" == this.text26_1.Text)
                                                                                                                        {
                                                                                                                            Growl.Info("请输入个人信息", "");
                                                                                                                            return;
                                                                                                                        }
                                                                                                                        if ("" == this.text26_2.Text)
                                                                                                                        {
                                                                                                                            Growl.Info("请输入工作成果", "");
                                                                                                                            return;
                                                                                                                        }
                                                                                                                        conditionsJsonArray.Add(this.text26_1.Text);
                                                                                                                        conditionsJsonArray.Add(this.text26_2.Text);
                                                                                                                        conditionsJsonArray.Add(this.text26_3.Text);
                                                                                                                        // The first two boxes are required and the third is
                                                                                                                        // optional; all three are joined, so a reopened
                                                                                                                        // record always yields three parts.
                                                                                                                        this.writingModel.conditions = this.text26_1.Text + "|" + this.text26_2.Text + "|" + this.text26_3.Text;
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        if (this.pageModel.title == "润色会议纪要")
                                                                                                                        {
                                                                                                                            if ("" == this.text27_1.Text)
                                                                                                                            {
                                                                                                                                Growl.Info("请输入内容", "");
                                                                                                                                return;
                                                                                                                            }
                                                                                                                            conditionsJsonArray.Add(this.text27_1.Text);
                                                                                                                            this.writingModel.conditions = this.text27_1.Text;
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            if (this.pageModel.title == "应急预案")
                                                                                                                            {
                                                                                                                                if ("" == this.text28_1.Text)
                                                                                                                                {
                                                                                                                                    Growl.Info("请输入应急事项", "");
                                                                                                                                    return;
                                                                                                                                }
                                                                                                                                conditionsJsonArray.Add(this.text28_1.Text);
                                                                                                                                this.writingModel.conditions = this.text28_1.Text;
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                if (this.pageModel.title == "先进事迹")
                                                                                                                                {
                                                                                                                                    if ("" == this.text29_1.Text)
                                                                                                                                    {
                                                                                                                                        Growl.Info("请输入姓名", "");
                                                                                                                                        return;
                                                                                                                                    }
                                                                                                                                    if ("" == this.text29_2.Text)
                                                                                                                                    {
                                                                                                                                        Growl.Info("请输入事项描述", "");
                                                                                                                                        return;
                                                                                                                                    }
                                                                                                                                    conditionsJsonArray.Add(this.text29_1.Text);
                                                                                                                                    conditionsJsonArray.Add(this.text29_2.Text);
                                                                                                                                    this.writingModel.conditions = this.text29_1.Text + "|" + this.text29_2.Text;
                                                                                                                                }
                                                                                                                                else
                                                                                                                                {
                                                                                                                                    if (this.pageModel.title == "启事文书")
                                                                                                                                    {
                                                                                                                                        if ("" == this.text30_1.Text)
                                                                                                                                        {
                                                                                                                                            Growl.Info("请输入标题", "");
                                                                                                                                            return;
                                                                                                                                        }
                                                                                                                                        conditionsJsonArray.Add(this.text30_1.Text);
                                                                                                                                        conditionsJsonArray.Add(this.text30_2.Text);
                                                                                                                                        this.writingModel.conditions = this.text30_1.Text + "|" + this.text30_2.Text;
                                                                                                                                    }
                                                                                                                                    else
                                                                                                                                    {
                                                                                                                                        if (this.pageModel.title == "主要事迹")
                                                                                                                                        {
                                                                                                                                            if ("" == this.text31_1.Text)
                                                                                                                                            {
                                                                                                                                                Growl.Info("请输入姓名", "");
                                                                                                                                                return;
                                                                                                                                            }
                                                                                                                                            if ("" == this.text31_2.Text)
                                                                                                                                            {
                                                                                                                                                Growl.Info("请输入职业", "");
                                                                                                                                                return;
                                                                                                                                            }
                                                                                                                                            if ("" == this.text31_3.Text)
                                                                                                                                            {
                                                                                                                                                Growl.Info("请输入事迹", "");
                                                                                                                                                return;
                                                                                                                                            }
                                                                                                                                            conditionsJsonArray.Add(this.text31_1.Text);
                                                                                                                                            conditionsJsonArray.Add(this.text31_2.Text);
                                                                                                                                            conditionsJsonArray.Add(this.text31_3.Text);
                                                                                                                                            conditionsJsonArray.Add(this.text31_4.Text);
                                                                                                                                            this.writingModel.conditions = this.text31_1.Text + "|" + this.text31_2.Text + "|" + this.text31_3.Text + "|" + this.text31_4.Text;
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                        {
                                                                                                                                            if (this.pageModel.title == "入职报告")
                                                                                                                                            {
                                                                                                                                                if ("" == this.text32_1.Text)
                                                                                                                                                {
                                                                                                                                                    Growl.Info("请输入标题", "");
                                                                                                                                                    return;
                                                                                                                                                }
                                                                                                                                                conditionsJsonArray.Add(this.text32_1.Text);
                                                                                                                                                conditionsJsonArray.Add(this.text32_2.Text);
                                                                                                                                                this.writingModel.conditions = this.text32_1.Text + "|" + this.text32_2.Text;
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                if (this.pageModel.title == "岗位事迹")
                                                                                                                                                {
                                                                                                                                                    if ("" == this.text33_1.Text)
                                                                                                                                                    {
                                                                                                                                                        Growl.Info("请输入姓名", "");
                                                                                                                                                        return;
                                                                                                                                                    }
                                                                                                                                                    if ("" == this.text33_2.Text)
                                                                                                                                                    {
                                                                                                                                                        Growl.Info("请输入职业", "");
                                                                                                                                                        return;
                                                                                                                                                    }
                                                                                                                                                    if ("" == this.text33_3.Text)
                                                                                                                                                    {
                                                                                                                                                        Growl.Info("请输入事迹", "");
                                                                                                                                                        return;
                                                                                                                                                    }
                                                                                                                                                    conditionsJsonArray.Add(this.text33_1.Text);
                                                                                                                                                    conditionsJsonArray.Add(this.text33_2.Text);
                                                                                                                                                    conditionsJsonArray.Add(this.text33_3.Text);
                                                                                                                                                    conditionsJsonArray.Add(this.text33_4.Text);
                                                                                                                                                    this.writingModel.conditions = this.text33_1.Text + "|" + this.text33_2.Text + "|" + this.text33_3.Text + "|" + this.text33_4.Text;
                                                                                                                                                }
                                                                                                                                                else
                                                                                                                                                {
                                                                                                                                                    if (this.pageModel.title == "心得体会")
                                                                                                                                                    {
                                                                                                                                                        if ("" == this.text34_1.Text)
                                                                                                                                                        {
                                                                                                                                                            Growl.Info("请输入标题", "");
                                                                                                                                                            return;
                                                                                                                                                        }
                                                                                                                                                        conditionsJsonArray.Add(this.text34_1.Text);
                                                                                                                                                        conditionsJsonArray.Add(this.text34_2.Text);
                                                                                                                                                        this.writingModel.conditions = this.text34_1.Text + "|" + this.text34_2.Text;
                                                                                                                                                    }
                                                                                                                                                    else
                                                                                                                                                    {
                                                                                                                                                        if (this.pageModel.title == "工作总结")
                                                                                                                                                        {
                                                                                                                                                            if ("" == this.text35_1.Text)
                                                                                                                                                            {
                                                                                                                                                                Growl.Info("请输入职位", "");
                                                                                                                                                                return;
                                                                                                                                                            }
                                                                                                                                                            if ("" == this.text35_2.Text)
                                                                                                                                                            {
                                                                                                                                                                Growl.Info("请输入内容", "");
                                                                                                                                                                return;
                                                                                                                                                            }
                                                                                                                                                            conditionsJsonArray.Add(this.text35_1.Text);
                                                                                                                                                            conditionsJsonArray.Add(this.text35_2.Text);
                                                                                                                                                            conditionsJsonArray.Add(this.text35_3.Text);
                                                                                                                                                            // Same three-part layout: two required boxes and an
                                                                                                                                                            // optional third that is still stored.
                                                                                                                                                            this.writingModel.conditions = this.text35_1.Text + "|" + this.text35_2.Text + "|" + this.text35_3.Text;
                                                                                                                                                        }
                                                                                                                                                        else
                                                                                                                                                        {
                                                                                                                                                            if (this.pageModel.title == "分析报告")
                                                                                                                                                            {
                                                                                                                                                                if ("" == this.text36_1.Text)
                                                                                                                                                                {
                                                                                                                                                                    Growl.Info("请输入内容", "");
                                                                                                                                                                    return;
                                                                                                                                                                }
                                                                                                                                                                conditionsJsonArray.Add(this.text36_1.Text);
                                                                                                                                                                conditionsJsonArray.Add(this.text36_2.Text);
                                                                                                                                                                this.writingModel.conditions = this.text36_1.Text + "|" + this.text36_2.Text;
                                                                                                                                                            }
                                                                                                                                                            else
                                                                                                                                                            {
                                                                                                                                                                if (this.pageModel.title == "活动方案")
                                                                                                                                                                {
                                                                                                                                                                    if ("" == this.text37_1.Text)
                                                                                                                                                                    {
                                                                                                                                                                        Growl.Info("请输入背景", "");
                                                                                                                                                                        return;
                                                                                                                                                                    }
                                                                                                                                                                    if ("" == this.text37_2.Text)
                                                                                                                                                                    {
                                                                                                                                                                        Growl.Info("请输入内容", "");
                                                                                                                                                                        return;
                                                                                                                                                                    }
                                                                                                                                                                    conditionsJsonArray.Add(this.text37_1.Text);
                                                                                                                                                                    conditionsJsonArray.Add(this.text37_2.Text);
                                                                                                                                                                    conditionsJsonArray.Add(this.text37_3.Text);
                                                                                                                                                                    this.writingModel.conditions = this.text37_1.Text + "|" + this.text37_2.Text + "|" + this.text37_3.Text;
                                                                                                                                                                }
                                                                                                                                                                else
                                                                                                                                                                {
                                                                                                                                                                    if (this.pageModel.title == "检讨书")
                                                                                                                                                                    {
                                                                                                                                                                        if ("" == this.text38_1.Text)
                                                                                                                                                                        {
                                                                                                                                                                            Growl.Info("请输入交付对象", "");
                                                                                                                                                                            return;
                                                                                                                                                                        }
                                                                                                                                                                        if ("" == this.text38_2.Text)
                                                                                                                                                                        {
                                                                                                                                                                            Growl.Info("请输入检讨内容", "");
                                                                                                                                                                            return;
                                                                                                                                                                        }
                                                                                                                                                                        conditionsJsonArray.Add(this.text38_1.Text);
                                                                                                                                                                        conditionsJsonArray.Add(this.text38_2.Text);
                                                                                                                                                                        // Both boxes are required; the two values are stored
                                                                                                                                                                        // as "first|second".
                                                                                                                                                                        this.writingModel.conditions = this.text38_1.Text + "|" + this.text38_2.Text;
                                                                                                                                                                    }
                                                                                                                                                                    else
                                                                                                                                                                    {
                                                                                                                                                                        if (this.pageModel.title == "述职报告")
                                                                                                                                                                        {
                                                                                                                                                                            if ("" == this.text39_1.Text)
                                                                                                                                                                            {
                                                                                                                                                                                Growl.Info("请输入交单位部门", "");
                                                                                                                                                                                return;
                                                                                                                                                                            }
                                                                                                                                                                            if ("" == this.text39_2.Text)
                                                                                                                                                                            {
                                                                                                                                                                                Growl.Info("请输入描述", "");
                                                                                                                                                                                return;
                                                                                                                                                                            }
                                                                                                                                                                            conditionsJsonArray.Add(this.text39_1.Text);
                                                                                                                                                                            conditionsJsonArray.Add(this.text39_2.Text);
                                                                                                                                                                            // Last title compared. If pageModel.title matches
                                                                                                                                                                            // none of them, no validation runs, conditions keeps
                                                                                                                                                                            // its previous value, and the request below is still
                                                                                                                                                                            // sent with an empty conditions array.
                                                                                                                                                                            this.writingModel.conditions = this.text39_1.Text + "|" + this.text39_2.Text;
                                                                                                                                                                        }
                                                                                                                                                                    }
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // JObject.Add throws on a duplicate property name; the body is built fresh on each
            // call, so each name is added once.
            json.Add("conditions", conditionsJsonArray);
            json.Add("promptId", this.pageModel.promptId);
            // The overlay is shown before the await, so it is visible while the request is being
            // sent and until MyClass_MyEvent handles the first chunk.
            this._mainWindow._loading.Visibility = Visibility.Visible;
            this._mainWindow._loading.TextBox.Text = "正在创作";
            // The buttons are disabled here and enabled again only in Timer_Tick after the end
            // marker, so copy, save, export and create stay unavailable for the whole generation.
            ButtonEnabled(false);
            // outputText and result are cleared together, so the reveal of the new generation
            // starts from an empty box. currentIndex is not reset here; it is left at 0 by the end
            // of the previous reveal.
            this.outputText.Text = "";
            this.result = "";
            // Cleared so that the first chunk of this generation passes the !isResult check in
            // MyClass_MyEvent and starts a new timer.
            this.isResult = false;
            // The generated text reaches this page only through MyClass_MyEvent, and no return
            // value is used here. StartMake is async void, so ClickInput returns as soon as this
            // call yields.
            await RequestApi.MagicChatStream(json);
        }
        /// <summary>
        /// Called once for every streamed chunk. It touches the loading overlay, and StartAnimation
        /// creates a DispatcherTimer on the calling thread's dispatcher, so the event has to be
        /// raised on the UI thread for the overlay update and the ticks to work.
        /// </summary>
        private void MyClass_MyEvent(string message)
        {
            // Hidden again on every chunk. The overlay shown by StartMake therefore stays up until
            // the first chunk of a generation arrives.
            this._mainWindow._loading.Visibility = Visibility.Hidden;
            // A chunk containing a fixed phrase opens the VIP flow for a non-member. The chunk is
            // still appended and revealed below like any other text.
            if (message.Contains("次数已用完") && UserInfo.GetSettingString("vipstatus") != "1")
            {
                this._mainWindow.ClickVip(null, null);
            }

            // The running timer picks up appended text on its next tick. result is emptied only in
            // StartMake, just before a new request.
            this.result += message;
            // Only the first chunk of a generation starts the timer. StartMake sets isResult to
            // false before sending, and Timer_Tick sets it to false again once the end marker has
            // been shown.
            if (!this.isResult)
            {
                // Starting the reveal here rather than in StartMake means the timer exists only
                // once there is text to show.
                this.StartAnimation();
                this.isResult = true;
            }
        }
        /// <summary>
        /// Each call creates a new timer and attaches Timer_Tick to it; the timer field then refers
        /// to this newest one, which Timer_Tick stops at the end marker.
        /// </summary>
        private void StartAnimation()
        {
            timer = new DispatcherTimer();
            // At one character per tick, 15 ms is a lower bound: a 600-character answer needs at
            // least 600 ticks, about 9 seconds, and ticks can arrive later when the dispatcher is
            // busy.
            timer.Interval = TimeSpan.FromMilliseconds(15);
            // Subscribed on a fresh timer, so each timer instance has Timer_Tick attached once.
            timer.Tick += Timer_Tick;
            timer.Start();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Each tick reveals exactly one more character. When the reveal catches up with the
            // text received so far, ticks do nothing until a new chunk lengthens result or the
            // last character is the end marker.
            if (currentIndex < result.Length)
            {
                // Substring(0, currentIndex + 1) shows the first currentIndex + 1 characters.
                // Example: with result = "Hi|" and currentIndex = 1 this shows "Hi"; the next tick
                // shows "Hi|" with the marker still visible, and the tick after that strips it.
                outputText.Text = result.Substring(0, currentIndex + 1);
                // Scrolls on every tick so that the newest character stays in view while the text
                // grows.
                outputText.ScrollToEnd();
                currentIndex++;
            }
            else
            {
                // The end marker is a trailing '|' in the accumulated text, checked only after
                // every received character has been shown. If result ends with anything else, the
                // timer keeps ticking and waits for more chunks.
                if (result[result.Length - 1] == '|')
                {
                    // Replace removes every '|', not only the trailing one, so a '|' inside the
                    // generated text also disappears from the final output. Example: "a|b|"
                    // becomes "ab".
                    outputText.Text = result.Replace("|", "");
                    // The timer stops before the state below is reset. currentIndex goes back to 0
                    // and isResult to false so the next generation starts a fresh reveal. The
                    // buttons disabled in StartMake come back only here.
                    timer.Stop();
                    isResult = false;
                    currentIndex = 0;
                    // Re-enables the buttons that StartMake disabled, and only after the final
                    // text has been set, so copy, save and export act on text without the marker.
                    ButtonEnabled(true);
                }
            }
        }
        private void OutputTextChanged(object sender, TextChangedEventArgs e)
        {

        }
        /// <summary>
        /// Copies the text currently shown in outputText. When it is empty, nothing is copied and
        /// no toast appears.
        /// </summary>
        private void ClickOutput(object sender, RoutedEventArgs e)
        {
            if (this.outputText.Text.Length > 0)
            {
                // SetDataObject with only a data argument places the text on the clipboard without
                // the copy flag, so the data may not remain on the clipboard after the application
                // exits.
                Clipboard.SetDataObject(this.outputText.Text);
                Growl.Info("内容已经复制", "");
            }
        }
        /// <summary>
        /// Saves the visible output as a work. The same writingModel object is filled in on each
        /// click and passed to insertModel, together with the conditions that StartMake last wrote
        /// onto it, so a reopened record can refill the input boxes. An empty output saves nothing.
        /// </summary>
        private void ClickSave(object sender, RoutedEventArgs e)
        {
            if (this.outputText.Text.Length > 0)
            {
                // Trimmed before saving, so the stored text can differ from the box by leading or
                // trailing whitespace; ChooseMenuList shows this trimmed version when the work is
                // reopened.
                string allContent = this.outputText.Text.Trim();
                this.writingModel.text = allContent;
                // The template title is stored in question, so the saved record names the template
                // it came from.
                this.writingModel.question = pageModel.title;
                this.writingModel.type = 2;
                // Local time in "yyyy-MM-dd HH:mm:ss", 24-hour with seconds. Because every field
                // has a fixed width, these strings sort chronologically when compared as text.
                this.writingModel.createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                SqliteHelperUtil.Instance.insertModel(this.writingModel);
                Growl.Info("已保存", "");
            }
        }
        /// <summary>
        /// Exports the trimmed output to a text file whose suggested name is its first five
        /// characters plus ".txt". Nothing happens when the output is empty or the dialog is
        /// cancelled.
        /// </summary>
        private void ClickExport(object sender, RoutedEventArgs e)
        {
            if (this.outputText.Text.Length > 0)
            {
                string str2 = this.outputText.Text.Trim();
                string value = "";
                // Example: text starting "Meeting summary" suggests "Meeti.txt"; text of five
                // characters or fewer is used whole.
                if (str2.Length > 5)
                {
                    value = str2.Substring(0, 5);
                }
                else
                {
                    value = str2;
                }
                string str = value + ".txt";
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = str;
                saveFileDialog.DefaultExt = ".txt";
                // The filter lists all files, and DefaultExt adds .txt when the user types a name
                // without an extension, since AddExtension defaults to true.
                saveFileDialog.Filter = "所有文件|*.*";
                bool? dialogResult = saveFileDialog.ShowDialog();
                // ShowDialog returns false when the dialog is cancelled, so the file is written
                // only after the user confirms a name.
                if (dialogResult.Value)
                {
                    // WriteAllText creates or overwrites the chosen file and encodes the text as
                    // UTF-8 without a byte order mark.
                    File.WriteAllText(saveFileDialog.FileName, str2);
                    Growl.Info("导出成功", "");
                }
            }
        }
        /// <summary>
        /// Marks every Gongshi model whose type equals value as checked and clears all others; if
        /// none matches, every option ends up unchecked. It changes only the models and leaves gs
        /// as it is.
        /// </summary>
        private void initGongshi(string value)
        {
            for (int i = 0; i < viewModel.Gongshi.Count; i++)
            {
                RadioButtonModel radioButtonModel = viewModel.Gongshi[i];
                if (radioButtonModel.type.Equals(value))
                    radioButtonModel.isChecked = true;
                else
                    radioButtonModel.isChecked = false;
            }
        }
        /// <summary>
        /// Enables or disables the copy, save, export and create buttons together. StartMake passes
        /// false before sending and Timer_Tick passes true after the end marker, so these two calls
        /// bracket each reveal.
        /// </summary>
        private void ButtonEnabled(bool isEnabled)
        {
            this.CopyButton.IsEnabled = isEnabled;
            this.SaveButton.IsEnabled = isEnabled;
            this.ExportButton.IsEnabled = isEnabled;
            this.CreateButton.IsEnabled = isEnabled;
        }
        /// <summary>
        /// Keeps a count box to digits only and caps it at 3000. Non-numeric text such as "12a" is
        /// replaced by an empty string, and a number above 3000 such as "4500" is replaced by
        /// "3000". Setting Text raises TextChanged again; the second pass sees "3000", which passes
        /// both checks, or an empty string, which is set to itself.
        /// </summary>
        private void count_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as System.Windows.Controls.TextBox;
            if (textBox != null)
            {
                if (!IsNumericInput(textBox.Text))
                {
                    // An empty box also lands here, because the pattern needs at least one digit;
                    // the assignment then leaves the text unchanged.
                    textBox.Text = "";
                }
                else
                {
                    if (IsExceedsMaxValue(textBox.Text))
                    {
                        // The cap replaces the whole text, so any larger value typed or pasted
                        // becomes exactly "3000".
                        textBox.Text = "3000";
                    }
                }
            }
        }
        /// <summary>
        /// True only for one or more ASCII digits, so an empty string, a sign or a space fails.
        /// Leading zeros pass, for example "007".
        /// </summary>
        private bool IsNumericInput(string text)
        {
            return Regex.IsMatch(text, "^[0-9]+$");
        }
        /// <summary>
        /// Parses the text as an int and reports whether it is above 3000. Example: "3001" returns
        /// true and is capped, while "3000" returns false and stays. Text that does not parse
        /// returns false.
        /// </summary>
        private bool IsExceedsMaxValue(string text)
        {
            if (int.TryParse(text, out int value))
            {
                return value > 3000;
            }
            return false;
        }
    }
}
