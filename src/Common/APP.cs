/*
 * Holds process-wide settings and service addresses as static fields that the rest of the program
 * reads and writes directly. When the type first initializes, the field initializers run in order,
 * so DifferentMarket and UserId are read from stored settings once. The static constructor then
 * derives every service URL from the ServerAddress app setting through UseServer. Counters such as
 * Coins start at "0" until other code overwrites them, while TimeStamp and MachineId are computed
 * on each read rather than stored.
 */
using talbeno.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;

namespace talbeno.Common
{
    /// <summary>
    /// 全局共享数据
    /// </summary>
    public class APP
    {
        public static string AppName = "talbeno";
        public static string AppId = "1001";
        public static string Version = "1.0.0";
        public static string CompanyName = "示例科技";
        public static string DifferentMarket = UserInfo.GetSettingString("DifferentMarket");

        /// <summary>
        /// Read once at type initialization, so later changes to the stored userid setting don't
        /// reach this field; Param.requestParam instead reads the setting on each call.
        /// </summary>
        public static string UserId = UserInfo.GetSettingString("userid");
        /// <summary>
        /// Quota and count values are kept as strings; AiQuizCon compares Coins with "0" to decide
        /// whether a non-member may still ask.
        /// </summary>
        public static string Coins = "0";
        public static string Ailimit = "0";
        public static string Ainum = "0";
        public static string Seniorlimit = "0";
        public static string Seniornum = "0";
        public static string Originallimit = "0";
        public static string Originalnum = "0";
        public static string PaintingNum = "0";
        public static string PaintingToken = "";
        /// <summary>
        /// 优惠券金额，空为无优惠券
        /// </summary>
        public static string Coupon = "";

        public static string ShowType = "1";
        /// <summary>
        /// "0" 中断流式输出
        /// </summary>
        public static string BreakOutput = "0";
        /// <summary>
        /// 伪原创文章类型 TypeModel.Id，ArticleString 为其名称
        /// </summary>
        public static string ChangeType = "0";
        public static string ArticleString = "通用";
        public static JArray OriSetArray = new JArray();

        public static string LogoImage = "/Assets/images/logo.png";
        public static string SmallImage = "/Assets/images/applet.png";
        public static string WebAIWrite = "https://www.talbeno.example/";
        public static string WXAppId = "YOUR_WX_APP_ID";
        public static string WXAppKey = "YOUR_WX_APP_KEY";
        public static string WXLoginUrl = "YOUR_WX_LOGIN_URL";
        public static string TxRecordID = "YOUR_TX_SECRET_ID";
        public static string TxRecordKey = "YOUR_TX_SECRET_KEY";

        public static string BaseUrl_data;
        public static string BaseUrl_mainData;
        public static string ChatUrl;
        public static string PaintUrl;
        public static string WycUrl;
        public static string BaseUrl_Tuiwen;
        public static string BaseUrl_advertisement;
        public static string BaseUrl_advertisement2;
        public static string BaseUrl_advertisement3;
        public static string BaseUrl_advertisement4;
        public static string BaseUrl_advertisement360;
        public static string BaseUrl_NewAdvertisement;

        static APP()
        {
            // If ServerAddress is missing, the value is null, and C# concatenation treats null as
            // empty, so the URLs become bare paths such as "/data".
            UseServer(ConfigurationManager.AppSettings["ServerAddress"]);
        }

        /// <summary>
        /// 由服务器地址生成各服务地址
        /// </summary>
        public static void UseServer(string server)
        {
            // Each address is the server string plus a fixed suffix: with a server S, ChatUrl
            // becomes S + "/chat/api/". Calling UseServer again overwrites all twelve addresses
            // together.
            BaseUrl_data = server + "/data";
            BaseUrl_mainData = server + "/main";
            ChatUrl = server + "/chat/api/";
            PaintUrl = server + "/paint/api/";
            WycUrl = server + "/wyc";
            BaseUrl_Tuiwen = server + "/tuiwen/tts";
            BaseUrl_advertisement = server + "/ad/0";
            BaseUrl_advertisement2 = server + "/ad/2";
            BaseUrl_advertisement3 = server + "/ad/3";
            BaseUrl_advertisement4 = server + "/ad/4";
            BaseUrl_advertisement360 = server + "/ad/360";
            BaseUrl_NewAdvertisement = server + "/ad/new";
        }

        /// <summary>
        /// 当前时间戳（秒）
        /// </summary>
        public static string TimeStamp
        {
            // Recomputed on every read as whole seconds since the Unix epoch, in decimal text.
            get { return DateTimeOffset.Now.ToUnixTimeSeconds().ToString(); }
        }

        /// <summary>
        /// 机器码，为空时生成并保存
        /// </summary>
        public static string MachineId
        {
            get
            {
                string machineId = UserInfo.GetSettingString("machineId");
                // An empty stored value means there is no id yet. A new GUID in "N" format (32 hex
                // digits, no hyphens) is then generated and persisted, so later reads return the
                // same id.
                if (machineId.Length == 0)
                {
                    machineId = System.Guid.NewGuid().ToString("N");
                    UserInfo.UpdateSettingString("machineId", machineId);
                }
                return machineId;
            }
        }
    }
}
