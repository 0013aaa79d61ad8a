/*
 * A user control that lists VIP plans and shows a payment QR code for the chosen plan and payment
 * method. Picking a plan sets info, and picking WeChat or Alipay sets payMethod. Either choice
 * then calls ClickPay, which works out the fee after any coupon and requests a code from the
 * matching RequestApi call. ToPay draws the returned URL into erImage. Login and equity popups are
 * added to stackPanel1 under registered names and removed by their callbacks. A one-second timer
 * counts down to the end of the day.
 */
using System;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using talbeno.Api;
using talbeno.Common;
using talbeno.Models;
using talbeno.Utils;
using talbeno.ViewModels;
using HandyControl.Controls;
using Newtonsoft.Json.Linq;

namespace talbeno.UserComponent
{
    /// <summary>
    /// VipView.xaml 的交互逻辑
    /// </summary>
    public partial class VipView : UserControl
    {
        public delegate void CloseVip(string value1);
        /// <summary>
        /// The host must assign this before ClickClose or ClickFinish fire, because TransData
        /// invokes it directly.
        /// </summary>
        public CloseVip closeVip;
        /// <summary>
        /// The selected plan; ClickPay reads its promotionPrice, price, productType and productId.
        /// </summary>
        public VipInfoModel? info { get; set; }
        public VipViewModel? model { get; set; }
        /// <summary>
        /// Index into model.VipInfoModels, copied from info.index when a plan's radio button is
        /// checked.
        /// </summary>
        public int selectVipIndex { get; set; }
        public int payMethod { get; set; } //0是微信 1是支付宝
        /// <summary>
        /// Amount subtracted from the plan's promotion price; ClickPay recomputes it on every call.
        /// </summary>
        public int couponDiscount { get; set; }
        /// <summary>
        /// Decremented on the timer thread and shown in Countdown.
        /// </summary>
        public int countdownSeconds { get; set; } //倒计时秒数

        public VipView()
        {
            InitializeComponent();
            model = new VipViewModel();
            this.DataContext = model;
            // Requires VipInfoModels to hold at least one plan; the first one is preselected.
            info = model.VipInfoModels[0];
            selectVipIndex = 0;
            payMethod = 0;
            // Makes WeChat the default and requests the first code; the couponDiscount reset below
            // holds only until the next ClickPay.
            ClickWxCharge(null, null);
            couponDiscount = 0;

            // Records the first plan's price as lastFee and refreshes user info before the
            // countdown starts.
            OrderFinish();
            countdownSeconds = Tools.GetSecondsToEndOfDay(); //倒计时
            Timer();
        }


        /// <summary>
        /// Called after the login popup closes: with no user id it shows the placeholder image
        /// instead of a payment code.
        /// </summary>
        public void LoadUserInfo()
        {
            if(UserInfo.GetSettingString("userid") =="" || UserInfo.GetSettingString("userid") == null)
            {
                erImage.Source = new BitmapImage(new Uri((@"../Assets/images/ercode.png"), UriKind.Relative));

                return;
            }
            ClickPay();
        }

        //会员项目选择
        private void ClickVip(object sender, RoutedEventArgs e)
        {
            // Rereads the plan from selectVipIndex, which RadioButton_Checked keeps in step with
            // the checked item.
            info = model.VipInfoModels[selectVipIndex];

            this.ClickPay();
        }

        //会员项目选择
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // 获取当前选中的 RadioButton 对应的数据对象
            VipInfoModel? item = (sender as FrameworkElement).DataContext as VipInfoModel;
            // Each radio button's DataContext is its plan, so the plan and its index come from the
            // clicked element.
            this.info = item;
            selectVipIndex = info.index;
            this.ClickPay();

        }

        //已支付完成----点击暂时关闭
        private void ClickFinish(object sender, MouseButtonEventArgs e)
        {
            OrderFinish();
            TransData("");
        }

        //订单支付完成
        private void OrderFinish()
        {
            // Stores the undiscounted promotion price, not the fee sent by ClickPay.
            UserInfo.UpdateSettingString("lastFee", info.promotionPrice.ToString());


            Login.GetUserInfo();
        }

