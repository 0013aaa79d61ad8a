/*
 * Runs a login panel with three routes: a WeChat QR code from a server ticket, an app-scan QR code
 * built locally from a server scene id, and phone-number SMS login. On load it shows the WeChat
 * code, then polls every 4 seconds for a scan, with a 3-minute timer that marks the code expired.
 * The same load step builds the app code, which has its own poll and expiry timer. A detected scan
 * or a submitted SMS form stores session values through UserInfo, reloads user details and asks
 * the host MainWindow to update its login state. The panel closes itself by invoking the
 * closeLogin delegate, which the host must assign first.
 */
using talbeno.Api;
using talbeno.Common;
using talbeno.Utils;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace talbeno.UserComponent
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginView : UserControl
    {

        /// <summary>
        /// Holds the authcode returned by the last sendAuthCode call; clickMobileLogin compares the
        /// typed captcha against it.
        /// </summary>
        string code = "";

        /// <summary>
        /// Cached app-login QR image; null means the next appLogin_Loaded must create a new scene
        /// and redraw.
        /// </summary>
        ImageSource url_appLogin;

        public delegate void CloseLogin(String value1);
        /// <summary>
        /// Assigned by the host; invoking it while null throws, and every close path (clickClose,
        /// GetUserInfo, clickMobileLogin) reaches it.
        /// </summary>
        public CloseLogin closeLogin;

        /// <summary>
        /// Server reply holding "ticket" and "senceid"; the WeChat poll does nothing while this is
        /// null.
        /// </summary>
        private JObject wxLoginQrcode = null;

        private string url_wxLogin = "";
        /// <summary>
        /// Scene id from the last "sceneCreate" request, encoded into the app QR and sent back with
        /// each "searchUserInfo" poll.
        /// </summary>
        private string scene_id = "";
        private DispatcherTimer timer;
        private DispatcherTimer timer_appLogin;
        private DispatcherTimer timer_expire;
        private DispatcherTimer timer_expire_appLogin;

        MainWindow _mainWindow;


        public LoginView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(Login_Loaded);

            // Polls the WeChat scan state every 4000 ms; the first non-empty openid stops polling
            // and hands off to thirdPartyLogin.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(4000);
            timer.Tick += async (s, ee) =>
            {
                if (wxLoginQrcode == null)
                {
                    return;
                }
                JObject loginInfo = await GetWxLoginInfo(wxLoginQrcode["ticket"].ToString(), wxLoginQrcode["senceid"].ToString());

                var openid = loginInfo["openid"].ToString();
                var unionid = loginInfo["unionid"].ToString();
                if (openid != "")
                {

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (timer != null)
                        {
                            timer.Stop();
                        }
                        thirdPartyLogin(openid, unionid);
                    }));
                }
            };

            // Polls the app-scan scene every 4000 ms; status "0" means the phone confirmed, so the
            // returned userid is stored and the user details are fetched.
            timer_appLogin = new DispatcherTimer();
            timer_appLogin.Interval = TimeSpan.FromMilliseconds(4000);
            timer_appLogin.Tick += async (s, ee) =>
            {
                JObject param = new JObject();
                param.Add("type", "searchUserInfo");
                param.Add("scene_id", scene_id);

                JObject appLoginResult = await RequestApi.ScanLogin(param);
                if (appLoginResult["status"].ToString() == "0")
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (timer_appLogin != null)
                        {
                            timer_appLogin.Stop();
                        }
                        UserInfo.UpdateSettingString("userId", appLoginResult["data"]["userid"].ToString());
                        GetUserInfo();
                    }));
                }
            };


            // 180000 ms is 3 minutes: after that the expired overlay shows, the cached URL is
            // dropped and both WeChat timers stop, so the code must be refreshed.
            timer_expire = new DispatcherTimer();
            timer_expire.Interval = TimeSpan.FromMilliseconds(180000);
            timer_expire.Tick += async (s, ee) =>
            {
                loginUrl_expire.Visibility = Visibility.Visible;
                url_wxLogin = "";
                Timer_AllStop();
            };


            // Same 3-minute expiry for the app code; clearing the cached image makes the next load
            // request a new scene.
            timer_expire_appLogin = new DispatcherTimer();
            timer_expire_appLogin.Interval = TimeSpan.FromMilliseconds(180000);
            timer_expire_appLogin.Tick += async (s, ee) =>
            {
                loginUrl_expire_app.Visibility = Visibility.Visible;
                Clear_appLoginQrcode();
                Timer_AllStop_APP();
            };

        }

        //页面显示时加载
        private async void Login_Loaded(object sender, RoutedEventArgs e)
        {

            // Clearing the ticket and URL first means every load fetches a fresh WeChat code
            // rather than showing one that may have expired.
            Clear_wxLoginQrcode();

            loading.Visibility = Visibility.Visible;

            // Finds the open MainWindow; later steps use it for the loading overlay and login
            // state, and it is null if no such window is open.
            _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

            if (url_wxLogin == "" || loginUrl_expire.Visibility == Visibility.Visible)
            {
                loginUrl_expire.Visibility = Visibility.Hidden;
                wxLoginQrcode = await GetWxLoginQrcode();
                var s = "https://mp.weixin.qq.com/cgi-bin/showqrcode?ticket=" + wxLoginQrcode["ticket"].ToString();
                loginUrl.Source = new BitmapImage(new Uri(s));
                url_wxLogin = s;
                // Starts the 3-minute expiry window for the ticket just fetched.
                timer_expire.Start();
                loginUrl_expire.Visibility = Visibility.Hidden;
            }
            else
            {
                loginUrl.Source = new BitmapImage(new Uri(url_wxLogin));
                loginUrl_expire.Visibility = Visibility.Hidden;
            }

            loading.Visibility = Visibility.Hidden;


            //控制微信登录
            timer.Start();
            //页面打开时生成app登录二维码， 然后监听
            refreshAppLoginUrl(null, null);



        }

        //页面显示时加载
        private async void appLogin_Loaded(object sender, RoutedEventArgs e)
        {

            // Requests a scene id, draws it as a QR image locally and caches the image; a cached
            // image is reused unless the expired overlay is showing.
            loading_app.Visibility = Visibility.Visible;

            //获取APP登录二维码
            if (url_appLogin == null || loginUrl_expire_app.Visibility == Visibility.Visible)
            {
                loginUrl_expire_app.Visibility = Visibility.Hidden;
                JObject scene_result = await RequestApi.ScanLogin(new JObject() { { "type", "sceneCreate" } });
                scene_id = scene_result["data"]["scene_id"].ToString();
                var image = GetQRCodeImage(scene_id);
                loginUrl_app.Source = image;
                url_appLogin = image;
                // Expiry and polling both start here, so a refresh via refreshAppLoginUrl restarts
                // the 3-minute window.
                timer_expire_appLogin.Start();
                loginUrl_expire_app.Visibility = Visibility.Hidden;
            }
            else
            {
                loginUrl_app.Source = url_appLogin;
                loginUrl_expire_app.Visibility = Visibility.Hidden;
            }

            loading_app.Visibility = Visibility.Hidden;
            loginUrl_app.Visibility = Visibility.Visible;

            //控制app扫码登录
            timer_appLogin.Start();
        }

        //生成二维码通用方法
        public ImageSource GetQRCodeImage(string url)
        {

            using QRCodeGenerator qrGenerator = new QRCodeGenerator();

            //容错率从L(低）到 H（高）。
            using QRCodeData qrCodeData = qrGenerator.CreateQrCode(url, QRCodeGenerator.ECCLevel.Q);

            using QRCode qrCode = new QRCode(qrCodeData);
            using Bitmap bitmap = qrCode.GetGraphic(100, System.Drawing.Color.Black, System.Drawing.Color.White, null, 15, 6, true);
            // GetHbitmap creates a GDI bitmap handle; CreateBitmapSourceFromHBitmap builds the WPF
            // image from it before the handle goes to CreateEr.DeleteObject.
            IntPtr ptr = bitmap.GetHbitmap();
            ImageSource img = Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            CreateEr.DeleteObject(ptr);

            return img;
        }



        //获取微信登陆二维码
        private async Task<JObject> GetWxLoginQrcode()
        {
            // Asks the server for a WeChat QR ticket for this app id; callers read "ticket" and
            // "senceid" from the reply.
            return await RequestApi.WxLoginQrcode(new JObject() { { "wxappid", APP.AppId } });
        }

        //获取微信登陆二维码扫描信息
        private async Task<JObject> GetWxLoginInfo(string ticket, string senceid)
        {
            // Reports whether the ticket has been scanned; the poll treats an empty "openid" as
            // not scanned yet.
            return await RequestApi.GetWxLoginInfo(new JObject() { { "ticket", ticket }, { "senceid", senceid }, { "wxappid", APP.AppId } });
        }



        //第三方登录
        private async void thirdPartyLogin(String openid,String unionid)
        {
            // Logs in with the WeChat openid as password and unionid as union id; on a non-"0"
            // status it hides the loading overlay and shows the server's "descinfo".
            _mainWindow.ShowLoading("");
            JObject result = await RequestApi.thirdPartyLogin(new JObject() { { "authtype", "weixin" }, {"authname","微信用户" }, {"authpassword",openid }, {"authunionid",unionid } });
            if (result["status"].ToString() != "0")
            {
                _mainWindow.CloseLoading();
                MessageBox.Show(result["descinfo"].ToString());
                return;
            }
            // The session id and user id must be stored before GetUserInfo, which reads them to
            // fetch details.
            UserInfo.UpdateSettingString("sid", result["sid"].ToString());
            UserInfo.UpdateSettingString("userId", result["userid"].ToString());
            GetUserInfo();
            // The ad call is wrapped so a missing "isFirstLogin" field or an ad error cannot undo
            // a login that already succeeded.
            try
            {
                Advertisement.AdFirstLogin(result["isFirstLogin"].ToString());
            }
            catch (Exception)
            {

            }
        }

        //获取用户信息
        private async void GetUserInfo()
        {
            // Closes the panel before the request; the loading overlay is hidden on both success
            // and failure paths.
            clickClose(null, null);
            JObject result = await Login.GetUserInfo();
            if (result["status"].ToString().Equals("0"))
            {
                UserInfo.UpdateSettingString("userid", result["userid"].ToString());
                UserInfo.UpdateSettingString("vipendtime", result["vipendtime"].ToString());
                UserInfo.UpdateSettingString("vipStatus", result["vipStatus"].ToString());
                _mainWindow.changeLoginStatus();
            }
            _mainWindow.CloseLoading();
        }


        //获取验证码
        private async void clickGetCode(object sender, MouseButtonEventArgs e)
        {

            try
            {

                // Only an 11-character trimmed number is accepted; the request runs on a separate
                // thread while this handler runs the countdown.
                if (phoneNumber.Text.Trim().Length == 11)
                {
                    String phone = phoneNumber.Text.Trim();
                    Thread thread = new Thread(async () =>
                    {
                        try
                        {
                            JObject result_code = await RequestApi.sendAuthCode(new JObject() { { "telephone", phone }, { "signname", "示例科技" } });
                            code = result_code["authcode"].ToString();
                        }
                        catch (Exception)
                        {
                            Application.Current.Dispatcher.Invoke(() => MessageBox.Show("验证码发送失败，请稍后重试"));
                        }
                    });
                    thread.Start();

                    // Counts down on the clicked TextBlock from 59 to 0 with one-second waits, so
                    // it is disabled for about 60 seconds; it stops early once a "userid" setting
                    // exists.
                    int time = 60;
                    var block = sender as TextBlock;
                    string originalText = block.Text;
                    block.IsEnabled = false;
                    for (int i = time - 1; i >= 0; i--) //循环的一个过程，从time-1开始，循环至0
                    {

                        block.Text = "重新获取" + "(" + (i).ToString() + "s" + ")";  //按钮中的显示当前剩余时间

                        string userId = UserInfo.GetSettingString("userid");

                        if (userId.Length > 0)
                        {
                            break;
                        }
                        await Task.Delay(TimeSpan.FromSeconds(1));  //等待1秒
                    }
                    block.IsEnabled = true;  //将按钮的状态恢复
                    block.Text = originalText;       //按钮中的显示恢复


                }
                else
                {
                    MessageBox.Show("请输入正确的手机号", "");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }


        }



        //手机验证码登录
        private async void clickMobileLogin(object sender, RoutedEventArgs e)
        {

            // Requires an 11-character phone number and a 4-character captcha equal to the stored
            // code before calling the server.
            if (phoneNumber.Text.Trim().Length != 11)
            {
                MessageBox.Show("请输入正确的手机号");
                return;
            }

            if (captcha.Text.Trim().Length != 4 || captcha.Text.Trim() != code)
            {
                MessageBox.Show("请输入正确的验证码");
                return;
            }

                

            clickClose(null, null);
            _mainWindow.ShowLoading("");
            JObject param = new JObject();

            //注册加入sex参数
            string phoneNumber_ = phoneNumber.Text.Trim();
            param.Add("name",phoneNumber_);
            param.Add("authname", phoneNumber_);
            param.Add("sex", 0);
            param.Add("authtype", "SMS");
            param.Add("telephone", phoneNumber_);
            // The password and union id are derived from the phone number plus APP.AppId and
            // APP.CompanyName, so the same phone always maps to the same account key.
            param.Add("authpassword", phoneNumber_ + APP.AppId);
            param.Add("authunionid", phoneNumber_ + APP.CompanyName);

            JObject result = await RequestApi.thirdPartyLogin(param);


            if (result["status"].ToString() != "0")
            {
                _mainWindow.CloseLoading();
                clickClose(null, null);
                MessageBox.Show(result["descinfo"].ToString());
                return;
            }
            // Stores the session, phone and default avatar, then loads user details as the WeChat
            // route does.
            APP.UserId = result["userid"].ToString();
            UserInfo.UpdateSettingString("sid", result["sid"].ToString());
            UserInfo.UpdateSettingString("telephone", result["telephone"].ToString());
            UserInfo.UpdateSettingString("userImage", "https://txcdn.example/dyapp/image/touxiang2.png");

            UserInfo.UpdateSettingString("userId", result["userid"].ToString());
            try
            {
                Advertisement.AdFirstLogin(result["isFirstLogin"].ToString());
            }
            catch (Exception)
            {

            }
            // Saves the phone number, refreshes user details, then clears the form and stops the
            // WeChat timers.
            if (result["status"].ToString().Equals("0"))
            {
                UserInfo.UpdateSettingString("telephone", phoneNumber_);
                JObject result_userinfo = await Login.GetUserInfo();
                if (result_userinfo["status"].ToString().Equals("0"))
                {
                    UserInfo.UpdateSettingString("userid", result_userinfo["userid"].ToString());
                    UserInfo.UpdateSettingString("vipendtime", result_userinfo["vipendtime"].ToString());
                    UserInfo.UpdateSettingString("vipStatus", result_userinfo["vipStatus"].ToString());
                    _mainWindow.changeLoginStatus();
                }
                _mainWindow.CloseLoading();
                phoneNumber.Text = "";
                captcha.Text = "";
                Timer_AllStop();
            }
            else
            {
                _mainWindow.CloseLoading();
                MessageBox.Show("登录失败，请联系客服或稍后重试", "");
            }

        }




        //刷新二维码Url
        private async void refreshLoginUrl(object sender, MouseButtonEventArgs e)
        {
            
            // Stops polling and expiry first so the old ticket is not polled while the new one is
            // fetched; both timers are restarted afterwards, giving the new code a full 3 minutes.
            Timer_AllStop();

            loading.Visibility = Visibility.Visible;
            loginUrl.Visibility = Visibility.Hidden;
            loginUrl_expire.Visibility = Visibility.Hidden;

            wxLoginQrcode = await GetWxLoginQrcode();
            var s = "https://mp.weixin.qq.com/cgi-bin/showqrcode?ticket=" + wxLoginQrcode["ticket"].ToString();
            loginUrl.Source = new BitmapImage(new Uri(s));
            url_wxLogin = s;
            loading.Visibility = Visibility.Hidden;
            loginUrl.Visibility = Visibility.Visible;
            loginUrl_expire.Visibility = Visibility.Hidden;
            timer.Start();
            timer_expire.Start();
        }

        //刷新二维码Url
        private async void refreshAppLoginUrl(object sender, MouseButtonEventArgs e)
        {
            // Dropping the cached image forces appLogin_Loaded to create a new scene instead of
            // reusing the old code.
            Timer_AllStop_APP();
            url_appLogin = null;
            appLogin_Loaded(null, null);
        }

        //暂停计时器
        public void Timer_AllStop()
        {
            if (timer != null)
            {
                timer.Stop();
            }
            if (timer_expire != null)
            {
                timer_expire.Stop();
            }
        }
        //暂停计时器
        public void Timer_AllStop_APP()
        {
            if (timer_appLogin != null)
            {
                timer_appLogin.Stop();
            }
            if (timer_expire_appLogin != null)
            {
                timer_expire_appLogin.Stop();
            }
        }


        //暂停计时器
        public void Timer_Stop()
        {
            // Stops only the WeChat poll; the expiry timer keeps running.
            if (timer != null)
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// Resets the WeChat state so the poll becomes a no-op and the next load fetches a new
        /// ticket.
        /// </summary>
        public void Clear_wxLoginQrcode()
        {
            wxLoginQrcode = null;
            url_wxLogin = "";
        }
        public void Clear_appLoginQrcode()
        {
            url_appLogin = null;
        }



        //切换登录方式
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        //关闭登录组件
        private void clickClose(object sender, RoutedEventArgs e)
        {
            // An empty string is passed to the host callback.
            TransData("");
        }

        private void TransData(String u)
        {
            closeLogin(u);
        }

    }
}
