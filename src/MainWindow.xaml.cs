/*
 * Runs the main shell window: the constructor builds most feature pages once, and menu handlers
 * place one inside a new Frame in Page_Change while setting APP.ShowType and resetting
 * APP.BreakOutput. Overlay views are wrapped in OverlayAdorner objects during Loaded and shown or
 * closed by adding them to or removing them from adornerLayer, with close delegates handed to each
 * view. Stored UserInfo settings drive the header's login state. The template sidebar deserializes
 * the "templateDatas" setting per group, and ChangeStatus expands one group while collapsing the
 * rest. Updates download a replacement file, then swap executables and restart.
 */
using talbeno.Api;
using talbeno.Common;
using talbeno.Models;
using talbeno.Utils;
using talbeno.ViewModels;
using talbeno.Views;
using talbeno.Views.Ai;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Control = System.Windows.Controls.Control;

namespace talbeno
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Assigned in the constructor right after InitializeComponent, so it holds the most
        /// recently constructed window and stays null before any window exists.
        /// </summary>
        public static MainWindow Instance { get; private set; }

        /// <summary>
        /// These three adorners stay null until MainWindow_Loaded runs, so ClickVip, ClickSet and
        /// ClickLogin depend on the window having finished loading.
        /// </summary>
        private Models.OverlayAdorner adornerVipView;
        private Models.OverlayAdorner adornerOrgSetView;
        private Models.OverlayAdorner adornerLoginView;
        /// <summary>
        /// These views are created by field initializers, which run before the constructor body, so
        /// changeLoginStatus in the constructor can already set vipView's coupon controls.
        /// </summary>
        private UserComponent.VipView vipView = new UserComponent.VipView();
        private UserComponent.OrgSetView orgView = new UserComponent.OrgSetView();
        private UserComponent.LoginView loginView = new UserComponent.LoginView();

        /// <summary>
        /// Built once in the constructor and reused, so each page keeps its own state when the user
        /// switches away and back; the Extract, Watermark and WorkList pages are instead rebuilt on
        /// every visit.
        /// </summary>
        private Views.AiQuiz aiQuiz;
        private Views.AiWrite aiWrite;
        private Views.Original original;
        private Views.Keyword keyword;
        private Views.Painting painting;
        private Views.Conversion conversion;
        private Views.Compare compare;
        private Views.Assistant assistant;
        private Views.MakeWorks makeWorks;

        /// <summary>
        /// Filled in MainWindow_Loaded, because AdornerLayer.GetAdornerLayer can only find a layer
        /// once the window's visual tree exists; every Show/Close overlay method below adds to or
        /// removes from this one layer.
        /// </summary>
        private AdornerLayer adornerLayer;
        private Models.OverlayAdorner adornerVipRight;
        private UserComponent.VipRightView vipRight;
        /// <summary>
        /// A single loading view is reused; ShowLoading only changes its text before adding its
        /// adorner.
        /// </summary>
        private UserComponent.Loading loading;
        private Models.OverlayAdorner adornerLoading;

        /// <summary>
        /// Title of the template last opened through SelectOneOfAiWriter; the ShowMenuListN
        /// handlers use it to mark that template as checked again when its group is expanded. Empty
        /// means no template has been chosen yet.
        /// </summary>
        private string title = "";
        /// <summary>
        /// Path returned by Tools.UploadImage and sent as the "url" field of a report; it stays
        /// empty until an image is chosen and is not cleared after a report is sent.
        /// </summary>
        private    string imageUrl = "";

        public MainWindow()
        {
            // Must run first, since every named XAML element used below (softName, Menu1,
            // Page_Change and the header controls) only exists after it.
            InitializeComponent();
            // Published here so a second window would replace the first as Instance.
            Instance = this;


            //数据库初始化
            SqliteHelperUtil.Instance.initDb();

            //属性菜单
            aiQuiz = new Views.AiQuiz();
            // The pages are created before checkedMenu1 runs further down, because that call puts
            // makeWorks into the frame and would otherwise show an empty page.
            aiWrite = new Views.AiWrite();
            original = new Views.Original();
            keyword = new Views.Keyword();
            painting = new Views.Painting();
            conversion = new Views.Conversion();
            compare = new Views.Compare();
            assistant = new Views.Assistant();
            makeWorks = new Views.MakeWorks();

            //加载加载动画
            loading = new UserComponent.Loading();

            // Sets the header from stored settings before the window is shown, so a returning user
            // sees their name and avatar at once.
            changeLoginStatus();

            // The product name in the header comes from APP.AppName, the same value UpdateApp uses
            // to build the executable's file name.
            softName.Text = APP.AppName;

            // Opens the first menu entry at startup; the handler ignores its sender and event
            // arguments, so passing null is fine.
            checkedMenu1(null, null);

            // Caps the window height at the primary screen's height, so maximizing does not grow
            // it past that screen.
            this.MaxHeight = SystemParameters.PrimaryScreenHeight;


            //最小化
            windowMin.Click += delegate { this.WindowState = WindowState.Minimized; };
            //最大化
            windowMax.Click += delegate
            {
                // The custom maximize button toggles between maximized and normal, so one button
                // serves both directions.
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                }
            };
            // Close raises the normal closing sequence, the same one UpdateApp triggers before
            // swapping files.
            windowClose.Click += delegate { this.Close(); };

            // The adorners are built in Loaded rather than here because the adorner layer is not
            // yet available in the constructor.
            this.Loaded += MainWindow_Loaded;

        }

        /// <summary>
        /// Builds every overlay adorner on the window's adorner layer; until this runs,
        /// ShowVipRight, ShowLoading and the other overlay methods have no layer or adorner to work
        /// with.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //加载权益提示
            adornerLayer = AdornerLayer.GetAdornerLayer(window);
            // A fresh rights view is created here, unlike vipView, orgView and loginView which
            // exist from field initialization.
            vipRight = new UserComponent.VipRightView();
            adornerVipRight = new Models.OverlayAdorner(window, vipRight);


            // Wraps the loading view made in the constructor, so ShowLoading's text change and
            // this adorner refer to the same control.
            adornerLoading = new Models.OverlayAdorner(window, loading);

            //加载升级弹窗

            adornerVipView = new Models.OverlayAdorner(window, vipView);
            // The settings and login views are wrapped the same way; their close callbacks are
            // assigned each time they are opened.
            adornerOrgSetView = new Models.OverlayAdorner(window, orgView);
            adornerLoginView = new Models.OverlayAdorner(window, loginView);

        }


        /// <summary>
        /// Lets the custom title area drag the window; DragMove throws InvalidOperationException
        /// unless the left mouse button is down, so this is meant for a left-button press.
        /// </summary>
        public void windowMove(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Sets Normal regardless of the current state, which also restores a maximized window, not
        /// only a minimized one.
        /// </summary>
        public void CheckMinimized()
        {
            this.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Refreshes the header and the membership view from stored settings: a non-empty "userid"
        /// shows the id as the name, loads the stored avatar and sets the membership badge, while
        /// an empty one only hides the badge and leaves name and avatar as they were.
        /// </summary>
        public void changeLoginStatus()
        {
            // Null and empty are both treated as logged out, the same test LoginOut produces by
            // blanking "userid".
            if (UserInfo.GetSettingString("userid") != null && "" != UserInfo.GetSettingString("userid"))
            {
                userName.Text = UserInfo.GetSettingString("userid");
                // A non-empty stored image is parsed as an absolute URI; an empty value falls back
                // to the bundled relative avatar image.
                if (UserInfo.GetSettingString("userImage").Length > 0)
                {
                    userImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(UserInfo.GetSettingString("userImage")));
                }
                else
                {
                    userImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"../Assets/images/avatar.png", UriKind.Relative));
                }

                // Only the exact string "1" shows the badge; any other stored value, including
                // empty after logout, hides it.
                if ("1" == UserInfo.GetSettingString("vipStatus"))
                {
                    vipSignImage.Visibility = Visibility.Visible;
                }
                else
                {
                    vipSignImage.Visibility = Visibility.Hidden;
                }
                // The avatar is made visible only in the logged-in branch.
                userImage.Visibility = Visibility.Visible;
            }
            else
            {
                // The logged-out branch hides the badge but does not reset the name or avatar;
                // LoginOut does that itself.
                vipSignImage.Visibility = Visibility.Hidden;
            }

            // When a coupon is configured and the stored status under the "vipstatus" key is not
            // "1", the membership view switches to its coupon layout; otherwise it shows the plain
            // price layout.
            if (APP.Coupon != "" && UserInfo.GetSettingString("vipstatus") != "1")
            {
                vipView.payNoCoupon.Visibility = Visibility.Hidden;

                vipView.payWithCoupon.Visibility = Visibility.Visible;


                vipView.couponIcon.Visibility = Visibility.Visible;

                // The coupon value is passed through Tools.GetInt and shown as its integer text.
                vipView.couponPrice.Text = Tools.GetInt(APP.Coupon).ToString();

            }
            else
            {
                // The plain layout hides both coupon controls so only the normal price is visible.
                vipView.payNoCoupon.Visibility = Visibility.Visible;
                vipView.couponIcon.Visibility = Visibility.Hidden;
                vipView.payWithCoupon.Visibility = Visibility.Hidden;
            }
            ShowStatus();
        }

        /// <summary>
        /// Forwards to the shared painting page instance, so it acts on that page even when another
        /// page is currently displayed.
        /// </summary>
        public void GetTimeAfter()
        {
            painting.GetTimeAfter();
        }


        private void ShowStatus()
        {
        }


        /// <summary>
        /// Unlike the other menu handlers it sets Menu1.IsChecked itself, because it is also called
        /// from code at startup and from ShowMenu, where no click has checked the button; it also
        /// reloads the logo from the relative path in APP.LogoImage.
        /// </summary>
        private void checkedMenu1(object sender, RoutedEventArgs e)
        {
            Menu1.IsChecked = true;
            LogoImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(APP.LogoImage, UriKind.Relative));
            // Each menu handler writes its own ShowType string, and the strings do not follow the
            // menu numbers; ShowMenu only tests for "10" to decide which page to restore.
            APP.ShowType = "1";
            // Every menu switch resets BreakOutput to "0" before the new page appears.
            APP.BreakOutput = "0";
            ShowStatus();
            // A new Frame wraps the reused page each time, so the page object and its state
            // survive while the frame is replaced.
            Page_Change.Content = new Frame() { Content = makeWorks };
        }

        private void checkedMenu2(object sender, RoutedEventArgs e)
        {
            // Shows the shared quiz page with ShowType "0".
            APP.ShowType = "0";
            APP.BreakOutput = "0";
            ShowStatus();
            Page_Change.Content = new Frame() { Content = aiQuiz };
        }

        private void checkedMenu3(object sender, RoutedEventArgs e)
        {
            // Shows the shared Original page with ShowType "2".
            APP.ShowType = "2";
            APP.BreakOutput = "0";
            ShowStatus();
            Page_Change.Content = new Frame() { Content = original };
            // Called after the page is placed and with null, whereas GoWorkDetailPage passes a
            // saved work and calls it before placing the page.
            original.ChooseOriginalModel(null);
        }

        /// <summary>
        /// Public so it can be invoked from outside this window as well as from its menu button.
        /// </summary>
        public void checkedMenu4(object sender, RoutedEventArgs e)
        {
            APP.ShowType = "3";
            APP.BreakOutput = "0";
            ShowStatus();
            // Shows the shared assistant page with ShowType "3".
            Page_Change.Content = new Frame() { Content = assistant };
        }

        private void checkedMenu5(object sender, RoutedEventArgs e)
        {
            APP.ShowType = "4";
            APP.BreakOutput = "0";
            ShowStatus();
            // Shows the shared keyword page with ShowType "4".
            Page_Change.Content = new Frame() { Content = keyword };
        }

        private void checkedMenu6(object sender, RoutedEventArgs e)
        {
            APP.ShowType = "5";
            APP.BreakOutput = "0";
            ShowStatus();
            // This is the same painting instance that GetTimeAfter forwards to.
            Page_Change.Content = new Frame() { Content = painting };
        }

        /// <summary>
        /// Builds a new AiQuizCon for each call, sets its title text from the model before display,
        /// and leaves ShowType and BreakOutput unchanged.
        /// </summary>
        public void GoCreationPage(AssistantModel model)
        {
            Views.AiQuizCon con = new Views.AiQuizCon(model);

            con.TitleName.Text = model.title;
            Page_Change.Content = new Frame() { Content = con };
        }

        /// <summary>
        /// Builds a new Document page per call; ChooseMenuList runs after the page is placed in the
        /// frame.
        /// </summary>
        public void GoDocumentPage(DocumentsModel model)
        {
            Views.Document document = new Views.Document(model);

            document.TitleName.Text = model.title;
            Page_Change.Content = new Frame() { Content = document };
            document.ChooseMenuList();
        }


        private void checkedMenu7(object sender, RoutedEventArgs e)
        {
            APP.ShowType = "6";
            APP.BreakOutput = "0";
            ShowStatus();
            // Shows the shared compare page with ShowType "6".
            Page_Change.Content = new Frame() { Content = compare };
        }

        public void checkedMenu8(object sender, RoutedEventArgs e)
        {
            APP.ShowType = "7";
            APP.BreakOutput = "0";
            ShowStatus();
            // Public like checkedMenu4; shows the shared conversion page with ShowType "7".
            Page_Change.Content = new Frame() { Content = conversion };
        }

        private void checkedMenu9(object sender, RoutedEventArgs e)
        {
            APP.ShowType = "8";
            APP.BreakOutput = "0";
            ShowStatus();
            // A new Extract page is created on each visit, so nothing entered there survives a
            // menu switch.
            Views.Extract extract = new Views.Extract();
            Page_Change.Content = new Frame() { Content = extract };
        }

        private void checkedMenu10(object sender, RoutedEventArgs e)
        {
            APP.ShowType = "9";
            APP.BreakOutput = "0";
            ShowStatus();
            // Also rebuilt on each visit, like Extract.
            Views.Watermark watermark = new Views.Watermark();
            Page_Change.Content = new Frame() { Content = watermark };
        }

        public void checkedMenu11(object sender, RoutedEventArgs e)
        {
            // ShowType "10" is the one value ShowMenu checks, so returning from the template
            // sidebar reopens this work list instead of the first menu.
            APP.ShowType = "10";
            APP.BreakOutput = "0";
            ShowStatus();
            // Rebuilt on each visit, so the list is constructed again whenever this menu is
            // opened.
            Views.WorkList workList = new Views.WorkList();
            Page_Change.Content = new Frame() { Content = workList };
        }

        public void ClickVip(object sender, MouseButtonEventArgs e)
        {
            // Shows the membership overlay, refreshes its user data, and hands it closeVip as its
            // close delegate; reassigning the delegate on each open replaces the previous one
            // rather than adding to it.
            adornerLayer.Add(adornerVipView);
            vipView.LoadUserInfo();
            vipView.closeVip = new UserComponent.VipView.CloseVip(closeVip);

        }

        /// <summary>
        /// Receives a string from the view and ignores it; only removes the overlay.
        /// </summary>
        private void closeVip(string s)
        {
            adornerLayer.Remove(adornerVipView);
        }

        /// <summary>
        /// Shows the settings overlay and hides JBImage while it is open; closeSet reverses both.
        /// </summary>
        public void ClickSet()
        {
            adornerLayer.Add(adornerOrgSetView);
            orgView.closeSet = new UserComponent.OrgSetView.CloseSet(closeSet);
            JBImage.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// After removing the overlay and restoring JBImage, tells the shared Original page through
        /// ChangeDict, so that page is updated even when it is not on screen.
        /// </summary>
        private void closeSet(string s)
        {
            adornerLayer.Remove(adornerOrgSetView);
            JBImage.Visibility = Visibility.Visible;
            original.ChangeDict();

        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ClickLogin(object sender, MouseButtonEventArgs e)
        {
            // A non-empty stored userid opens the user menu popup; otherwise the login overlay is
            // shown with getInfo as its close delegate.
            if (UserInfo.GetSettingString("userid").Length > 0)
            {
                showChooseUserInfoPopup.IsOpen = true;
            }
            else
            {
                adornerLayer.Add(adornerLoginView);

                loginView.closeLogin = new UserComponent.LoginView.CloseLogin(getInfo);
            }

        }

        /// <summary>
        /// Closing the login overlay always re-reads settings through changeLoginStatus, so the
        /// header reflects whatever the login view stored.
        /// </summary>
        private void getInfo(string s)
        {
            adornerLayer.Remove(adornerLoginView);
            changeLoginStatus();
        }

        /// <summary>
        /// Each hover pair swaps the item's Tag between a "1"-suffixed image path and the base
        /// path; the enter and leave handlers of a pair must name matching files.
        /// </summary>
        private void userInfoMenu1MouseEnter(object sender, MouseEventArgs e)
        {
            userInfoMenu_1.Tag = "/Assets/Images/myicon11.png";
        }

        private void userInfoMenu1MouseLeave(object sender, MouseEventArgs e)
        {
            userInfoMenu_1.Tag = "/Assets/Images/myicon1.png";
        }

        /// <summary>
        /// Same hover swap for the second user menu item.
        /// </summary>
        private void userInfoMenu2MouseEnter(object sender, MouseEventArgs e)
        {
            userInfoMenu_2.Tag = "/Assets/Images/myicon21.png";
        }

        private void userInfoMenu2MouseLeave(object sender, MouseEventArgs e)
        {
            userInfoMenu_2.Tag = "/Assets/Images/myicon2.png";
        }

        /// <summary>
        /// Same hover swap for the third user menu item.
        /// </summary>
        private void userInfoMenu3MouseEnter(object sender, MouseEventArgs e)
        {
            userInfoMenu_3.Tag = "/Assets/Images/myicon31.png";
        }

        private void userInfoMenu3MouseLeave(object sender, MouseEventArgs e)
        {
            userInfoMenu_3.Tag = "/Assets/Images/myicon3.png";
        }

        /// <summary>
        /// Same hover swap for the fourth user menu item.
        /// </summary>
        private void userInfoMenu4MouseEnter(object sender, MouseEventArgs e)
        {
            userInfoMenu_4.Tag = "/Assets/Images/myicon41.png";
        }

        private void userInfoMenu4MouseLeave(object sender, MouseEventArgs e)
        {
            userInfoMenu_4.Tag = "/Assets/Images/myicon4.png";
        }

        /// <summary>
        /// Closes the user popup, shows the cover and user panel, reloads the panel's data through
        /// initUserInfo, then selects its first tab; the two handlers below follow the same order
        /// with tabs two and four.
        /// </summary>
        private void ShowUserCenter(object sender, RoutedEventArgs e)
        {
            showChooseUserInfoPopup.IsOpen = false;
            ShowUserInfo(null, null);
            userInfo.initUserInfo();
            userInfo.RadioButton1_Checked(null, null);
        }

        /// <summary>
        /// Same steps as ShowUserCenter, ending on the panel's second tab.
        /// </summary>
        private void ShowVipCenter(object sender, RoutedEventArgs e)
        {
            showChooseUserInfoPopup.IsOpen = false;
            ShowUserInfo(null, null);
            userInfo.initUserInfo();
            userInfo.RadioButton2_Checked(null, null);
        }

        /// <summary>
        /// Same steps again, ending on the panel's fourth tab.
        /// </summary>
        private void ShowBills(object sender, RoutedEventArgs e)
        {
            showChooseUserInfoPopup.IsOpen = false;
            ShowUserInfo(null, null);
            userInfo.initUserInfo();
            userInfo.RadioButton4_Checked(null, null);
        }

        /// <summary>
        /// Its arguments are unused, which is why the handlers above call it with nulls.
        /// </summary>
        private void ShowUserInfo(object sender, MouseButtonEventArgs e)
        {
            showCover.Visibility = Visibility.Visible;
            showUserinfo.Visibility = Visibility.Visible;


        }

        /// <summary>
        /// Public counterpart of ShowUserInfo that hides the cover and panel again.
        /// </summary>
        public void CloseShowUserinfo()
        {
            showCover.Visibility = Visibility.Hidden;
            showUserinfo.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Sends the logout request, then blanks each stored session key so every UserInfo check in
        /// this window reads as logged out, and resets the header to the default avatar, the login
        /// label and a hidden badge.
        /// </summary>
        public void LoginOut(object sender, RoutedEventArgs e)
        {
            RequestApi.UserLogout(null);
            // Blanking "userid" is what ClickLogin, ShowReport and GoWorkDetailPage test, so it
            // must be cleared for the logout to take effect there.
            UserInfo.UpdateSettingString("userid", "");
            UserInfo.UpdateSettingString("vipStatus", "");
            UserInfo.UpdateSettingString("vipendtime", "");
            UserInfo.UpdateSettingString("userName", "");
            UserInfo.UpdateSettingString("userImage", "");
            UserInfo.UpdateSettingString("telephone", "");
            UserInfo.UpdateSettingString("sid", "");
            // Closes the user popup and any open user panel along with the cover.
            showChooseUserInfoPopup.IsOpen = false;
            userImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"../Assets/images/avatar.png", UriKind.Relative));
            userName.Text = "登录/注册";
            showCover.Visibility = Visibility.Hidden;
            showUserinfo.Visibility = Visibility.Hidden;
            vipSignImage.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows the mandatory update prompt over the cover; in this window only the start of a
        /// download hides it again.
        /// </summary>
        public void mandatoryUpdate()
        {
            showMandatoryUpdatePopup.Visibility = Visibility.Visible;
            showCover.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the optional update prompt over the cover; CloseShowUpgradePopup dismisses it.
        /// </summary>
        public void upgrade()
        {
            showUpgradePopup.Visibility = Visibility.Visible;
            showCover.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides both update prompts, shows the progress panel, and starts an asynchronous download
        /// whose remote file and local name are both chosen by APP.DifferentMarket, which has
        /// mappings for "0" through "5".
        /// </summary>
        private void downloadNewVersionAPP(object sender, MouseButtonEventArgs e)
        {
            showUpgradePopup.Visibility = Visibility.Hidden;
            showMandatoryUpdatePopup.Visibility = Visibility.Hidden;
            showDownloadProgress.Visibility = Visibility.Visible;
            WebClient wc = new WebClient();

            string url = string.Empty;
            // Each recognized market value maps to its own remote file; any other value leaves url
            // empty, and new Uri then throws before the download starts.
            if ("0" == APP.DifferentMarket)
            {
                url = @"https://updates.example/windows/app/aiwrite_update.new";
            }
            if ("1" == APP.DifferentMarket)
            {
                url = @"https://updates.example/windows/app/aiwrite360_update.new";
            }
            if ("2" == APP.DifferentMarket)
            {
                url = @"https://updates.example/windows/app/aiwriteHuaWei_update.new";
            }
            if ("3" == APP.DifferentMarket)
            {
                url = @"https://updates.example/windows/app/aiwriteLenovo_update.new";
            }
            if ("4" == APP.DifferentMarket)
            {
                url = @"https://updates.example/windows/app/aiwriteJinShan_update.new";
            }
            if ("5" == APP.DifferentMarket)
            {
                url = @"https://updates.example/windows/app/aiwriteOthers_update.new";
            }




            // The file is saved in the current working directory, which UpdateApp reads again, so
            // both methods must resolve the same directory.
            string path = System.IO.Directory.GetCurrentDirectory();
            // The bare file name is passed to DownloadFileAsync as its user state token, not used
            // as the save path.
            string filename = string.Empty;
            string ziFilename = string.Empty;
            if ("0" == APP.DifferentMarket)
            {
                filename = @"aiwrite_update.new";
            }
            if ("1" == APP.DifferentMarket)
            {
                filename = @"aiwrite360_update.new";
            }
            if ("2" == APP.DifferentMarket)
            {
                filename = @"aiwriteHuaWei_update.new";
            }
            if ("3" == APP.DifferentMarket)
            {
                filename = @"aiwriteLenovo_update.new";
            }
            if ("4" == APP.DifferentMarket)
            {
                filename = @"aiwriteJinShan_update.new";
            }
            if ("5" == APP.DifferentMarket)
            {
                filename = @"aiwriteOthers_update.new";
            }



            // The full save path; UpdateApp rebuilds exactly this path, so the two market-to-file
            // mappings must stay aligned.
            if ("0" == APP.DifferentMarket)
            {
                ziFilename = System.IO.Path.Combine(path, "aiwrite_update.new");
            }
            if ("1" == APP.DifferentMarket)
            {
                ziFilename = System.IO.Path.Combine(path, "aiwrite360_update.new");
            }
            if ("2" == APP.DifferentMarket)
            {
                ziFilename = System.IO.Path.Combine(path, "aiwriteHuaWei_update.new");
            }
            if ("3" == APP.DifferentMarket)
            {
                ziFilename = System.IO.Path.Combine(path, "aiwriteLenovo_update.new");
            }
            if ("4" == APP.DifferentMarket)
            {
                ziFilename = System.IO.Path.Combine(path, "aiwriteJinShan_update.new");
            }
            if ("5" == APP.DifferentMarket)
            {
                ziFilename = System.IO.Path.Combine(path, "aiwriteOthers_update.new");
            }



            // Handlers are attached before the download starts; WebClient raises them on the
            // context that started the download, here the UI thread, so they can touch controls
            // directly.
            wc.DownloadProgressChanged += wc_DownloadProgressChanged;
            wc.DownloadFileCompleted += wc_DownloadFileCompleted;
            // Returns immediately; progress and the final result arrive only through the two
            // handlers attached above.
            wc.DownloadFileAsync(new Uri(url), ziFilename, filename);
            wc.Dispose();
        }

        /// <summary>
        /// Sizes the bar in bytes and shows the library's percentage; for example 10,485,760 of
        /// 52,428,800 bytes gives Maximum 52428800, Value 10485760 and the text "20%".
        /// </summary>
        private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.proBarDownLoad.Minimum = 0;
            this.proBarDownLoad.Maximum = (int)e.TotalBytesToReceive;
            this.proBarDownLoad.Value = (int)e.BytesReceived;
            this.lblPercent.Text = e.ProgressPercentage.ToString() + "%";
        }

        /// <summary>
        /// Hides the progress panel in every case; an error or cancellation shows a message and
        /// brings back the upgrade prompt for another attempt, while success shows the completion
        /// panel.
        /// </summary>
        void wc_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            showDownloadProgress.Visibility = Visibility.Hidden;
            if (e.Error != null || e.Cancelled)
            {
                MessageBox.Show("下载失败，请稍后重试");
                showUpgradePopup.Visibility = Visibility.Visible;
                return;
            }
            showDownloadComplete.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Also closes showSetPopup along with the upgrade prompt and cover; the mandatory prompt
        /// is not touched here.
        /// </summary>
        private void CloseShowUpgradePopup(object sender, MouseButtonEventArgs e)
        {
            showSetPopup.IsOpen = false;
            showUpgradePopup.Visibility = Visibility.Hidden;
            showCover.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Rebuilds the downloaded file's path, closes the window, renames the running executable
        /// to ".old", moves the download into its place and starts it; Windows allows renaming a
        /// running executable even though it cannot be deleted.
        /// </summary>
        private void UpdateApp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string path = System.IO.Directory.GetCurrentDirectory();
                string ziFilename = string.Empty;

                if ("0" == APP.DifferentMarket)
                {
                    ziFilename = System.IO.Path.Combine(path, "aiwrite_update.new");
                }
                if ("1" == APP.DifferentMarket)
                {
                    ziFilename = System.IO.Path.Combine(path, "aiwrite360_update.new");
                }
                if ("2" == APP.DifferentMarket)
                {
                    ziFilename = System.IO.Path.Combine(path, "aiwriteHuaWei_update.new");
                }
                if ("3" == APP.DifferentMarket)
                {
                    ziFilename = System.IO.Path.Combine(path, "aiwriteLenovo_update.new");
                }
                if ("4" == APP.DifferentMarket)
                {
                    ziFilename = System.IO.Path.Combine(path, "aiwriteJinShan_update.new");
                }
                if ("5" == APP.DifferentMarket)
                {
                    ziFilename = System.IO.Path.Combine(path, "aiwriteOthers_update.new");
                }

                // Both names derive from APP.AppName, so the running file must be named after that
                // value for the rename to find it.
                string aiWritePath = System.IO.Path.Combine(path, APP.AppName + ".exe");
                string aiWriteOldPath = System.IO.Path.Combine(path, APP.AppName + ".old");
                //关闭当前应用程序
                this.Close();
                // The overwrite flag replaces a ".old" file left by an earlier update instead of
                // failing on it.
                System.IO.File.Move(aiWritePath, aiWriteOldPath, true);
                // If moving the download fails, the old executable is moved back so a runnable
                // file remains, and the error is rethrown to the outer handler.
                try
                {
                    System.IO.File.Move(ziFilename, aiWritePath);
                }
                catch
                {
                    System.IO.File.Move(aiWriteOldPath, aiWritePath);
                    throw;
                }
                // Launches the replaced executable from the same path the old one ran from.
                System.Diagnostics.Process.Start(aiWritePath);
            }
            catch (Exception ex)
            {
                // Any failure in the swap shows its message and then opens APP.WebAIWrite through
                // explorer.exe as a fallback.
                MessageBox.Show(ex.Message);
                System.Diagnostics.Process.Start("explorer.exe", APP.WebAIWrite);
            }
        }

        /// <summary>
        /// Refreshes the image from the relative path in APP.SmallImage, then closes and reopens
        /// the popup, since setting IsOpen to true while it is already open would not reopen it.
        /// </summary>
        private void ShowAppletPopup(object sender, MouseEventArgs e)
        {
            SmallImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(APP.SmallImage, UriKind.Relative));
            showAppletPopup.IsOpen = false;
            showAppletPopup.IsOpen = true;
        }

        /// <summary>
        /// Closes the applet popup when the pointer leaves.
        /// </summary>
        private void CloseShowAppletPopup(object sender, MouseEventArgs e)
        {
            showAppletPopup.IsOpen = false;
        }

        /// <summary>
        /// Uses the same close-then-open step as ShowAppletPopup.
        /// </summary>
        private void ShowServeWechatPopup(object sender, MouseEventArgs e)
        {
            showServeWechatPopup.IsOpen = false;
            showServeWechatPopup.IsOpen = true;
        }

        private void CloseShowServeWechatPopup(object sender, MouseEventArgs e)
        {
            showServeWechatPopup.IsOpen = false;
        }

        /// <summary>
        /// UseShellExecute must be true so the shell opens APP.WebAIWrite with its default handler;
        /// on .NET Core and later it defaults to false.
        /// </summary>
        private void ClickWeb(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = APP.WebAIWrite,
                UseShellExecute = true,
            });
        }

        /// <summary>
        /// Swaps the sidebar to the template menu and hides the main menu; ShowMenu does the
        /// reverse.
        /// </summary>
        public void ShowAiMenu()
        {
            aiMenu.Visibility = Visibility.Visible;
            menu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 展示菜单列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowMenu(object sender, MouseButtonEventArgs e)
        {
            // Restores the main menu and then a page: the work list when the last ShowType was
            // "10", otherwise the first menu entry.
            aiMenu.Visibility = Visibility.Hidden;
            menu.Visibility = Visibility.Visible;
            if(APP.ShowType == "10")
            {
                checkedMenu11(null,null);
            }
            else
            {
                checkedMenu1(null,null);
            }
        }



        /// <summary>
        /// Toggles template group 0: when its expand button is visible the group is loaded and
        /// expanded, otherwise only this group is collapsed. Group N reads templates of type N+1
        /// and calls ChangeStatus with N, so ShowMenuList3 uses type "4" and ChangeStatus("3").
        /// </summary>
        private void ShowMenuList0(object sender, MouseButtonEventArgs e)
        {
            if (showMenuList0.Visibility == Visibility.Visible)
            {
                // Deserialized again on every expand, so checked flags from an earlier binding are
                // discarded and only the recorded title is marked again.
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                // Keeps the group whose type is "1"; when no template has that type, classify is
                // null.
                var classify = allClassify
                  .GroupBy(item => item.type)
                  .FirstOrDefault(g => g.Key == "1")?.ToList();

                // An empty title means nothing has been chosen, so no item is marked; a match is
                // by title, so duplicate titles in a group are all marked.
                if (title != "")
                {
                    foreach (var c in classify)
                    {
                        if (c.title == title)
                        {
                            c.IsChecked = true;
                        }
                    }
                }

                // Binding the fresh list replaces the group's items, then ChangeStatus shows this
                // group and collapses the other seven.
                menuList0_.ItemsSource = classify;
                ChangeStatus("0");
            }
            else
            {
                // Collapsing touches only this group's three controls and leaves the others as
                // they are.
                showMenuList0.Visibility = Visibility.Visible;
                hideMenuList0.Visibility = Visibility.Hidden;
                menuList0.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same toggle as ShowMenuList0 for group 1, which reads type "2" and binds menuList1_.
        /// </summary>
        private void ShowMenuList1(object sender, MouseButtonEventArgs e)
        {
            if (showMenuList1.Visibility == Visibility.Visible)
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "2")?.ToList();
                if (title != "")
                {
                    foreach (var c in classify)
                    {
                        if (c.title == title)
                        {
                            c.IsChecked = true;
                        }
                    }
                }
                menuList1_.ItemsSource = classify;
                ChangeStatus("1");
            }
            else
            {
                showMenuList1.Visibility = Visibility.Visible;
                hideMenuList1.Visibility = Visibility.Hidden;
                menuList1.Visibility = Visibility.Hidden;
            }


        }

        /// <summary>
        /// Same toggle for group 2, reading type "3" into menuList2_.
        /// </summary>
        private void ShowMenuList2(object sender, MouseButtonEventArgs e)
        {
            if (showMenuList2.Visibility == Visibility.Visible)
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "3")?.ToList();
                if (title != "")
                {
                    foreach (var c in classify)
                    {
                        if (c.title == title)
                        {
                            c.IsChecked = true;
                        }
                    }
                }
                menuList2_.ItemsSource = classify;
                ChangeStatus("2");
            }
            else
            {
                showMenuList2.Visibility = Visibility.Visible;
                hideMenuList2.Visibility = Visibility.Hidden;
                menuList2.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same toggle for group 3, reading type "4" into menuList3_.
        /// </summary>
        private void ShowMenuList3(object sender, MouseButtonEventArgs e)
        {
            if (showMenuList3.Visibility == Visibility.Visible)
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "4")?.ToList();
                if (title != "")
                {
                    foreach (var c in classify)
                    {
                        if (c.title == title)
                        {
                            c.IsChecked = true;
                        }
                    }
                }
                menuList3_.ItemsSource = classify;
                ChangeStatus("3");
            }
            else
            {
                showMenuList3.Visibility = Visibility.Visible;
                hideMenuList3.Visibility = Visibility.Hidden;
                menuList3.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same toggle for group 4, reading type "5" into menuList4_.
        /// </summary>
        private void ShowMenuList4(object sender, MouseButtonEventArgs e)
        {
            if (showMenuList4.Visibility == Visibility.Visible)
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "5")?.ToList();
                if (title != "")
                {
                    foreach (var c in classify)
                    {
                        if (c.title == title)
                        {
                            c.IsChecked = true;
                        }
                    }
                }
                menuList4_.ItemsSource = classify;
                ChangeStatus("4");
            }
            else
            {
                showMenuList4.Visibility = Visibility.Visible;
                hideMenuList4.Visibility = Visibility.Hidden;
                menuList4.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same toggle for group 5, reading type "6" into menuList5_.
        /// </summary>
        private void ShowMenuList5(object sender, MouseButtonEventArgs e)
        {
            if (showMenuList5.Visibility == Visibility.Visible)
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "6")?.ToList();
                if (title != "")
                {
                    foreach (var c in classify)
                    {
                        if (c.title == title)
                        {
                            c.IsChecked = true;
                        }
                    }
                }
                menuList5_.ItemsSource = classify;
                ChangeStatus("5");
            }
            else
            {
                showMenuList5.Visibility = Visibility.Visible;
                hideMenuList5.Visibility = Visibility.Hidden;
                menuList5.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same toggle for group 6, reading type "7" into menuList6_.
        /// </summary>
        private void ShowMenuList6(object sender, MouseButtonEventArgs e)
        {
            if (showMenuList6.Visibility == Visibility.Visible)
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "7")?.ToList();
                if (title != "")
                {
                    foreach (var c in classify)
                    {
                        if (c.title == title)
                        {
                            c.IsChecked = true;
                        }
                    }
                }
                menuList6_.ItemsSource = classify;
                ChangeStatus("6");
            }
            else
            {
                showMenuList6.Visibility = Visibility.Visible;
                hideMenuList6.Visibility = Visibility.Hidden;
                menuList6.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same toggle for group 7, reading type "8" into menuList7_, the last of the eight groups
        /// ChangeStatus handles.
        /// </summary>
        private void ShowMenuList7(object sender, MouseButtonEventArgs e)
        {
            if (showMenuList7.Visibility == Visibility.Visible)
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "8")?.ToList();
                if (title != "")
                {
                    foreach (var c in classify)
                    {
                        if (c.title == title)
                        {
                            c.IsChecked = true;
                        }
                    }
                }
                menuList7_.ItemsSource = classify;
                ChangeStatus("7");
            }
            else
            {
                showMenuList7.Visibility = Visibility.Visible;
                hideMenuList7.Visibility = Visibility.Hidden;
                menuList7.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Opens a template clicked in the sidebar: the template is the clicked element's
        /// DataContext, and a new CustomizeAiPage is placed before ChooseOneOfMenuList loads it.
        /// Unlike SelectOneOfAiWriter it leaves the title field unchanged.
        /// </summary>
        private void SelectAiWriter(object sender, RoutedEventArgs e)
        {
            APP.BreakOutput = "0";
            CreationContentModel smallClass = (sender as FrameworkElement).DataContext as CreationContentModel;

            CustomizeAiPage customize = new CustomizeAiPage();
            Page_Change.Content = new Frame() { Content = customize };
            customize.ChooseOneOfMenuList(smallClass);
        }

        /// <summary>
        /// Switches to the template sidebar, shows a new CustomizeAiPage, records the template's
        /// title, expands and marks the matching group, and only then loads the template into the
        /// page.
        /// </summary>
        public void SelectOneOfAiWriter(CreationContentModel templateModel, WritingModel writingModel)
        {
            ShowAiMenu();

            //模板
            CustomizeAiPage customize = new CustomizeAiPage();
            Page_Change.Content = new Frame() { Content = customize };

            // Recording the title here is what lets later expansions of the group re-mark this
            // template.
            title = templateModel.title;

            // Maps template type to group as in the ShowMenuListN handlers: type "3" binds
            // menuList2_ and calls ChangeStatus("2"). A type outside "1" to "8" expands no group,
            // but the page still loads the template.
            if (templateModel.type == "1")
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                  .GroupBy(item => item.type)
                  .FirstOrDefault(g => g.Key == "1")?.ToList();
                // No empty-title check is made here because the title was just recorded from this
                // template.
                foreach (var c in classify)
                {
                    if (c.title == title)
                    {
                        c.IsChecked = true;
                    }
                }

                menuList0_.ItemsSource = classify;
                ChangeStatus("0");
            }
            else if (templateModel.type == "2")
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "2")?.ToList();
                foreach (var c in classify)
                {
                    if (c.title == title)
                    {
                        c.IsChecked = true;
                    }
                }
                menuList1_.ItemsSource = classify;
                ChangeStatus("1");
            }
            else if (templateModel.type == "3")
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "3")?.ToList();
                foreach (var c in classify)
                {
                    if (c.title == title)
                    {
                        c.IsChecked = true;
                    }
                }
                menuList2_.ItemsSource = classify;
                ChangeStatus("2");
            }
            else if (templateModel.type == "4")
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "4")?.ToList();
                foreach (var c in classify)
                {
                    if (c.title == title)
                    {
                        c.IsChecked = true;
                    }
                }
                menuList3_.ItemsSource = classify;
                ChangeStatus("3");
            }
            else if (templateModel.type == "5")
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "5")?.ToList();
                foreach (var c in classify)
                {
                    if (c.title == title)
                    {
                        c.IsChecked = true;
                    }
                }
                menuList4_.ItemsSource = classify;
                ChangeStatus("4");
            }
            else if (templateModel.type == "6")
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "6")?.ToList();
                foreach (var c in classify)
                {
                    if (c.title == title)
                    {
                        c.IsChecked = true;
                    }
                }
                menuList5_.ItemsSource = classify;
                ChangeStatus("5");
            }
            else if (templateModel.type == "7")
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "7")?.ToList();
                foreach (var c in classify)
                {
                    if (c.title == title)
                    {
                        c.IsChecked = true;
                    }
                }
                menuList6_.ItemsSource = classify;
                ChangeStatus("6");
            }
            else if (templateModel.type == "8")
            {
                var allClassify = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas"));

                var classify = allClassify
                      .GroupBy(item => item.type)
                      .FirstOrDefault(g => g.Key == "8")?.ToList();
                foreach (var c in classify)
                {
                    if (c.title == title)
                    {
                        c.IsChecked = true;
                    }
                }
                menuList7_.ItemsSource = classify;
                ChangeStatus("7");
            }

            // The saved work is assigned before ChooseOneOfMenuList runs, so it is already set
            // during that call; null leaves the page's own value.
            if (writingModel != null)
            {
                customize.writingModel = writingModel;
            }
            customize.ChooseOneOfMenuList(templateModel);
        }
        /// <summary>
        /// Expands one sidebar group and collapses the rest: for status "0" to "7" the chosen
        /// group's expand button is hidden and its collapse button and list shown, while the other
        /// seven get the reverse. Any other string changes nothing.
        /// </summary>
        private void ChangeStatus(string status)
        {
            // Group 0 expanded.
            if (status == "0")
            {
                showMenuList0.Visibility = Visibility.Hidden;
                hideMenuList0.Visibility = Visibility.Visible;
                menuList0.Visibility = Visibility.Visible;
                showMenuList1.Visibility = Visibility.Visible;
                hideMenuList1.Visibility = Visibility.Hidden;
                menuList1.Visibility = Visibility.Hidden;
                showMenuList2.Visibility = Visibility.Visible;
                hideMenuList2.Visibility = Visibility.Hidden;
                menuList2.Visibility = Visibility.Hidden;
                showMenuList3.Visibility = Visibility.Visible;
                hideMenuList3.Visibility = Visibility.Hidden;
                menuList3.Visibility = Visibility.Hidden;

                showMenuList4.Visibility = Visibility.Visible;
                hideMenuList4.Visibility = Visibility.Hidden;
                menuList4.Visibility = Visibility.Hidden;
                showMenuList5.Visibility = Visibility.Visible;
                hideMenuList5.Visibility = Visibility.Hidden;
                menuList5.Visibility = Visibility.Hidden;
                showMenuList6.Visibility = Visibility.Visible;
                hideMenuList6.Visibility = Visibility.Hidden;
                menuList6.Visibility = Visibility.Hidden;
                showMenuList7.Visibility = Visibility.Visible;
                hideMenuList7.Visibility = Visibility.Hidden;
                menuList7.Visibility = Visibility.Hidden;
            }
            // Group 1 expanded.
            if (status == "1")
            {
                showMenuList0.Visibility = Visibility.Visible;
                hideMenuList0.Visibility = Visibility.Hidden;
                menuList0.Visibility = Visibility.Hidden;
                showMenuList1.Visibility = Visibility.Hidden;
                hideMenuList1.Visibility = Visibility.Visible;
                menuList1.Visibility = Visibility.Visible;
                showMenuList2.Visibility = Visibility.Visible;
                hideMenuList2.Visibility = Visibility.Hidden;
                menuList2.Visibility = Visibility.Hidden;
                showMenuList3.Visibility = Visibility.Visible;
                hideMenuList3.Visibility = Visibility.Hidden;
                menuList3.Visibility = Visibility.Hidden;

                showMenuList4.Visibility = Visibility.Visible;
                hideMenuList4.Visibility = Visibility.Hidden;
                menuList4.Visibility = Visibility.Hidden;
                showMenuList5.Visibility = Visibility.Visible;
                hideMenuList5.Visibility = Visibility.Hidden;
                menuList5.Visibility = Visibility.Hidden;
                showMenuList6.Visibility = Visibility.Visible;
                hideMenuList6.Visibility = Visibility.Hidden;
                menuList6.Visibility = Visibility.Hidden;
                showMenuList7.Visibility = Visibility.Visible;
                hideMenuList7.Visibility = Visibility.Hidden;
                menuList7.Visibility = Visibility.Hidden;
            }
            // Group 2 expanded.
            if (status == "2")
            {
                showMenuList0.Visibility = Visibility.Visible;
                hideMenuList0.Visibility = Visibility.Hidden;
                menuList0.Visibility = Visibility.Hidden;
                showMenuList1.Visibility = Visibility.Visible;
                hideMenuList1.Visibility = Visibility.Hidden;
                menuList1.Visibility = Visibility.Hidden;
                showMenuList2.Visibility = Visibility.Hidden;
                hideMenuList2.Visibility = Visibility.Visible;
                menuList2.Visibility = Visibility.Visible;
                showMenuList3.Visibility = Visibility.Visible;
                hideMenuList3.Visibility = Visibility.Hidden;
                menuList3.Visibility = Visibility.Hidden;

                showMenuList4.Visibility = Visibility.Visible;
                hideMenuList4.Visibility = Visibility.Hidden;
                menuList4.Visibility = Visibility.Hidden;
                showMenuList5.Visibility = Visibility.Visible;
                hideMenuList5.Visibility = Visibility.Hidden;
                menuList5.Visibility = Visibility.Hidden;
                showMenuList6.Visibility = Visibility.Visible;
                hideMenuList6.Visibility = Visibility.Hidden;
                menuList6.Visibility = Visibility.Hidden;
                showMenuList7.Visibility = Visibility.Visible;
                hideMenuList7.Visibility = Visibility.Hidden;
                menuList7.Visibility = Visibility.Hidden;
            }
            // Group 3 expanded.
            if (status == "3")
            {
                showMenuList0.Visibility = Visibility.Visible;
                hideMenuList0.Visibility = Visibility.Hidden;
                menuList0.Visibility = Visibility.Hidden;
                showMenuList1.Visibility = Visibility.Visible;
                hideMenuList1.Visibility = Visibility.Hidden;
                menuList1.Visibility = Visibility.Hidden;
                showMenuList2.Visibility = Visibility.Visible;
                hideMenuList2.Visibility = Visibility.Hidden;
                menuList2.Visibility = Visibility.Hidden;
                showMenuList3.Visibility = Visibility.Hidden;
                hideMenuList3.Visibility = Visibility.Visible;
                menuList3.Visibility = Visibility.Visible;

                showMenuList4.Visibility = Visibility.Visible;
                hideMenuList4.Visibility = Visibility.Hidden;
                menuList4.Visibility = Visibility.Hidden;
                showMenuList5.Visibility = Visibility.Visible;
                hideMenuList5.Visibility = Visibility.Hidden;
                menuList5.Visibility = Visibility.Hidden;
                showMenuList6.Visibility = Visibility.Visible;
                hideMenuList6.Visibility = Visibility.Hidden;
                menuList6.Visibility = Visibility.Hidden;
                showMenuList7.Visibility = Visibility.Visible;
                hideMenuList7.Visibility = Visibility.Hidden;
                menuList7.Visibility = Visibility.Hidden;
            }
            // Group 4 expanded.
            if (status == "4")
            {
                showMenuList0.Visibility = Visibility.Visible;
                hideMenuList0.Visibility = Visibility.Hidden;
                menuList0.Visibility = Visibility.Hidden;
                showMenuList1.Visibility = Visibility.Visible;
                hideMenuList1.Visibility = Visibility.Hidden;
                menuList1.Visibility = Visibility.Hidden;
                showMenuList2.Visibility = Visibility.Visible;
                hideMenuList2.Visibility = Visibility.Hidden;
                menuList2.Visibility = Visibility.Hidden;
                showMenuList3.Visibility = Visibility.Visible;
                hideMenuList3.Visibility = Visibility.Hidden;
                menuList3.Visibility = Visibility.Hidden;

                showMenuList4.Visibility = Visibility.Hidden;
                hideMenuList4.Visibility = Visibility.Visible;
                menuList4.Visibility = Visibility.Visible;
                showMenuList5.Visibility = Visibility.Visible;
                hideMenuList5.Visibility = Visibility.Hidden;
                menuList5.Visibility = Visibility.Hidden;
                showMenuList6.Visibility = Visibility.Visible;
                hideMenuList6.Visibility = Visibility.Hidden;
                menuList6.Visibility = Visibility.Hidden;
                showMenuList7.Visibility = Visibility.Visible;
                hideMenuList7.Visibility = Visibility.Hidden;
                menuList7.Visibility = Visibility.Hidden;
            }

            // Group 5 expanded.
            if (status == "5")
            {
                showMenuList0.Visibility = Visibility.Visible;
                hideMenuList0.Visibility = Visibility.Hidden;
                menuList0.Visibility = Visibility.Hidden;
                showMenuList1.Visibility = Visibility.Visible;
                hideMenuList1.Visibility = Visibility.Hidden;
                menuList1.Visibility = Visibility.Hidden;
                showMenuList2.Visibility = Visibility.Visible;
                hideMenuList2.Visibility = Visibility.Hidden;
                menuList2.Visibility = Visibility.Hidden;
                showMenuList3.Visibility = Visibility.Visible;
                hideMenuList3.Visibility = Visibility.Hidden;
                menuList3.Visibility = Visibility.Hidden;

                showMenuList4.Visibility = Visibility.Visible;
                hideMenuList4.Visibility = Visibility.Hidden;
                menuList4.Visibility = Visibility.Hidden;
                showMenuList5.Visibility = Visibility.Hidden;
                hideMenuList5.Visibility = Visibility.Visible;
                menuList5.Visibility = Visibility.Visible;
                showMenuList6.Visibility = Visibility.Visible;
                hideMenuList6.Visibility = Visibility.Hidden;
                menuList6.Visibility = Visibility.Hidden;
                showMenuList7.Visibility = Visibility.Visible;
                hideMenuList7.Visibility = Visibility.Hidden;
                menuList7.Visibility = Visibility.Hidden;
            }
            // Group 6 expanded.
            if (status == "6")
            {
                showMenuList0.Visibility = Visibility.Visible;
                hideMenuList0.Visibility = Visibility.Hidden;
                menuList0.Visibility = Visibility.Hidden;
                showMenuList1.Visibility = Visibility.Visible;
                hideMenuList1.Visibility = Visibility.Hidden;
                menuList1.Visibility = Visibility.Hidden;
                showMenuList2.Visibility = Visibility.Visible;
                hideMenuList2.Visibility = Visibility.Hidden;
                menuList2.Visibility = Visibility.Hidden;
                showMenuList3.Visibility = Visibility.Visible;
                hideMenuList3.Visibility = Visibility.Hidden;
                menuList3.Visibility = Visibility.Hidden;

                showMenuList4.Visibility = Visibility.Visible;
                hideMenuList4.Visibility = Visibility.Hidden;
                menuList4.Visibility = Visibility.Hidden;
                showMenuList5.Visibility = Visibility.Visible;
                hideMenuList5.Visibility = Visibility.Hidden;
                menuList5.Visibility = Visibility.Hidden;
                showMenuList6.Visibility = Visibility.Hidden;
                hideMenuList6.Visibility = Visibility.Visible;
                menuList6.Visibility = Visibility.Visible;
                showMenuList7.Visibility = Visibility.Visible;
                hideMenuList7.Visibility = Visibility.Hidden;
                menuList7.Visibility = Visibility.Hidden;
            }
            // Group 7 expanded.
            if (status == "7")
            {
                showMenuList0.Visibility = Visibility.Visible;
                hideMenuList0.Visibility = Visibility.Hidden;
                menuList0.Visibility = Visibility.Hidden;
                showMenuList1.Visibility = Visibility.Visible;
                hideMenuList1.Visibility = Visibility.Hidden;
                menuList1.Visibility = Visibility.Hidden;
                showMenuList2.Visibility = Visibility.Visible;
                hideMenuList2.Visibility = Visibility.Hidden;
                menuList2.Visibility = Visibility.Hidden;
                showMenuList3.Visibility = Visibility.Visible;
                hideMenuList3.Visibility = Visibility.Hidden;
                menuList3.Visibility = Visibility.Hidden;

                showMenuList4.Visibility = Visibility.Visible;
                hideMenuList4.Visibility = Visibility.Hidden;
                menuList4.Visibility = Visibility.Hidden;
                showMenuList5.Visibility = Visibility.Visible;
                hideMenuList5.Visibility = Visibility.Hidden;
                menuList5.Visibility = Visibility.Hidden;
                showMenuList6.Visibility = Visibility.Visible;
                hideMenuList6.Visibility = Visibility.Hidden;
                menuList6.Visibility = Visibility.Hidden;
                showMenuList7.Visibility = Visibility.Hidden;
                hideMenuList7.Visibility = Visibility.Visible;
                menuList7.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// An empty or whitespace-only filter restores the grouped menu; other text shows a flat
        /// list of all templates whose title contains the trimmed text.
        /// </summary>
        private void filtMenuList_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (filtMenuList.Text.Trim() == "")
            {
                menuList.Visibility = Visibility.Visible;
                filterMenuList.Visibility = Visibility.Hidden;
            }
            else
            {
                //搜索
                var listLists = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.CreationContentModel>>(UserInfo.GetSettingString("templateDatas")).Where((a) => { return a.title.Contains(filtMenuList.Text.Trim());  }).ToList().Distinct().ToList();
                menuList_.ItemsSource = listLists;
                menuList.Visibility = Visibility.Hidden;
                filterMenuList.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Opens the report form only for a logged-in user; otherwise it shows the login overlay
        /// through ClickLogin.
        /// </summary>
        private void ShowReport(object sender, MouseButtonEventArgs e)
        {
            if (UserInfo.GetSettingString("userid").Length > 0)
            {
                reportPopup.Visibility = Visibility.Visible;
            }
            else
            {
                ClickLogin(null,null);
            }
        }

        /// <summary>
        /// Only hides the form; the entered text and chosen image stay in place.
        /// </summary>
        private void HideReport(object sender, MouseButtonEventArgs e)
        {
            reportPopup.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Both text fields must be non-empty; the fields and imageUrl go into a JSON object, the
        /// button is disabled while the request is awaited, and a null result counts as failure.
        /// The button is re-enabled and the form hidden whatever the outcome.
        /// </summary>
        private async void ClickReport(object sender, RoutedEventArgs e)
        {
            Newtonsoft.Json.Linq.JObject param = new Newtonsoft.Json.Linq.JObject();
            if (report1.Text.Length == 0 || report2.Text.Length == 0)
            {
                HandyControl.Controls.Growl.Info("内容必填", "");
                return;
            }

            param.Add("advice", report1.Text);
            param.Add("contact", report2.Text);
            param.Add("title", "意见反馈");
            param.Add("type", "举报");
            // imageUrl is empty unless an image was chosen through ChooseImportCopywritingOfImage.
            param.Add("url", imageUrl);

            // Disabling the button during the await keeps a second click from sending the same
            // report again.
            CreateButton.IsEnabled = false;
            var res = await RequestApi.SendAdvice(param);
            if (res == null)
            {
                HandyControl.Controls.Growl.Info("举报失败，请稍后重试或联系客服", "");
            }
            else
            {
                HandyControl.Controls.Growl.Success("举报成功", "");
            }
            CreateButton.IsEnabled = true;
            reportPopup.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Tools.UploadImage returns a path, or null or empty when nothing was chosen, in which
        /// case the form is left unchanged.
        /// </summary>
        private void ChooseImportCopywritingOfImage(object sender, MouseButtonEventArgs e)
        {
            string savePath = Tools.UploadImage();
            if (!string.IsNullOrEmpty(savePath))
            {
                importCopywritingOfImage_result.Visibility = Visibility.Hidden;
                importCopywritingOfImage_result2.Visibility = Visibility.Visible;

                imageUrl = savePath;
                // new Uri(imageUrl) needs an absolute path, which is how the returned path is used
                // here.
                ImageUpload.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageUrl));
            }
        }

        /// <summary>
        /// Shows the rights overlay built in MainWindow_Loaded; CloseVipRight removes it again.
        /// </summary>
        public void ShowVipRight()
        {
            adornerLayer.Add(adornerVipRight);
        }

        public void CloseVipRight()
        {
            adornerLayer.Remove(adornerVipRight);
        }

        /// <summary>
        /// Sets the text first so the overlay appears with it; the default empty string passes
        /// empty text to the loading view.
        /// </summary>
        public void ShowLoading(string text = "")
        {
            loading.loadingText(text);
            adornerLayer.Add(adornerLoading);
        }

        /// <summary>
        /// Removes the shared loading overlay added by ShowLoading.
        /// </summary>
        public void CloseLoading()
        {
            adornerLayer.Remove(adornerLoading);
        }

        /// <summary>
        /// Opens a saved work by its type: 0 reopens its template through SelectOneOfAiWriter, 1
        /// loads it into the shared Original page, and 2 opens a new Document page for it. Any
        /// other type does nothing.
        /// </summary>
        public void GoWorkDetailPage(WritingModel model)
        {
            if(model.type == 0)
            {
                CreationModel creationModel = new CreationModel();
                // The template is looked up by the work's promptId before the login check runs.
                var promptModel = creationModel.GetCreationContentModel(model.promptId);

                // Without a stored userid the login overlay is shown and no page is opened.
                if (UserInfo.GetSettingString("userid").Trim().Length == 0)
                {
                    ClickLogin(null, null);
                    return;
                }
               
                SelectOneOfAiWriter(promptModel, model);
            }
            else if (model.type == 1)
            {
                ShowStatus();
                // The work is passed in before the page is placed, the reverse of checkedMenu3's
                // order.
                original.ChooseOriginalModel(model);
                Page_Change.Content = new Frame() { Content = original };
            }
            else if (model.type == 2)
            {
                CreationModel creationModel = new CreationModel();
                // The document model is also looked up by promptId.
                var docModel = creationModel.GetDocumentModel(model.promptId);

                Document document = new Document(docModel);

                document.TitleName.Text = docModel.title;

                // The saved work is attached before ChooseMenuList runs, and the page is placed in
                // the frame afterwards.
                document.writingModel = model;
                document.ChooseMenuList();

                Page_Change.Content = new Frame() { Content = document };
            }
        }
    }
}