        //刷新二维码指引
        private void ClickRefresh(object sender, MouseButtonEventArgs e)
        {
            // With a blank user id, shows a LoginView registered as "loginView" so GetInfo can
            // find it, and requests no code.
            if (UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                LoginView loginView = new LoginView();
                this.stackPanel1.RegisterName("loginView", loginView);
                if (!this.stackPanel1.Children.Contains(loginView))
                {
                    this.stackPanel1.Children.Add(loginView);
                }
                loginView.closeLogin = GetInfo;
                return;
            }
            this.ClickPay();
        }

        //获取消息，关闭登录微信界面
        private void GetInfo(string s)
        {
            // Unregistering the name allows ClickRefresh to register it again next time;
            // LoadUserInfo then fetches a code for the new login.
            LoginView loginView = this.stackPanel1.FindName("loginView") as LoginView;
            this.stackPanel1.Children.Remove(loginView);
            this.stackPanel1.UnregisterName("loginView");
            LoadUserInfo();
        }
        //关闭权益弹窗
        private void ClosePop(string s)
        {
            // Same removal pattern as GetInfo, for the popup added by
            // TextBlock_MouseLeftButtonDown.
            Equity equity = this.stackPanel1.FindName("equity") as Equity;
            this.stackPanel1.Children.Remove(equity);
            this.stackPanel1.UnregisterName("equity");
        }

        //点击关闭
        private void ClickClose(object sender, RoutedEventArgs e)
        {
            TransData("");
        }

        //加载父窗口
        private void TransData(string u)
        {
            // Both callers pass an empty string to the host.
            closeVip(u);
        }

        //选择微信支付
        private void ClickWxCharge(object sender, MouseButtonEventArgs e)
        {
            // The two image pairs swap between vip5 and vip4 to mark WeChat as chosen;
            // ClickZhiCharge swaps them back.
            this.dscText.Text = "请使用微信扫一扫支付";
            this.payMethod = 0;
            this.wxImage.Source = new BitmapImage(new Uri(@"/Assets/images/vip5.png", UriKind.Relative));
            this.zhiImage.Source = new BitmapImage(new Uri(@"/Assets/images/vip4.png", UriKind.Relative));

            this.wxImage2.Source = new BitmapImage(new Uri(@"/Assets/images/vip5.png", UriKind.Relative));
            this.zhiImage2.Source = new BitmapImage(new Uri(@"/Assets/images/vip4.png", UriKind.Relative));

            this.ClickPay();
        }

        //选择支付宝支付
        private void ClickZhiCharge(object sender, MouseButtonEventArgs e)
        {
            this.dscText.Text = "请使用支付宝扫一扫支付";
            this.payMethod = 1;
            this.wxImage.Source = new BitmapImage(new Uri(@"/Assets/images/vip4.png", UriKind.Relative));
            this.zhiImage.Source = new BitmapImage(new Uri(@"/Assets/images/vip5.png", UriKind.Relative));

            this.wxImage2.Source = new BitmapImage(new Uri(@"/Assets/images/vip4.png", UriKind.Relative));
            this.zhiImage2.Source = new BitmapImage(new Uri(@"/Assets/images/vip5.png", UriKind.Relative));

            this.ClickPay();
        }

