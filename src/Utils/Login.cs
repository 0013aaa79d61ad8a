/*
 * Runs WeChat sign-in and refreshes the user's account state in the main window. GetOpenid
 * exchanges an OAuth code for an access token, and getUserName fetches the profile. ThirdLogin
 * sends the profile to the app's backend, stores the returned session, then awaits GetUserInfo.
 * GetUserInfo refreshes quotas into APP fields and starts GetToken, which starts GetTime. Several
 * steps are async void and are started without being awaited, so callers never see their
 * exceptions. The loading overlay shown at the start is hidden on each failure path and at the end
 * of GetUserInfo.
 */
using talbeno.Api;
using talbeno.Common;
using HandyControl.Controls;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using static QRCoder.PayloadGenerator;
using System.Windows.Controls;

namespace talbeno.Utils
{
    class Login
    {
        /// <summary>
        /// Looked up on every access by scanning the open windows. It is null when no MainWindow is
        /// open, and every method here uses it, so they must only run while a MainWindow exists.
        /// </summary>
        static MainWindow mainWindow => System.Windows.Application.Current.Windows.Cast<System.Windows.Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        /// <summary>
        /// 获取用户openid
        /// </summary>
        /// <returns></returns>
        /// 

        public static async void GetOpenid(String code)
        {
            HttpClient client = new HttpClient();
            mainWindow._loading.Visibility = Visibility.Visible;
            mainWindow._loading.TextBox.Text = "正在登录";
            // APP.WXAppId and APP.WXAppKey identify the app to the OAuth endpoint, and code is the
            // authorization code passed in by the caller.
            String url_openid = "https://api.weixin.qq.com/sns/oauth2/access_token?appid=" + APP.WXAppId + "&secret=" + APP.WXAppKey + "&code=" + code + "&grant_type=authorization_code";
            HttpResponseMessage response = await client.GetAsync(url_openid);
            // GetAsync buffers the whole body by default, so .Result returns without waiting on
            // the network. A reply without access_token, such as an error object, is treated as a
            // failed login.
            JObject resultjson = JObject.Parse(response.Content.ReadAsStringAsync().Result);
            if (null == resultjson["access_token"])
            {
                Growl.Info("登录失败，请联系客服或稍后重试", "");
                mainWindow._loading.Visibility = Visibility.Collapsed;
                return;
            }
            // getUserName is async void and is not awaited, so GetOpenid returns before the
            // profile is fetched.
            getUserName((String)resultjson["openid"], (String)resultjson["access_token"]);
        }
        //获取用户昵称
        private static async void getUserName(String openid, String access_token)
        {
            HttpClient client = new HttpClient();
            String url_userinfo = "https://api.weixin.qq.com/sns/userinfo?access_token=" + access_token + "&openid=" + openid;
            HttpResponseMessage response = await client.GetAsync(url_userinfo);
            var resultjson = response.Content.ReadAsStringAsync().Result;

            // The raw profile JSON is passed on unparsed; ThirdLogin parses it.
            ThirdLogin(resultjson);
        }
        //第三方平台登录
        public static async void ThirdLogin(String result)
        {

            JObject userJson = JObject.Parse(result);
            // Name and avatar are saved to settings, encrypted by UserInfo, before the backend
            // call, so they persist even if that call reports failure.
            UserInfo.UpdateSettingString("userName", userJson["nickname"].ToString());
            UserInfo.UpdateSettingString("userImage", userJson["headimgurl"].ToString());
            // Maps WeChat profile fields to backend fields. Every indexed field must be present or
            // ToString throws, and unionid is sent as both authunionid and authpassword.
            var json = new JObject()
                {
                    {"name",userJson["nickname"].ToString()},{"photo",userJson["headimgurl"].ToString()},
                    { "sex" ,userJson["sex"].ToString()},{ "authtype" ,"weixin"},{ "city" ,userJson["city"].ToString()},
                    { "province" ,userJson["province"].ToString()},{ "authunionid" ,userJson["unionid"].ToString()},
                    { "area" ,userJson["country"].ToString()}, {"authpassword",userJson["unionid"].ToString()},
                    {"authname",userJson["nickname"].ToString()}
                };
            JObject info = await RequestApi.thirdPartyLogin(json);
            // Status "0" means success; any other value shows descinfo and stops the chain.
            if (info["status"].ToString() != "0")
            {
                System.Windows.MessageBox.Show((string)info["descinfo"]);
                mainWindow._loading.Visibility = Visibility.Collapsed;
                return;
            }
            APP.UserId = info["userid"].ToString();
            UserInfo.UpdateSettingString("sid", info["sid"].ToString());
            // userid must be stored before GetUserInfo, because GetToken, reached through it,
            // reads the stored userid and skips the request when it is empty.
            UserInfo.UpdateSettingString("userid", info["userid"].ToString());
            Advertisement.AdFirstLogin((string)info["isFirstLogin"]);
            await GetUserInfo();
        }
        /// <summary>
        /// 获取用户信息
        /// </summary>
        public static async Task<JObject> GetUserInfo()
        {
            // The old VIP end time is read before the refresh so that AdVipPay receives the value
            // from before this call.
            var vipendtime_old = UserInfo.GetSettingString("vipendtime");
           JObject result= await RequestApi.getPaymentInfo(null);
            if (result!=null &&result["status"].ToString().Equals("0"))
            {
                UserInfo.UpdateSettingString("userid", result["userid"].ToString());
                UserInfo.UpdateSettingString("vipendtime", result["vipendtime"].ToString());
                UserInfo.UpdateSettingString("vipStatus", result["vipStatus"].ToString());
                APP.Coins = result["coins"].ToString();
                // Limits that print as "null" are stored as "0" so they stay numeric text; the
                // used counts below are copied as they are.
                APP.Originallimit = result["originallimit"].ToString()=="null"? "0": result["originallimit"].ToString();
                APP.Seniorlimit = result["seniorlimit"].ToString() == "null" ? "0" : result["seniorlimit"].ToString();
                APP.Ailimit = result["ailimit"].ToString() == "null" ? "0" : result["ailimit"].ToString();
                APP.Ainum= result["ainum"].ToString();
                APP.Seniornum = result["seniornum"].ToString();
                 APP.Originalnum= result["originalnum"].ToString();
                  // GetToken is async void, so changeLoginStatus runs right after it starts, not
                  // after the token or the remaining count arrive.
                  GetToken();
                  mainWindow.changeLoginStatus();
                
            }
            // Runs on both a successful and a failed status, so the overlay is hidden and AdVipPay
            // is called in either case.
            mainWindow._loading.Visibility = Visibility.Collapsed;
            Advertisement.AdVipPay(vipendtime_old);
            return result;
        }
        /// <summary>
        /// 获取token
        /// </summary>
        /// 

