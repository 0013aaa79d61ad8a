/*
 * Runs a page of AI writing templates and shows the generated text as if it were being typed.
 * ChooseOneOfMenuList picks an input panel by template title. It refills that panel from
 * writingModel.conditions, a '|' joined string of earlier inputs. ClickInput checks login and
 * membership, then StartMake validates the panel, builds a JSON body with a promptId, stores the
 * joined inputs and calls RequestApi.MagicChatStream. Streamed chunks reach MyClass_MyEvent and
 * collect in result, and a 15 ms DispatcherTimer copies them into outputText one character per
 * tick. The shared isResult flag marks a running output and blocks switching templates or going
 * back.
 */
using System;
using System.Linq;
using System.Runtime.Intrinsics.Arm;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using talbeno.Api;
using talbeno.Common;
using talbeno.Models;
using talbeno.UserComponent;
using talbeno.Utils;
using talbeno.ViewModels;
using HandyControl.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static NPOI.HSSF.Util.HSSFColor;

namespace talbeno.Views.Ai
{
    /// <summary>
    /// CustomizeAiPage.xaml 的交互逻辑
    /// </summary>
    public partial class CustomizeAiPage : UserControl
    {
        /// <summary>
        /// Finds the first open window that is a MainWindow when the page is constructed.
        /// FirstOrDefault gives null if none is open. The page uses it to open the login and
        /// membership views, to show and hide the shared loading overlay, and to return to the menu
        /// in Back.
        /// </summary>
        MainWindow _mainWindow = Application.Current.Windows.Cast<System.Windows.Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

        /// <summary>
        /// StartMake sets this to false just before the request. The first chunk in MyClass_MyEvent
        /// sets it to true, and Timer_Tick sets it back to false when it meets the closing '|'.
        /// While it is true, ChooseOneOfMenuList and Back refuse with a warning, and later chunks
        /// do not start a second timer.
        /// </summary>
        private Boolean isResult;
        /// <summary>
        /// 选中标题
        /// </summary>
        private string title = "";
        /// <summary>
        /// Public so a caller can hand in a saved piece before calling ChooseOneOfMenuList; if it
        /// is still null there, a new model carrying the template's promptId is made. StartMake
        /// overwrites its conditions. ClickSave fills text, question, type and createTime, then
        /// inserts this same instance.
        /// </summary>
        public WritingModel writingModel;

        /// <summary>
        /// 智能写作风格
        /// </summary>
        private string zdyStyle = "有说服力";
        /// <summary>
        /// 智能写作语言
        /// </summary>
        private string zdyLanguage = "中文";
        /// <summary>
        /// 周报模版
        /// </summary>
        private string jihua = "日报";
        /// <summary>
        /// 小红书
        /// </summary>
        private string zhongcao = "通用";
        /// <summary>
        /// 新媒体
        /// </summary>
        private string xmtContent = "";
        /// <summary>
        /// 菜系
        /// </summary>
        private string cuisines = "鲁菜";
        /// <summary>
        /// 诗体
        /// </summary>
        private string poesy = "讽刺诗";
        /// <summary>
        /// Holds the radio option lists: tones, languages, report kinds, cuisines, content types,
        /// poem kinds and seeding types. They are bound through DataContext. The init methods flip
        /// each option's isChecked flag to restore a saved choice on screen.
        /// </summary>
        private CustomizeAiPageViewModel viewModel;

        /// <summary>
        /// 结果
        /// </summary>
        private string result = "";
        /// <summary>
        /// The page subscribes to Request.MyEvent1038 while it is shown to receive every streamed
        /// chunk.
        /// </summary>
        public CustomizeAiPage()
        {
            InitializeComponent();
            viewModel = new CustomizeAiPageViewModel();
            this.DataContext = viewModel;
            // The handler is attached on each Loaded and detached on each Unloaded, so it is wired
            // only while the page is in the visual tree. Chunks raised while the page is unloaded
            // are not added to result.
            Loaded += (s, e) => Request.MyEvent1038 += MyClass_MyEvent; // 关联
            Unloaded += (s, e) => Request.MyEvent1038 -= MyClass_MyEvent;
            // Added after the event hookup. Both Loaded handlers run on every load, in the order
            // they were added.
            Loaded += CustomizeAiPage_Loaded;
        }

        private void CustomizeAiPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Turns copy, save, export and generate back on each time the page is shown, whatever
            // state an earlier run left them in.
            ButtonEnabled(true);
        }

        /// <summary>
        /// 风格选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Style_click(object sender, RoutedEventArgs e)
        {
            // The sender must be a RadioButton whose Content is a string, or the cast throws. The
            // tone chosen here is read by every template that puts zdyStyle into its request or
            // its stored string.
            var checkedRadioButton = (RadioButton)sender;
            zdyStyle = (String)checkedRadioButton.Content;
        }

        /// <summary>
        /// 种草文案类型选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RedBooks_click(object sender, RoutedEventArgs e)
        {
            // The seeding-copy type chosen here is the first condition 种草文案 sends. It is also
            // saved at index 0 of that template's stored string.
            var checkedRadioButton = (RadioButton)sender;
            zhongcao = (String)checkedRadioButton.Content;
        }

        /// <summary>
        /// 周报选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Zhoubao_click(object sender, RoutedEventArgs e)
        {
            // StartMake sends the report kind as the first condition of 日报/周报/月报, and restoring
            // reads it back from index 0.
            var checkedRadioButton = (RadioButton)sender;
            jihua = (String)checkedRadioButton.Content;
        }

        /// <summary>
        /// 语言选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lau_click(object sender, RoutedEventArgs e)
        {
            // The language is read by 全文写作(步骤式）, 发言稿 and 新媒体全文写作. ChooseOneOfMenuList resets it to
            // 中文 on each entry before any restore.
            var checkedRadioButton = (RadioButton)sender;
            zdyLanguage = (String)checkedRadioButton.Content;
        }

        /// <summary>
        /// 菜系选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cuisines_click(object sender, RoutedEventArgs e)
        {
            // 大厨私房菜 sends the cuisine first and saves it at index 0 of its conditions.
            var checkedRadioButton = (RadioButton)sender;
            cuisines = (String)checkedRadioButton.Content;
        }

        /// <summary>
        /// 营销文案类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Xmt_content_click(object sender, RoutedEventArgs e)
        {
            var checkedRadioButton = (RadioButton)sender;
            // Stays "" until a choice is clicked or restored; it is sent as the "content" key
            // of conditionsMap.
            xmtContent = (String)checkedRadioButton.Content;
        }

        /// <summary>
        /// 诗文类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Poesy_click(object sender, RoutedEventArgs e)
        {
            // 现代诗 sends the poem kind first, and initPoesy restores it from index 0.
            var checkedRadioButton = (RadioButton)sender;
            poesy = (String)checkedRadioButton.Content;
        }