        //支付二维码获取
        /// <summary>
        /// 点击支付
        /// </summary>
        private async void ClickPay()
        {
            //判断优惠卷是否失效
            if (APP.Coupon != "" && UserInfo.GetSettingString("vipstatus") != "1")
            {
                // The coupon applies only when APP.Coupon is set, vipstatus is not "1", and the
                // integer promotion price exceeds 100. For example, a price of 198 with coupon
                // "30" gives a fee of 168, while a price of 98 gives a discount of 0 and a fee of
                // 98.
                if (Tools.GetInt(info.promotionPrice) > 100)
                {
                    couponImage.Source = new BitmapImage(new Uri(@"/Assets/images/vip4.png", UriKind.Relative));
                    couponDiscount = Tools.GetInt(APP.Coupon);
                }
                else
                {
                    couponDiscount = 0;
                    couponImage.Source = new BitmapImage(new Uri(@"/Assets/images/vip5.png", UriKind.Relative));
                }

            }
            else
            {
                couponDiscount = 0;
                couponImage.Source = new BitmapImage(new Uri(@"/Assets/images/vip5.png", UriKind.Relative));
            }

            // Runs on every call, including calls that return early below for a user who is not
            // logged in.
            Advertisement.AdClickVip();

            JObject parameters = new JObject();
            int fee = Tools.GetInt(info.promotionPrice) - couponDiscount;
            parameters.Add("fee", fee.ToString());
            parameters.Add("originPrice", info.price);
            parameters.Add("neednotifyadd", 1);
            parameters.Add("type", info.productType);
            parameters.Add("productName", info.productId);

            // Without a user id nothing is requested, and the previous code image stays as it was.
            if (UserInfo.GetSettingString("userid").Length == 0)
            {
                return;
            }

            if (this.payMethod == 1)
            {
                parameters.Add("descinfo", "支付宝支付"); //描述
                parameters.Add("subject", "支付宝支付"); //主题
                // Alipay success is code "10000" with the code text in qr_code; a null reply or
                // any other code clears erImage and shows the failure toast.
                JObject? obj = await RequestApi.aliPayQRcode(parameters);
                if (obj != null)
                {
                    if (obj["code"].ToString().Equals("10000"))
                    {
                        string code_url = obj["qr_code"].ToString();
                        this.ToPay(code_url);
                    }
                    else
                    {
                        erImage.Source = null;
                        Growl.Info("获取支付二维码失败");
                    }
                }             
                else
                {
                    erImage.Source = null;
                    Growl.Info("获取支付二维码失败");
                }

            }
            else
            {
                // Same flow for WeChat, with the URL taken from code_url.
                JObject? obj = await RequestApi.getWXPayBarcode(parameters);
                if (obj != null)
                {
                    // WeChat reports success as status "0"; any other status clears the old code
                    // and shows the toast.
                    if (obj["status"].ToString().Equals("0"))
                    {
                        string code_url = obj["code_url"].ToString();
                        this.ToPay(code_url);
                    }
                    else
                    {
                        erImage.Source = null;
                        Growl.Info("获取支付二维码失败");
                    }
                }         
                else
                {
                    erImage.Source = null;
                    Growl.Info("获取支付二维码失败");
                }

            }
        }


        private void ToPay(string code_url)
        {
            // Clearing first means a failure in CreateEr.Create leaves the image blank, since the
            // catch only overwrites the local string.
            erImage.Source = null;

            if (UserInfo.GetSettingString("userid").Length > 0)
            {
                try
                {


                    erImage.Source = CreateEr.Create(code_url);
                }
                catch (Exception ex)
                {

                    code_url = ex.Message;
                }
            }
        }

        //生成倒计时
        private void Timer()
        {
            // The timer is held only by this local and its handler; OnTimedEvent stops it once the
            // count reaches zero.
            System.Timers.Timer timer = new System.Timers.Timer(1000);
            timer.Elapsed += (object sender, ElapsedEventArgs e) =>
            {
                this.OnTimedEvent(sender, e);
            };
            timer.Start();
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            countdownSeconds--; // 减少一秒

            // At zero the timer stops, so the count never goes below zero.
            if (countdownSeconds == 0)
            {
                Console.WriteLine("倒计时结束！");
                ((System.Timers.Timer)sender).Stop();
            }

            // Elapsed runs off the UI thread, so the text is set through the Countdown dispatcher;
            // Invoke waits until the UI thread has applied it.
            Countdown.Dispatcher.Invoke(() =>
            {
                var time = Tools.GetTime(countdownSeconds);
                Countdown.Text = "将于" + time + "后过期";
            });

        }

        //打开权益弹窗
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Registered as "equity" so ClosePop, set as its close callback, can find and remove
            // it.
            Equity equity = new Equity();
            this.stackPanel1.RegisterName("equity", equity);
            if (!this.stackPanel1.Children.Contains(equity))
            {
                this.stackPanel1.Children.Add(equity);
            }
            equity.closeLogin = ClosePop;
        }

        /// <summary>
        /// Uses the first open MainWindow; the cast result is dereferenced, so one must exist.
        /// </summary>
        private void VipRightLookDetail(object sender, MouseButtonEventArgs e)
        {
            (Application.Current.Windows.Cast<System.Windows.Window>().FirstOrDefault(window => window is MainWindow) as MainWindow).ShowVipRight();
        }

    }
}
