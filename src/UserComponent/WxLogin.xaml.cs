/*
 * A window that hosts the WeChat QR login page in a WebBrowser overlay. It builds the
 * authorization URL with a random state and suppresses script errors after each navigation. On
 * every page load it reads code and state from the current URL. When a code is present and the
 * state matches, it closes itself and passes the code to Login.GetOpenid.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using talbeno.Common;
using talbeno.Utils;
using HandyControl.Controls;

namespace talbeno.UserComponent
{
    /// <summary>
    /// WxLogin.xaml 的交互逻辑
    /// </summary>
    public partial class WxLogin : System.Windows.Window
    {
        public WxLogin()
        {
            InitializeComponent();


            WebBrowserOverlay browserOverlay = new WebBrowserOverlay(this.BdBrowser);

            WebBrowser wb = browserOverlay.WebBrowser;
            // 16 random bytes become 32 hex characters; the redirect must echo this value back
            // before a code is accepted.
            string state = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            //自己的APPID
            string loginUrl = "https://open.weixin.qq.com/connect/qrconnect?appid="
                + APP.WXAppId + "&redirect_uri=https%3a%2f%2f" + APP.WXLoginUrl + "&response_type=code&scope=snsapi_login&state=" + state + "#wechat_redirect";
            wb.Navigate(new Uri(loginUrl));
            wb.Navigated += (s, e) =>
            {
                Login.SuppressScriptErrors(wb, true);

            };
            wb.LoadCompleted += (object sender, NavigationEventArgs args) =>
            {
                string sourceUrl = wb.Source.ToString();
                //获取code值
                string resultCode = Tools.GetQueryString("code", sourceUrl);
                string resultState = Tools.GetQueryString("state", sourceUrl);
                // Pages without a code, or with a different state, are ignored and the login page
                // stays open.
                if(resultCode != string.Empty && string.Equals(resultState, state, StringComparison.Ordinal))
                {
                    this.Close();
                    Login.GetOpenid(resultCode);
                    return;
                }
            };


        }
    }
}