        /// <summary>
        /// 从右侧菜单进入
        /// </summary>
        public void ChooseOneOfMenuList(CreationContentModel templateModel)
        {
            // StartMake selects its branch by this same string, and ClickSave stores it as
            // question.
            title = templateModel.title;
            // Stays null unless a non-empty stored string is split below. The cases index into it
            // only after checking that conditions is non-empty.
            String[] storedConditions=null;
            // A null writingModel means a fresh template. The new model carries only the promptId,
            // and no earlier output is put back into outputText.
            if (writingModel == null)
            {
                writingModel = new WritingModel();
                writingModel.promptId = templateModel.promptId;
            }
            else
            {
                //初始化智能写作的参数
                outputText.Text = writingModel.text;
                // Splits only when something is stored. Otherwise storedConditions stays null, and
                // each case below tests writingModel.conditions before reading it.
                if (writingModel.conditions.Length>0)
                {
                    // Example: "有说服力|春天的早晨" splits into ["有说服力", "春天的早晨"]. The 智能写作 case then
                    // checks the 有说服力 tone radio and puts 春天的早晨 back into Zidingyi. Split keeps
                    // empty pieces, so "蛇|" still gives two entries, ["蛇", ""].
                    storedConditions = writingModel.conditions.Split("|");
                }
            }

            //初始化数据
            zdyStyle = "有说服力";
            // Tone and language return to their defaults on every entry, so a template without a
            // stored tone starts from 有说服力 and 中文. jihua, zhongcao, cuisines, poesy and xmtContent
            // are not reset here and keep the last value set on this page.
            zdyLanguage = "中文";

            // While a result is still being typed out, the method stops here with a warning; no
            // panel is made visible and no input is restored.
            if (isResult)
            {
                Growl.Warning("创作进行中，请稍后再试", "");
                return;
            }

            // Titles must match the ones tested in StartMake character for character, including
            // the full-width bracket and quotes. A title missing here falls to default.
            switch (templateModel.title)
            {

                // Each case makes its own panel visible. When a non-empty conditions string
                // exists, the case refills the panel's controls by fixed index, so it expects as
                // many pieces as StartMake joined for that title.
                case "智能写作":
                    zidingyi.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length>0)
                    {
                        // Index 0 is the tone and index 1 the text, matching what StartMake
                        // stores.
                        initToneTypes(storedConditions[0]);
                        Zidingyi.Text = storedConditions[1]; 
                    }
                    break;
                case "AI绘画描述词":
                    // This template has no radio group. Its single description field is stored
                    // alone, so the whole stored string is index 0.
                    huihua.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Huihua.Text = storedConditions[0];
                    }
                    break;
                // The title has a half-width opening bracket and a full-width closing one.
                // StartMake compares against exactly the same characters.
                case "全文写作(步骤式）":
                    quanwen.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // The stored order is tone|language|title|outline|keywords|content.
                        // Indices 2 to 5 therefore go to Quanwen1 to Quanwen4, even though the
                        // request sent keywords before title.
                        initToneTypes(storedConditions[0]);
                        initLanguageTypes(storedConditions[1]);
                        Quanwen1.Text = storedConditions[2];
                        Quanwen2.Text = storedConditions[3];
                        Quanwen3.Text = storedConditions[4];
                        Quanwen4.Text = storedConditions[5];
                    }
                    break;
                case "日报/周报/月报":
                    zhoubao.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // The report kind radio is restored from index 0, and ZhouBao gets the
                        // work content from index 1.
                        initJiHuaTypes(storedConditions[0]);
                        ZhouBao.Text = storedConditions[1];
                    }
                    break;
                case "种草文案":
                    redbooks.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // Stored as type|product name|features. RedBooks1 takes index 1 and
                        // RedBooks2 index 2, while the request sent features before the name.
                        initRedBooksTypes(storedConditions[0]);
                        RedBooks1.Text = storedConditions[1];
                        RedBooks2.Text = storedConditions[2];
                    }
                    break;
                case "文章开头段":
                    wenzhang.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Wenzhang1.Text = storedConditions[0];
                    }
                    break;
                case "带货视频口播稿":
                    // Both fields are text boxes: the product or company name first, then the
                    // introduction, in the same order they were sent and stored.
                    daihuo.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Daihuo3.Text = storedConditions[0];
                        Daihuo4.Text = storedConditions[1];
                    }
                    break;
                case "营销文案-戳痛点":
                    yingxiao.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // Index 0 is the tone that StartMake wrote ahead of the target group and
                        // the product.
                        initToneTypes(storedConditions[0]);
                        YinXiaoWen1.Text = storedConditions[1];
                        YinXiaoWen2.Text = storedConditions[2];
                    }
                    break;
                case "餐馆探店文案":
                    // The restaurant name, location and signature dish are stored and sent in the
                    // same order, so indices 0 to 2 map straight to Canguan1 to Canguan3.
                    canguan.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Canguan1.Text = storedConditions[0];
                        Canguan2.Text = storedConditions[1];
                        Canguan3.Text = storedConditions[2];
                    }
                    break;
                case "景点打卡文案":
                    jingdian.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Jingdian1.Text = storedConditions[0];
                    }
                    break;
                case "概括总结":
                    gaikuo.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Gaikuo1.Text = storedConditions[1];
                    }
                    break;
                case "发言稿":
                    // Stored as language|occasion|content, so Fayan1 is index 1, although the
                    // request sends the content before the occasion.
                    fayan.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initLanguageTypes(storedConditions[0]);
                        Fayan1.Text = storedConditions[1];
                        Fayan2.Text = storedConditions[2];
                    }
                    break;
                case "日程计划":
                    // The topic and the schedule time come back in the order they were joined.
                    richeng.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Richeng1.Text = storedConditions[0];
                        Richeng2.Text = storedConditions[1];
                    }
                    break;
                case "社交app个性签名":
                    shejiao.Visibility = Visibility.Visible;
                    // Stored as platform|signature. The request sends the signature first, but
                    // restoring follows the stored order.
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Shejiao1.Text = storedConditions[0];
                        Shejiao2.Text = storedConditions[1];
                    }
                    break;
                case "大厨私房菜":
                    caixi.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // Stored as cuisine|audience|content, while the request order is cuisine,
                        // content, audience.
                        initCuisines(storedConditions[0]);
                        Caixi1.Text = storedConditions[1];
                        Caixi2.Text = storedConditions[2];
                    } 
                    break;
                case "梦境分析":
                    mengjing.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // StartMake does not require Mengjing2, so index 1 may be an empty piece.
                        // It is still present because the join always writes the separator.
                        Mengjing1.Text = storedConditions[0];
                        Mengjing2.Text = storedConditions[1];
                    }
                    break;
                case "文章续写":
                    xuxie.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // Xuxie1 is the article body that StartMake sends as content, and Xuxie2
                        // is the one condition. Both were joined in that order.
                        Xuxie1.Text = storedConditions[0];
                        Xuxie2.Text = storedConditions[1];
                    }
                    break;
                case "标题生成":
                    wenzhang3.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // 标题生成 sends its text under content rather than in conditions, but the
                        // stored string still holds it at index 0.
                        Wenzhang3.Text = storedConditions[0];
                    }
                    break;
                case "新媒体全文写作":
                    xinmeiti.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // Stored as content type|tone|language|keywords|count, the same order as
                        // the five conditionsMap keys in StartMake. The content type is restored
                        // first so that xmtContent matches the saved choice.
                        initWriterContentTypes(storedConditions[0]);
                        initToneTypes(storedConditions[1]);
                        initLanguageTypes(storedConditions[2]);
                        Xinmeiti.Text = storedConditions[3];
                        // The count was not required when stored, so it may come back as an empty
                        // string.
                        count.Text = storedConditions[4];
                    }
                    break;
                case "短视频带货文案":
                    duanshipin.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // One field, stored whole at index 0.
                        Duanshipin.Text = storedConditions[0];
                    }
                    break;
                case "新媒体文章标题":
                    xinmeitibt.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Xinmeiti1.Text = storedConditions[0];
                    }
                    break;
                case "文章SEO优化":
                    seo.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // Tone, then title, name, keywords and description. The SEO fields were
                        // sent and stored in this same order.
                        initToneTypes(storedConditions[0]);
                        Seo1.Text = storedConditions[1];
                        Seo2.Text = storedConditions[2];
                        Seo3.Text = storedConditions[3];
                        Seo4.Text = storedConditions[4];
                    }
                    break;
                case "文章章节内容":
                    zhangjie.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // Stored as keywords|theme sentence. The request sends the theme sentence
                        // first.
                        Zhangjie1.Text = storedConditions[0];
                        Zhangjie2.Text = storedConditions[1];
                    }
                    break;
                case "短视频带货标题":
                    daihuobiaoti.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Daihuo1.Text = storedConditions[0];
                        Daihuo2.Text = storedConditions[1];
                    }
                    break;
                case "视频灵感":
                    shipin.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // Tone, then topic and keywords in on-screen order.
                        initToneTypes(storedConditions[0]);
                        Shipin1.Text = storedConditions[1];
                        Shipin2.Text = storedConditions[2];
                    }
                    break;
                case "视频吸睛开头":
                    xijing.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Xijing.Text = storedConditions[1];
                    }
                    break;
                case "视频标题":
                    shipinbt.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        // Stored as tone|topic|keywords. The request sends the keywords before the
                        // topic.
                        Shipinb1.Text = storedConditions[1];
                        Shipinb2.Text = storedConditions[2];
                    }
                    break;
                case "短视频脚本大纲":
                    shipinjb.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Shipinj1.Text = storedConditions[0];
                        Shipinj2.Text = storedConditions[1];
                    }
                    break;
                case "视频介绍":
                    shipinjs.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        // Stored as tone|title|keywords, though the request sends the keywords
                        // before the video title.
                        Shipind1.Text = storedConditions[1];
                        Shipind2.Text = storedConditions[2];
                    }
                    break;
                case "短视频分镜灵感":
                    shipinfj.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Shipinf1.Text = storedConditions[0];
                    }
                    break;
                case "文章主题及大纲":
                    zhuti.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Wenzhang.Text = storedConditions[1];
                    }
                    break;
                case "论文大纲":
                    lunwendg.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // The paper title and keywords return in the order they were sent and
                        // stored.
                        Lunwen1.Text = storedConditions[0];
                        Lunwen2.Text = storedConditions[1];
                    }
                    break;
                case "论文摘要":
                    lunwenzy.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Lunwen3.Text = storedConditions[0];
                        Lunwen4.Text = storedConditions[1];
                    }
                    break;
                case "论文标题":
                    lunwenbt.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Lunwen5.Text = storedConditions[0];
                    }
                    break;
                case "雅思大作文":
                    yasi.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Yasi.Text = storedConditions[0];
                    }
                    break;
                case "学生会活动策划":
                    huodong.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // Stored in field order 1 to 4. The request sent theme, keywords, place,
                        // time.
                        Xuesheng1.Text = storedConditions[0];
                        Xuesheng2.Text = storedConditions[1];
                        Xuesheng3.Text = storedConditions[2];
                        Xuesheng4.Text = storedConditions[3];
                    }
                    break;
                case "产品特性描述":
                    chanping_td.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Chanping1.Text = storedConditions[1];
                        Chanping2.Text = storedConditions[2];
                    }
                    break;
                case "产品简介":
                    cpdesc.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Cpdesc1.Text = storedConditions[1];
                        Cpdesc2.Text = storedConditions[2];
                    }
                    break;
                case "产品卖点罗列":
                    chanpin_mdll.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // StartMake does not require Chanpin3, so index 3 may be empty. It still
                        // exists because the join always appends its separator.
                        initToneTypes(storedConditions[0]);
                        Chanpin1.Text = storedConditions[1];
                        Chanpin2.Text = storedConditions[2];
                        Chanpin3.Text = storedConditions[3];
                    }
                    break;
                case "商品优质好评":
                    chanpin_yzhp.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Chanpin4.Text = storedConditions[1];
                        Chanpin5.Text = storedConditions[2];
                    }
                    break;
                case "营销文案-引导下单":
                    yx_ydxd.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Yinxiao1.Text = storedConditions[0];
                        Yinxiao2.Text = storedConditions[1];
                    }
                    break;
                // The title starts and ends with full-width quotation marks. StartMake must
                // compare against the same characters for the panel and the request to line up.
                case "“离婚式”广告":
                    gg_lh.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Linhun1.Text = storedConditions[0];
                        Linhun2.Text = storedConditions[1];
                    }
                    break;
                case "Slogan广告语":
                    gg_slogan.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Slogan.Text = storedConditions[0];
                    }
                    break;
                case "广告描述":
                    gg_mscc.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        // Stored as tone|name|introduction. The request sends the introduction
                        // before the name; 广告标语 and both facebook cases below follow the same
                        // pattern.
                        Guang1.Text = storedConditions[1];
                        Guang2.Text = storedConditions[2];
                    }
                    break;
                case "广告标语":
                    gg_bgbs.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Guang3.Text = storedConditions[1];
                        Guang4.Text = storedConditions[2];
                    }
                    break;
                case "facebook广告标题":
                    // The lowercase spelling of facebook is part of the exact title StartMake
                    // compares against.
                    gg_fbbt.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Guang5.Text = storedConditions[1];
                        Guang6.Text = storedConditions[2];
                    }
                    break;
                case "facebook广告描述":
                    gg_fbms.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Guang7.Text = storedConditions[1];
                        Guang8.Text = storedConditions[2];
                    }
                    break;
                case "网站首页SEO优化":
                    wz_seo.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        // Stored as tone|name|introduction|keywords. The request sent the
                        // introduction before the name.
                        wangzhan1.Text = storedConditions[1];
                        wangzhan2.Text = storedConditions[2];
                        wangzhan3.Text = storedConditions[3];
                    }
                    break;
                case "网页大标题":
                    wz_bt.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Wangye1.Text = storedConditions[1];
                        Wangye2.Text = storedConditions[2];
                        Wangye3.Text = storedConditions[3];
                    }
                    break;
                case "公司背景":
                    wz_ghbj.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        // Stored as tone|company name|introduction. The request sends the
                        // introduction first.
                        Gongsi1.Text = storedConditions[1];
                        Gongsi2.Text = storedConditions[2];
                    }
                    break;
                case "产品核心价值":
                    wz_hxjz.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Gongsi3.Text = storedConditions[1];
                    }
                    break;
                case "产品核心要点":
                    wz_hxyd.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        // Stored as tone|Gongsi4|Gongsi5. The request sends Gongsi5 before
                        // Gongsi4.
                        Gongsi4.Text = storedConditions[1];
                        Gongsi5.Text = storedConditions[2];
                    }
                    break;
                case "公司或产品起名":
                    wz_qm.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        // Tone, then the business or product introduction and the keywords, in the
                        // same order sent and stored.
                        tbnaming1.Text = storedConditions[1];
                        tbnaming2.Text = storedConditions[2];
                    }
                    break;
                case "人物塑造":
                    qiangren.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        Renwu1.Text = storedConditions[1];
                        Renwu2.Text = storedConditions[2];
                    }
                    break;
                case "赛博朋克鬼故事":
                    gushi.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Saibo.Text = storedConditions[0];
                    }
                    break;
                case "疯狂星期四":
                    fengkuang.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Fengkuang.Text = storedConditions[0];
                    }
                    break;
                case "对联":
                    duilian.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Duilian.Text = storedConditions[0];
                    }
                    break;
                case "散文":
                    sanwen.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Sanwen1.Text = storedConditions[0];
                        Sanwen2.Text = storedConditions[1];
                    }
                    break;
                case "现代诗":
                    xiandaishi.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        // initPoesy restores the poem kind and sets poesy. Shi1 and Shi2 follow at
                        // indices 1 and 2.
                        initPoesy(storedConditions[0]);
                        Shi1.Text = storedConditions[1];
                        Shi2.Text = storedConditions[2];
                    }
                    break;
                case "废话文学生成器":
                    feihua.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        Feihua.Text = storedConditions[0];
                    }
                    break;
                case "创意故事":
                    story.Visibility = Visibility.Visible;
                    if (writingModel.conditions != null && writingModel.conditions.Length > 0)
                    {
                        initToneTypes(storedConditions[0]);
                        // Tone at index 0, story introduction at index 1.
                        tbStory.Text = storedConditions[1];
                    }
                    break;
                default:
                    // Titles with no panel on this page open a Creation dialog built from the
                    // template's url. ShowDialog blocks until that dialog closes, and title
                    // already holds this template's title.
                    Creation creation = new Creation(templateModel.url);
                    creation.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// 数字输入校验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void count_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only a WPF TextBox sender is handled; any other sender is ignored.
            if (sender is System.Windows.Controls.TextBox textBox)
            {
                // Text that is not entirely ASCII digits is wiped, not trimmed: "12a" becomes "".
                // An empty box also fails the pattern and is set to empty again.
                if (!IsNumericInput(textBox.Text))
                {
                    textBox.Text = string.Empty;
                    return;
                }

                // Example: "4500" is clamped to "3000", while "3000" stays. A digit run beyond the
                // int range fails TryParse, so it is not clamped.
                if (IsExceedsMaxValue(textBox.Text))
                {
                    // Setting Text inside TextChanged raises the event again. "3000" then passes
                    // both checks, so the value settles.
                    textBox.Text = "3000";
                }
            }
        }

        #region 输入与输出

        /// <summary>
        /// 生成内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickInput(object sender, RoutedEventArgs e)
        {
            // An empty or whitespace-only user id opens login instead, and nothing is generated.
            if (UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                _mainWindow.ClickLogin(null, null);
                return;
            }
            // Non-members may still generate as long as APP.Coins, compared as a string, is
            // anything other than "0".
            if (UserInfo.GetSettingString("vipstatus") != "1")
            {
                if (talbeno.Common.APP.Coins != "0")
                {
                    StartMake();
                    return;
                }
                // With no coins left, a warning is shown and the membership view opens; StartMake
                // is not called.
                Growl.Warning("试用机会已用完，请开通会员使用", "");
                _mainWindow.ClickVip(null, null);
                return;
            }
            // Members, whose vipstatus is "1", skip the coin check entirely.
            StartMake();
        }

        /// <summary>
        /// 开始创作
        /// </summary>
        private async void StartMake()
        {
            // obj is the request body. Each branch adds a promptId string and its inputs as the
            // positional conditions array, a content value, or, for one template, conditionsMap.
            JObject obj = new JObject();
            JArray conditions = new JArray();
            JObject conditionsMap = new JObject();
            // A branch runs only when title equals its literal exactly. Each branch checks its
            // required fields first and returns with a Growl message, so nothing is stored or sent
            // when a check fails.
            if (title == "智能写作")
            {
                if ("" == Zidingyi.Text)
                {
                    Growl.Info("请输入文本", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Zidingyi.Text);
                obj.Add("conditions", conditions);
                // The promptId is sent as a string and is fixed per branch.
                obj.Add("promptId", "56");
                // The stored string uses the order ChooseOneOfMenuList reads back: tone at index
                // 0, text at index 1.
                writingModel.conditions = zdyStyle + "|" + Zidingyi.Text;
            }
            else if(title== "AI绘画描述词")
            {
                if ("" == Huihua.Text)
                {
                    Growl.Info("请输入文本", "");
                    return;
                }
                conditions.Add(Huihua.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "57");
                writingModel.conditions = Huihua.Text;
            }
            else if (title == "全文写作(步骤式）")
            {
                if (string.IsNullOrEmpty(Quanwen1.Text))
                {
                    Growl.Info("请输入标题", "");
                    return;
                }
                if (string.IsNullOrEmpty(Quanwen2.Text))
                {
                    Growl.Info("请输入大纲", "");
                    return;
                }
                if (string.IsNullOrEmpty(Quanwen3.Text))
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                if (string.IsNullOrEmpty(Quanwen4.Text))
                {
                    Growl.Info("请输入内容", "");
                    return;
                }
                // The request order is language, tone, keywords, title, outline, content. The
                // stored order puts tone first and keeps the four fields in on-screen order.
                // Changing either order means changing the code that reads it.
                conditions.Add(zdyLanguage);
                conditions.Add(zdyStyle);
                conditions.Add(Quanwen3.Text);
                conditions.Add(Quanwen1.Text);
                conditions.Add(Quanwen2.Text);
                conditions.Add(Quanwen4.Text);

                obj.Add("conditions", conditions);
                obj.Add("promptId", "71");
                writingModel.conditions = zdyStyle+"|"+zdyLanguage+"|"+ Quanwen1.Text+ "|" + Quanwen2.Text+"|"+ Quanwen3.Text+"|"+Quanwen4.Text;
            }
            else if (title == "日报/周报/月报")
            {
                if (string.IsNullOrEmpty(ZhouBao.Text))
                {
                    Growl.Info("请输入工作内容", "");
                    return;
                }
                // The report kind comes from the Zhoubao radio and defaults to 日报 if none was
                // clicked or restored.
                conditions.Add(jihua);
                conditions.Add(ZhouBao.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "38");
                writingModel.conditions = jihua+"|"+ZhouBao.Text;
            }
            else if (title == "种草文案")
            {
                if (string.IsNullOrEmpty(RedBooks1.Text))
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if (string.IsNullOrEmpty(RedBooks2.Text))
                {
                    Growl.Info("请输入产品特点", "");
                    return;
                }
                
                // Sent as type, features, name, but stored as type, name, features for restoring.
                conditions.Add(zhongcao);
                conditions.Add(RedBooks2.Text);
                conditions.Add(RedBooks1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "91");
                writingModel.conditions = zhongcao+"|"+RedBooks1.Text+"|"+RedBooks2.Text;
            }
            else if (title == "文章开头段")
            {
                if (string.IsNullOrEmpty(Wenzhang1.Text))
                {
                    Growl.Info("请输入文章标题", "");
                    return;
                }
                conditions.Add(Wenzhang1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "47");
                writingModel.conditions = Wenzhang1.Text;
            }
            else if (title == "带货视频口播稿")
            {
                if (string.IsNullOrEmpty(Daihuo3.Text))
                {
                    Growl.Info("请输入公司/产品名称", "");
                    return;
                }
                if (string.IsNullOrEmpty(Daihuo4.Text))
                {
                    Growl.Info("请输入产品介绍", "");
                    return;
                }
                conditions.Add(Daihuo3.Text);
                conditions.Add(Daihuo4.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "61");
                writingModel.conditions = Daihuo3.Text+"|"+ Daihuo4.Text;
            }
            else if (title == "营销文案-戳痛点")//目标人群、产品、语气
            {
                if ("" == YinXiaoWen1.Text)
                {
                    Growl.Info("请输入目标人群", "");
                    return;
                }
                if ("" == YinXiaoWen2.Text)
                {
                    Growl.Info("请输入产品", "");
                    return;
                }
                conditions.Add(zdyStyle);//语气
                conditions.Add(YinXiaoWen1.Text);//目标人群
                conditions.Add(YinXiaoWen2.Text);//产品
                obj.Add("conditions", conditions);
                obj.Add("promptId", "76");
                writingModel.conditions = zdyStyle + "|" + YinXiaoWen1.Text + "|" + YinXiaoWen2.Text;
            }
            else if (title == "餐馆探店文案")
            {
                if (string.IsNullOrEmpty(Canguan1.Text))
                {
                    Growl.Info("请输入餐馆名称", "");
                    return;
                }
                if (string.IsNullOrEmpty(Canguan2.Text))
                {
                    Growl.Info("请输入餐馆位置", "");
                    return;
                }
                if (string.IsNullOrEmpty(Canguan3.Text))
                {
                    Growl.Info("请输入招牌菜", "");
                    return;
                }
                conditions.Add(Canguan1.Text);
                conditions.Add(Canguan2.Text);
                conditions.Add(Canguan3.Text);
                
                obj.Add("conditions", conditions);
                obj.Add("promptId", "89");
                writingModel.conditions = Canguan1.Text+"|"+ Canguan2.Text+"|"+Canguan3.Text;
            }
            else if (title == "景点打卡文案")
            {
                if (string.IsNullOrEmpty(Jingdian1.Text))
                {
                    Growl.Info("请输入景点名称", "");
                    return;
                }
                conditions.Add(Jingdian1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "90");
                writingModel.conditions = Jingdian1.Text;
            }
            else if (title == "标题生成")
            {
                if (string.IsNullOrEmpty(Wenzhang3.Text))
                {
                    Growl.Info("请输入内容", "");
                    return;
                }
                // There is no conditions array here; the text goes under content alone.
                obj.Add("content", Wenzhang3.Text);
                obj.Add("promptId", "26");
                writingModel.conditions = Wenzhang3.Text;
            }
            else if (title == "概括总结")
            {
                if (string.IsNullOrEmpty(Gaikuo1.Text))
                {
                    Growl.Info("请输入描述", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Gaikuo1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "101");
                writingModel.conditions = zdyStyle+"|"+Gaikuo1.Text;
            }
            else if (title == "发言稿")
            {
                if (string.IsNullOrEmpty(Fayan1.Text))
                {
                    Growl.Info("请输入发言场合", "");
                    return;
                }
                if (string.IsNullOrEmpty(Fayan2.Text))
                {
                    Growl.Info("请输入内容", "");
                    return;
                }
                // Sent as language, content, occasion. The stored string keeps occasion before
                // content.
                conditions.Add(zdyLanguage);
                conditions.Add(Fayan2.Text);
                conditions.Add(Fayan1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "97");
                writingModel.conditions = zdyLanguage + "|" + Fayan1.Text + "|" + Fayan2.Text;
            }
            else if (title == "日程计划")
            {
                if (string.IsNullOrEmpty(Richeng1.Text))
                {
                    Growl.Info("请输入主题/关键词", "");
                    return;
                }
                if (string.IsNullOrEmpty(Richeng2.Text))
                {
                    Growl.Info("请输入日程时间", "");
                    return;
                }
                conditions.Add(Richeng1.Text);
                conditions.Add(Richeng2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "94");
                writingModel.conditions = Richeng1.Text + "|" + Richeng2.Text;
            }
            else if (title == "社交app个性签名")
            {
                if (string.IsNullOrEmpty(Shejiao1.Text))
                {
                    Growl.Info("请输入社交平台", "");
                    return;
                }
                if (string.IsNullOrEmpty(Shejiao2.Text))
                {
                    Growl.Info("请输入个签", "");
                    return;
                }
                // The signature goes first in the request, and the platform comes second.
                conditions.Add(Shejiao2.Text);
                conditions.Add(Shejiao1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "96");
                writingModel.conditions = Shejiao1.Text + "|" + Shejiao2.Text;
            }
            else if (title == "大厨私房菜")
            {
                if (string.IsNullOrEmpty(Caixi1.Text))
                {
                    Growl.Info("请输入受众人群", "");
                    return;
                }
                if (string.IsNullOrEmpty(Caixi2.Text))
                {
                    Growl.Info("请输入内容", "");
                    return;
                }
                // Sent as cuisine, content, audience, while the stored order is cuisine, audience,
                // content.
                conditions.Add(cuisines);
                conditions.Add(Caixi2.Text);
                conditions.Add(Caixi1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "75");
                writingModel.conditions = cuisines + "|" + Caixi1.Text + "|" + Caixi2.Text;
            }
            else if (title == "梦境分析")
            {
                if (string.IsNullOrEmpty(Mengjing1.Text))
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(Mengjing1.Text);
                // Mengjing2 is not checked and may be sent empty. An empty content key is added
                // beside the conditions.
                conditions.Add(Mengjing2.Text);
                obj.Add("conditions", conditions);
                obj.Add("content", "");
                obj.Add("promptId", "64");
                writingModel.conditions = Mengjing1.Text + "|" + Mengjing2.Text;
            }
            else if (title == "文章续写")
            {
                if (string.IsNullOrEmpty(Xuxie1.Text))
                {
                    Growl.Info("请输入文章内容", "");
                    return;
                }
                // Only Xuxie2 goes into conditions, and the article body in Xuxie1 travels as
                // content. Both are still joined into the stored string.
                conditions.Add(Xuxie2.Text);
                obj.Add("conditions", conditions);
                obj.Add("content", Xuxie1.Text);
                obj.Add("promptId", "29");
                writingModel.conditions = Xuxie1.Text+"|"+ Xuxie2.Text;
            }
            else if (title == "新媒体全文写作")
            {
                if ("" == Xinmeiti.Text)
                {
                    Growl.Info("请输入文本", "");
                    return;
                }
                // Only this template sends a keyed "conditionsMap" instead of the positional
                // array. xmtContent starts as "" and changes only when a 文案类型 radio is clicked or a
                // saved piece is restored, so "content" may be sent empty. count.Text is not checked
                // and may also be "".
                conditionsMap.Add("content", xmtContent);
                conditionsMap.Add("tone", zdyStyle);
                conditionsMap.Add("language", zdyLanguage);
                conditionsMap.Add("keywords", Xinmeiti.Text);
                conditionsMap.Add("num", count.Text);
                obj.Add("conditionsMap", conditionsMap);
                obj.Add("promptId", "11302");
                // The stored order follows the conditionsMap key order, so index 0 restores the
                // content type and index 4 the count.
                writingModel.conditions = xmtContent + "|" + zdyStyle + "|" + zdyLanguage + "|" + Xinmeiti.Text + "|" + count.Text;
            }
            else if (title == "新媒体文章标题")
            {
                if (string.IsNullOrEmpty(Xinmeiti1.Text))
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(Xinmeiti1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "79");
                writingModel.conditions = Xinmeiti1.Text;
            }

            else if (title == "短视频带货文案")
            {
                if ("" == Duanshipin.Text)
                {
                    Growl.Info("请输入文本", "");
                    return;
                }
                conditions.Add(Duanshipin.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "95");
                writingModel.conditions = Duanshipin.Text;
            }
            else if (title == "文章SEO优化")
            {
                if ("" == Seo1.Text)
                {
                    Growl.Info("请输入标题", "");
                    return;
                }
                if ("" == Seo2.Text)
                {
                    Growl.Info("请输入名称", "");
                    return;
                }
                if ("" == Seo3.Text)
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                if ("" == Seo4.Text)
                {
                    Growl.Info("请输入描述", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Seo1.Text);
                conditions.Add(Seo2.Text);
                conditions.Add(Seo3.Text);
                conditions.Add(Seo4.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "46");
                writingModel.conditions = zdyStyle+"|"+Seo1.Text+"|"+Seo2.Text+"|"+Seo3.Text+"|"+Seo4.Text;
            }
            else if (title == "文章章节内容")
            {
                if (string.IsNullOrEmpty(Zhangjie1.Text))
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                if (string.IsNullOrEmpty(Zhangjie2.Text))
                {
                    Growl.Info("请输入主题句", "");
                    return;
                }
                // The theme sentence is sent before the keywords.
                conditions.Add(Zhangjie2.Text);
                conditions.Add(Zhangjie1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "44");
                writingModel.conditions = Zhangjie1.Text + "|" + Zhangjie2.Text;
            }
            else if (title == "短视频带货标题")
            {
                if ("" == Daihuo1.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Daihuo2.Text)
                {
                    Growl.Info("请输入产品介绍", "");
                    return;
                }
                conditions.Add(Daihuo1.Text);
                conditions.Add(Daihuo2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "63");
                writingModel.conditions = Daihuo1.Text+"|"+ Daihuo2.Text;
            }
            else if (title == "视频灵感")
            {
                if ("" == Shipin1.Text)
                {
                    Growl.Info("请输入话题", "");
                    return;
                }
                if ("" == Shipin2.Text)
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Shipin1.Text);
                conditions.Add(Shipin2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "59");
                writingModel.conditions = zdyStyle + "|" + Shipin1.Text + "|" + Shipin2.Text;
            }
            else if (title == "视频吸睛开头")
            {
                if ("" == Xijing.Text)
                {
                    Growl.Info("请输入标题", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Xijing.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "58");
                writingModel.conditions = zdyStyle + "|" + Xijing.Text;
            }
            else if (title == "视频标题")
            {
                if ("" == Shipinb1.Text)
                {
                    Growl.Info("请输入话题", "");
                    return;
                }
                if ("" == Shipinb2.Text)
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(zdyStyle);
                // The keywords in Shipinb2 are sent before the topic in Shipinb1.
                conditions.Add(Shipinb2.Text);
                conditions.Add(Shipinb1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "66");
                writingModel.conditions = zdyStyle + "|" + Shipinb1.Text + "|" +Shipinb2.Text;
            }
            else if (title == "短视频脚本大纲")
            {
                if ("" == Shipinj1.Text)
                {
                    Growl.Info("请输入主题", "");
                    return;
                }
                if ("" == Shipinj2.Text)
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(Shipinj1.Text);
                conditions.Add(Shipinj2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "62");
                writingModel.conditions = Shipinj1.Text+"|"+Shipinj2.Text;
            }
            else if (title == "视频介绍")
            {
                if ("" == Shipind1.Text)
                {
                    Growl.Info("请输入视频标题", "");
                    return;
                }
                if ("" == Shipind2.Text)
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(zdyStyle);
                // The keywords are sent before the video title, matching the order used by 视频标题.
                conditions.Add(Shipind2.Text);
                conditions.Add(Shipind1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "60");
                writingModel.conditions = zdyStyle + "|" + Shipind1.Text + "|" + Shipind2.Text;
            }
            else if (title == "短视频分镜灵感")
            {
                if ("" == Shipinf1.Text)
                {
                    Growl.Info("请输入视频标题", "");
                    return;
                }
                conditions.Add(Shipinf1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "65");
                writingModel.conditions = Shipinf1.Text;
            }
            else if (title == "文章主题及大纲")
            {
                if ("" == Wenzhang.Text)
                {
                    Growl.Info("请输入推文关键词", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Wenzhang.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "45");
                writingModel.conditions = zdyStyle + "|" + Wenzhang.Text;
            }
            else if (title == "论文大纲")
            {
                if ("" == Lunwen1.Text)
                {
                    Growl.Info("请输入论文题目", "");
                    return;
                }
                if ("" == Lunwen2.Text)
                {
                    Growl.Info("请输入论文关键词", "");
                    return;
                }
                conditions.Add(Lunwen1.Text);
                conditions.Add(Lunwen2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "83");
                writingModel.conditions = Lunwen1.Text + "|" + Lunwen2.Text;
            }
            else if (title == "论文摘要")
            {
                if ("" == Lunwen3.Text)
                {
                    Growl.Info("请输入论文题目", "");
                    return;
                }
                if ("" == Lunwen4.Text)
                {
                    Growl.Info("请输入论文关键词", "");
                    return;
                }
                conditions.Add(Lunwen3.Text);
                conditions.Add(Lunwen4.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "81");
                writingModel.conditions = Lunwen3.Text + "|" + Lunwen4.Text;
            }
            else if (title == "论文标题")
            {
                if ("" == Lunwen5.Text)
                {
                    Growl.Info("请输入论文关键词", "");
                    return;
                }
                conditions.Add(Lunwen5.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "82");
                writingModel.conditions = Lunwen5.Text;
            }
            else if (title == "雅思大作文")
            {
                if ("" == Yasi.Text)
                {
                    Growl.Info("请输入作文主题", "");
                    return;
                }
                conditions.Add(Yasi.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "73");
                writingModel.conditions = Yasi.Text;
            }
            else if (title == "学生会活动策划")
            {
                if ("" == Xuesheng1.Text)
                {
                    Growl.Info("请输入活动主题", "");
                    return;
                }
                if ("" == Xuesheng2.Text)
                {
                    Growl.Info("请输入活动地点", "");
                    return;
                }
                if ("" == Xuesheng3.Text)
                {
                    Growl.Info("请输入活动时间", "");
                    return;
                }
                if ("" == Xuesheng4.Text)
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(Xuesheng1.Text);
                // Sent as theme, keywords, place, time, while the stored order is theme, place,
                // time, keywords.
                conditions.Add(Xuesheng4.Text);
                conditions.Add(Xuesheng2.Text);
                conditions.Add(Xuesheng3.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "100");
                writingModel.conditions = Xuesheng1.Text + "|" + Xuesheng2.Text + "|" + Xuesheng3.Text + "|" + Xuesheng4.Text;
            }
            else if (title == "产品特性描述")
            {
                if ("" == Chanping1.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Chanping2.Text)
                {
                    Growl.Info("请输入产品特点", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Chanping1.Text);
                conditions.Add(Chanping2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "84");
                writingModel.conditions = zdyStyle + "|" + Chanping1.Text + "|" + Chanping2.Text;
            }
            else if (title == "产品简介")
            {
                if ("" == Cpdesc1.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Cpdesc2.Text)
                {
                    Growl.Info("请输入产品介绍", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Cpdesc1.Text);
                conditions.Add(Cpdesc2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "74");
                writingModel.conditions = zdyStyle + "|" + Cpdesc1.Text + "|" + Cpdesc2.Text;
            }
            else if (title == "产品卖点罗列")
            {
                if ("" == Chanpin1.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Chanpin2.Text)
                {
                    Growl.Info("请输入产品信息", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Chanpin1.Text);
                conditions.Add(Chanpin2.Text);
                // Chanpin3 has no required check and may go out empty.
                conditions.Add(Chanpin3.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "86");
                writingModel.conditions = zdyStyle + "|" + Chanpin1.Text + "|" + Chanpin2.Text + "|" + Chanpin3.Text;
            }
            else if (title == "商品优质好评")
            {
                if ("" == Chanpin4.Text)
                {
                    Growl.Info("请输入商品名称", "");
                    return;
                }
                if ("" == Chanpin5.Text)
                {
                    Growl.Info("请输入商品特点", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Chanpin4.Text);
                conditions.Add(Chanpin5.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "85");
                writingModel.conditions = zdyStyle + "|" + Chanpin4.Text + "|" + Chanpin5.Text;
            }
            else if (title == "营销文案-引导下单")
            {
                if ("" == Yinxiao1.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Yinxiao2.Text)
                {
                    Growl.Info("请输入目标人群", "");
                    return;
                }
                conditions.Add(Yinxiao1.Text);
                conditions.Add(Yinxiao2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "107");
                writingModel.conditions = Yinxiao1.Text + "|" + Yinxiao2.Text;
            }
            else if (title == "“离婚式”广告")
            {
                if ("" == Linhun1.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Linhun2.Text)
                {
                    Growl.Info("请输入产品特色", "");
                    return;
                }
                conditions.Add(Linhun1.Text);
                conditions.Add(Linhun2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "41");
                writingModel.conditions = Linhun1.Text + "|" + Linhun2.Text;
            }
            else if (title == "Slogan广告语")
            {
                if ("" == Slogan.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                conditions.Add(Slogan.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "42");
                writingModel.conditions = Slogan.Text;
            }
            else if (title == "广告描述")
            {
                if ("" == Guang1.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Guang2.Text)
                {
                    Growl.Info("请输入产品介绍", "");
                    return;
                }
                conditions.Add(zdyStyle);
                // The introduction is sent before the product name. 广告标语 and both facebook
                // branches below use the same tone, introduction, name order.
                conditions.Add(Guang2.Text);
                conditions.Add(Guang1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "40");
                writingModel.conditions = zdyStyle + "|" + Guang1.Text + "|" + Guang2.Text;
            }
            else if (title == "广告标语")
            {
                if ("" == Guang3.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Guang4.Text)
                {
                    Growl.Info("请输入产品介绍", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Guang4.Text);
                conditions.Add(Guang3.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "43");
                writingModel.conditions = zdyStyle + "|" + Guang3.Text + "|" + Guang4.Text;
            }
            else if (title == "facebook广告标题")
            {
                if ("" == Guang5.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Guang6.Text)
                {
                    Growl.Info("请输入产品描述", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Guang6.Text);
                conditions.Add(Guang5.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "69");
                writingModel.conditions = zdyStyle + "|" + Guang5.Text + "|" + Guang6.Text;
            }
            else if (title == "facebook广告描述")
            {
                if ("" == Guang7.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Guang8.Text)
                {
                    Growl.Info("请输入产品描述", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Guang8.Text);
                conditions.Add(Guang7.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "68");
                writingModel.conditions = zdyStyle + "|" + Guang7.Text + "|" + Guang8.Text;
            }
            else if (title == "网站首页SEO优化")
            {
                if ("" == wangzhan1.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == wangzhan2.Text)
                {
                    Growl.Info("请输入产品介绍", "");
                    return;
                }
                if ("" == wangzhan3.Text)
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(zdyStyle);
                // Sent as tone, introduction, name, keywords. The stored string puts the name
                // before the introduction.
                conditions.Add(wangzhan2.Text);
                conditions.Add(wangzhan1.Text);
                conditions.Add(wangzhan3.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "103");
                writingModel.conditions = zdyStyle + "|" + wangzhan1.Text + "|" + wangzhan2.Text+"|"+ wangzhan3.Text;
            }
            else if (title == "网页大标题")
            {
                if ("" == Wangye1.Text)
                {
                    Growl.Info("请输入产品名称", "");
                    return;
                }
                if ("" == Wangye2.Text)
                {
                    Growl.Info("请输入产品介绍", "");
                    return;
                }
                if ("" == Wangye3.Text)
                {
                    Growl.Info("请输入客户人群", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Wangye1.Text);
                conditions.Add(Wangye2.Text);
                conditions.Add(Wangye3.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "104");
                writingModel.conditions = zdyStyle + "|" + Wangye1.Text + "|" + Wangye2.Text + "|" + Wangye3.Text;
            }
            else if (title == "公司背景")
            {
                if ("" == Gongsi1.Text)
                {
                    Growl.Info("请输入公司名称", "");
                    return;
                }
                if ("" == Gongsi2.Text)
                {
                    Growl.Info("请输入公司介绍", "");
                    return;
                }
                conditions.Add(zdyStyle);
                // The company introduction is sent before the company name.
                conditions.Add(Gongsi2.Text);
                conditions.Add(Gongsi1.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "50");
                writingModel.conditions = zdyStyle + "|" + Gongsi1.Text + "|" + Gongsi2.Text;
            }
            else if (title == "产品核心价值")
            {
                if ("" == Gongsi3.Text)
                {
                    Growl.Info("请输入产品介绍", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Gongsi3.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "52");
                writingModel.conditions = zdyStyle + "|" + Gongsi3.Text;
            }
            else if (title == "产品核心要点")
            {
                if ("" == Gongsi4.Text)
                {
                    Growl.Info("请输入产品介绍", "");
                    return;
                }
                if ("" == Gongsi5.Text)
                {
                    Growl.Info("请输入产品介绍", "");
                    return;
                }
                conditions.Add(zdyStyle);
                // Gongsi5 is sent before Gongsi4. Both required checks show the same message, so
                // the user cannot tell from it which field is empty.
                conditions.Add(Gongsi5.Text);
                conditions.Add(Gongsi4.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "51");
                writingModel.conditions = zdyStyle+"|"+Gongsi4.Text+"|"+Gongsi5.Text;
            }
            else if (title == "公司或产品起名")
            {
                if ("" == tbnaming1.Text)
                {
                    Growl.Info("请输入业务或产品介绍", "");
                    return;
                }
                if ("" == tbnaming2.Text)
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(tbnaming1.Text);
                conditions.Add(tbnaming2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "102");
                writingModel.conditions = zdyStyle+"|"+tbnaming1.Text+"|"+tbnaming2.Text;
            }
            else if (title == "人物塑造")
            {
                if ("" == Renwu1.Text)
                {
                    Growl.Info("请输入叙述人称", "");
                    return;
                }
                if ("" == Renwu2.Text)
                {
                    Growl.Info("请输入个人信息", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(Renwu1.Text);
                conditions.Add(Renwu2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "49");
                writingModel.conditions = zdyStyle+"|"+Renwu1.Text+"|"+Renwu2.Text;
            }
            else if (title == "赛博朋克鬼故事")
            {
                if ("" == Saibo.Text)
                {
                    Growl.Info("请输入灵感", "");
                    return;
                }
                conditions.Add(Saibo.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "72");
                writingModel.conditions = Saibo.Text;
            }
            else if (title == "疯狂星期四")
            {
                if ("" == Fengkuang.Text)
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(Fengkuang.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "55");
                writingModel.conditions = Fengkuang.Text;
            }
            else if (title == "对联")
            {
                if ("" == Duilian.Text)
                {
                    Growl.Info("请输入主题", "");
                    return;
                }
                conditions.Add(Duilian.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "54");
                writingModel.conditions = Duilian.Text;
            }
            else if (title == "散文")
            {
                if ("" == Sanwen1.Text)
                {
                    Growl.Info("请输入主题", "");
                    return;
                }
                if ("" == Sanwen2.Text)
                {
                    Growl.Info("请输入关键词", "");
                    return;
                }
                conditions.Add(Sanwen1.Text);
                conditions.Add(Sanwen2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "87");
                writingModel.conditions = Sanwen1.Text + "|" + Sanwen2.Text;
            }
            else if (title == "现代诗")
            {
                if ("" == Shi1.Text)
                {
                    Growl.Info("请输入诗文类型", "");
                    return;
                }
                if ("" == Shi2.Text)
                {
                    Growl.Info("请输入诗文关键词", "");
                    return;
                }
                // The poem kind from the radio group comes first, then the type and keyword text
                // boxes.
                conditions.Add(poesy);
                conditions.Add(Shi1.Text);
                conditions.Add(Shi2.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "77");
                writingModel.conditions = poesy+"|"+ Shi1.Text+"|"+Shi2.Text;
            }
            else if (title == "废话文学生成器")
            {
                if ("" == Feihua.Text)
                {
                    Growl.Info("内容为空", "");
                    return;
                }
                conditions.Add(Feihua.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "80");
                writingModel.conditions = Feihua.Text;
            }
            else if (title == "创意故事")
            {
                if ("" == tbStory.Text)
                {
                    Growl.Info("请输入故事介绍", "");
                    return;
                }
                conditions.Add(zdyStyle);
                conditions.Add(tbStory.Text);
                obj.Add("conditions", conditions);
                obj.Add("promptId", "98");
                writingModel.conditions = zdyStyle + "|" + tbStory.Text;
            }
            // The request is sent whatever branch ran. The overlay shows 正在创作 until
            // MyClass_MyEvent hides it on the first chunk.
            _mainWindow._loading.Visibility = Visibility.Visible;
            _mainWindow._loading.TextBox.Text = "正在创作";
            // Turning off generate along with copy, save and export stops a second run or an
            // export of partial text until Timer_Tick turns them back on.
            ButtonEnabled(false);//用于创建后续使用
            // Clearing the display and the buffer makes the new stream type out from the start.
            // currentIndex was already reset to 0 when the last run finished.
            outputText.Text = "";
            result = "";
            // With isResult false, the first chunk of this run starts a fresh timer.
            isResult = false;
            // The awaited call's own result is not used. Content arrives through
            // Request.MyEvent1038 and MyClass_MyEvent.
            await RequestApi.MagicChatStream(obj);
        }
        /// <summary>
        /// Runs once per streamed chunk raised through Request.MyEvent1038. Every chunk is appended
        /// to result, including one reporting that uses are exhausted, so that text is typed into
        /// the output too. The first chunk after StartMake starts the timer; later chunks only make
        /// result longer.
        /// </summary>
        private void MyClass_MyEvent(string message)
        {
            // The overlay shown by StartMake is hidden as soon as any chunk arrives. From then on
            // the typing effect shows progress.
            _mainWindow._loading.Visibility = Visibility.Collapsed;
            // Non-members whose chunk contains 次数已用完 are sent to the membership view. Members are
            // not redirected even if that text appears.
            if (message.Contains("次数已用完") && UserInfo.GetSettingString("vipstatus") != "1")
            {
                _mainWindow.ClickVip(null, null);
            }
            // Chunks are joined with no separator, and Timer_Tick reads this growing string on
            // each tick.
            result += message;

            // Only the first chunk of a run starts the timer. isResult then stays true until
            // Timer_Tick finishes the run.
            if (!isResult)
            {
                //开启定时器
                StartAnimation();
                isResult = true;
            }
        }

        /// <summary>
        /// 构建动画
        /// </summary>
        private void StartAnimation()
        {
            // A new timer is made per stream. StartAnimation is reached only while isResult is
            // false, so in this flow one timer runs at a time.
            timer = new DispatcherTimer();
            // At one character per 15 ms tick, a 1,000-character result takes about 15 seconds at
            // the nominal rate.
            timer.Interval = TimeSpan.FromMilliseconds(15); // 设置定时器的间隔为15毫秒
            // DispatcherTimer ticks on the UI dispatcher, so Timer_Tick can update outputText
            // directly.
            timer.Tick += Timer_Tick;
            timer.Start();//开始动画
        }

        /// <summary>
        /// 定时器
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// 字符位置
        /// </summary>
        private int currentIndex = 0;

        /// <summary>
        /// 定时器事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // While the shown text is shorter than result, each tick reveals one more character.
            // Once it has caught up, the tick either waits for more chunks or finishes the run.
            if (currentIndex < result.Length)
            {
                // Trace for result "你好|": currentIndex 0, 1 and 2 show "你", "你好" and "你好|". On the
                // next tick, currentIndex 3 equals Length, so the else branch runs.
                outputText.Text = result.Substring(0, currentIndex + 1);
                outputText.ScrollToEnd();
                currentIndex++;
            }
            else
            {
                // The run ends only when result's last character is '|'. Otherwise the timer keeps
                // ticking without change until a later chunk arrives. Replace then removes every
                // '|' in the text, not only the last, so "你好|" is shown as "你好".
                if(result[result.Length - 1] == '|')
                {
                    //去除最后字符
                    outputText.Text = result.Replace("|","");
                    timer.Stop();
                    // Clearing isResult allows template switching and Back again and lets the next
                    // chunk start a new timer. Resetting currentIndex makes the next run type from
                    // its first character.
                    isResult = false;
                    currentIndex = 0;
                    // This is the normal place where the action buttons come back after a
                    // generation.
                    ButtonEnabled(true);
                    //停止计时器
                }       
            }
        }

        /// <summary>
        /// 正则表达式匹配
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private bool IsNumericInput(string text)
        {
            // Only ASCII 0-9 match, and + needs at least one, so "", full-width "１２", "-5" and
            // "3.5" all fail.
            return Regex.IsMatch(text, @"^[0-9]+$");
        }

        /// <summary>
        /// 数据量过大
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private bool IsExceedsMaxValue(string text)
        {
            // Example: "3001" gives true and "3000" gives false. A value past int.MaxValue, such
            // as "99999999999", fails parsing and gives false.
            if (int.TryParse(text, out int number))
                return number > 3000;
            else
                return false;
        }

        /// <summary>
        /// 输出文本改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutputTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickOutput(object sender, RoutedEventArgs e)
        {
            // Empty output copies nothing and shows no message.
            if (outputText.Text.Length > 0)
            {
                // The whole output text goes to the clipboard, not just a selection, and
                // untrimmed, unlike save and export.
                Clipboard.SetDataObject(outputText.Text);
                Growl.Info("内容已经复制", "");
            }
        }

        /// <summary>
        /// 按钮可点击状态
        /// </summary>
        /// <param name="isEnabled"></param>
        private void ButtonEnabled(bool isEnabled)
        {
            // One switch for the four action buttons. StartMake turns them off, and Timer_Tick and
            // the Loaded handler turn them back on.
            copyButton.IsEnabled = isEnabled;
            saveButton.IsEnabled = isEnabled;
            exportButton.IsEnabled = isEnabled;
            createButton.IsEnabled = isEnabled;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickSave(object sender, RoutedEventArgs e)
        {
            // Nothing is saved while the output is empty.
            if (outputText.Text.Length > 0)
            {
                // The saved text is trimmed. The same writingModel instance is updated and
                // inserted on each save, carrying the conditions from the last StartMake and the
                // current title.
                String info = outputText.Text.Trim();
                writingModel.text = info;
                writingModel.question = title;
                // Every save from this page writes type 0.
                writingModel.type = 0;
                // Local time in a sortable year-month-day hour:minute:second form.
                writingModel.createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                SqliteHelperUtil.Instance.insertModel(writingModel);
                Growl.Info("已保存", "");
            }
        }

        /// <summary>
        /// 导出文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickExport(object sender, RoutedEventArgs e)
        {
            if (outputText.Text.Length > 0)
            {

                // The trimmed text is both what gets written and the source of the file name.
                String info = outputText.Text.Trim();
                //生成文件名称
                String charString = "";
                // Example: "春天的早晨很美" gives "春天的早晨.txt", and "你好" gives "你好.txt". Length counts
                // UTF-16 units, so a character outside the basic plane counts as two.
                if (info.Length > 5)
                {
                    //只取前5个文字
                    charString = info.Substring(0, 5);
                }
                else
                {
                    charString = info;
                }
                String filename = charString + ".txt";

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = filename;
                saveFileDialog.DefaultExt = ".txt";
                // The filter lists all files, and DefaultExt adds .txt when the user types a name
                // without an extension.
                saveFileDialog.Filter = "所有文件|*.*";
                // 展示保存对话框并获取用户选择的路径
                if (saveFileDialog.ShowDialog() == true)
                {

                    // 保存内容到指定的文件路径
                    System.IO.File.WriteAllText(saveFileDialog.FileName, info);
                    // Reached only after WriteAllText returns. It writes UTF-8 without a
                    // byte-order mark and replaces an existing file; cancelling the dialog writes
                    // nothing and shows no message.
                    Growl.Info("导出成功", "");
                }
            }
        }



        #endregion

        #region 初始化组件
        /// <summary>
        /// Checks every item whose type equals value and clears the rest, and sets the field that
        /// the request reads to the restored value. Equals here is ordinal and case-sensitive. A
        /// value that matches nothing leaves the whole group unchecked. The other init methods
        /// below follow the same rule for their own lists and fields.
        /// </summary>
        private void initLanguageTypes(String value)
        {
            for (int i = 0; i < viewModel.LanguageTypes.Count; i++)
            {
                RadioButtonModel model = viewModel.LanguageTypes[i];
                // The loop does not stop at the first match, so if value appeared twice in the
                // list, both entries would end up checked.
                if (model.type.Equals(value))
                {
                    model.isChecked = true;
                    // The field changes only on a match. With no match, zdyLanguage keeps the 中文
                    // default set in ChooseOneOfMenuList.
                    zdyLanguage = value;
                }
                else
                {
                    model.isChecked = false;
                }
            }
        }

        private void initToneTypes(String value)
        {
            for (int i = 0; i < viewModel.ToneTypes.Count; i++)
            {
                RadioButtonModel model = viewModel.ToneTypes[i];
                if (model.type.Equals(value))
                {
                    model.isChecked = true;
                    // With no match, zdyStyle keeps the 有说服力 default that ChooseOneOfMenuList set
                    // just before.
                    zdyStyle = value;
                }
                else
                {
                    model.isChecked = false;
                }
            }
        }

        private void initJiHuaTypes(String value)
        {
            for (int i = 0; i < viewModel.JihuaTypes.Count; i++)
            {
                RadioButtonModel model = viewModel.JihuaTypes[i];
                if (model.type.Equals(value))
                {
                    model.isChecked = true;
                    // With no match, jihua keeps whatever value it last had, because
                    // ChooseOneOfMenuList does not reset it.
                    jihua = value;
                }
                else
                {
                    model.isChecked = false;
                }
            }
        }

        private void initCuisines(String value)
        {
            for (int i = 0; i < viewModel.Cuisines.Count; i++)
            {
                RadioButtonModel model = viewModel.Cuisines[i];
                if (model.type.Equals(value))
                {
                    model.isChecked = true;
                    // With no match, cuisines keeps its previous value, starting from 鲁菜.
                    cuisines = value;
                }
                else
                {
                    model.isChecked = false;
                }
            }
        }

        private void initWriterContentTypes(String value)
        {
            for (int i = 0; i < viewModel.WriterContentTypes.Count; i++)
            {
                RadioButtonModel model = viewModel.WriterContentTypes[i];
                if (model.type.Equals(value))
                {
                    model.isChecked = true;
                    // This is the only place besides Xmt_content_click that sets xmtContent. With
                    // no match it stays as it was, possibly "".
                    xmtContent = value;
                }
                else
                {
                    model.isChecked = false;
                }
            }
        }

        private void initPoesy(String value)
        {
            for (int i = 0; i < viewModel.Poesy.Count; i++)
            {
                RadioButtonModel model = viewModel.Poesy[i];
                if (model.type.Equals(value))
                {
                    model.isChecked = true;
                    // With no match, poesy keeps its previous value, starting from 讽刺诗.
                    poesy = value;
                }
                else
                {
                    model.isChecked = false;
                }
            }
        }

        private void initRedBooksTypes(String value)
        {
            for (int i = 0; i < viewModel.RedBooksTypes.Count; i++)
            {
                RadioButtonModel model = viewModel.RedBooksTypes[i];
                if (model.type.Equals(value))
                {
                    model.isChecked = true;
                    // With no match, zhongcao keeps its previous value, starting from 通用.
                    zhongcao = value;
                }
                else
                {
                    model.isChecked = false;
                }
            }
        }
        #endregion

        private void Back(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Leaving is allowed only when no result is being typed out, the same guard
            // ChooseOneOfMenuList uses.
            if (!isResult)
            {
                // Hands control back to MainWindow's menu handler with null arguments.
                _mainWindow.checkedMenu11(null, null);
            }
            else
            {
                Growl.Warning("创作进行中，请稍后再试", "");
            }
        }
    }
}