        public static async void GetToken()
        {
            // Skips the request when no user id has been stored, as before any login.
            if (UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                return;
            }
            var json = await RequestApi.GetPaintToken(null);
            if (json["access_token"] != null)
            {
                APP.PaintingToken = json["access_token"].ToString();
                GetTime();
            }
          
        }
        /// <summary>
        /// 剩余次数
        /// </summary>
        /// <returns></returns>
        public static async void GetTime()
        {

            JObject result = await RequestApi.GetFreeTimes(null);
            // This endpoint signals success with code "200" and puts the count under data.results,
            // unlike the status "0" used by the other calls.
            if (result!= null && (string)result["code"] == "200")
            {
                APP.PaintingNum = ((JObject)result["data"])["results"].ToString();
                mainWindow.GetTimeAfter();
            }
        }
        /// <summary>
        /// type  1 原创  2 高级模型
        /// </summary>
        /// <param name="type"></param>
        public static async void Reduce(string type)
        {
            var json = new JObject()
                {
                    { "type" ,type}
                };
            // Reports one use of the given type. On success GetUserInfo re-reads quotas without
            // being awaited. A failed status shows "---" and a null response shows "+++".
            JObject info = await RequestApi.aiLimit(json);
            if (info != null)
            {
                if (info["status"].ToString().Equals("0"))
                {
                    GetUserInfo();
                }
                else
                {
                    Growl.Warning("---", "");
                }
            }
            else
            {
                Growl.Warning("+++", "");
            }
        }

        public static void SuppressScriptErrors(System.Windows.Controls.WebBrowser wb, bool Hide)
        {
            // Uses reflection to read the WPF WebBrowser's private _axIWebBrowser2 field, the
            // underlying ActiveX browser, and sets its Silent property, which hides script error
            // dialogs when Hide is true. The field is null until the control has created its
            // browser, and both null checks make the call do nothing then.
            FieldInfo fiComWebBrowser = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null)
                return;
            object objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null)
                return;
            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
        }

    }
}
