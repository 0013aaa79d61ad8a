/*
 * Sends conversion events to a reporting endpoint chosen by APP.DifferentMarket. Each of the three
 * public triggers decides whether its event applies and passes an event type to Report, which
 * wraps it with the machine id.
 */
using talbeno.Api;
using talbeno.Utils;
using Newtonsoft.Json.Linq;

namespace talbeno.Common
{
    /// <summary>
    /// 渠道转化上报
    /// </summary>
    public class Advertisement
    {
        /// <summary>
        /// 首次登录
        /// </summary>
        public static void AdFirstLogin(string isFirstLogin)
        {
            if (isFirstLogin == "1")
            {
                Report("firstLogin");
            }
        }

        /// <summary>
        /// 会员到期时间变化即为支付
        /// </summary>
        public static void AdVipPay(string oldVipEndTime)
        {
            // Callers must capture vipendtime before refreshing user info; any difference from
            // that captured value, including a change to empty, is reported as a payment.
            if (UserInfo.GetSettingString("vipendtime") != oldVipEndTime)
            {
                Report("vipPay");
            }
        }

        /// <summary>
        /// 点击会员
        /// </summary>
        public static void AdClickVip()
        {
            Report("clickVip");
        }

        private static void Report(string type)
        {
            JObject param = new JObject() { { "type", type }, { "machineId", APP.MachineId } };
            // Values "1" to "5" each pick their own endpoint; any other value, including an empty
            // setting, falls to the default one.
            switch (APP.DifferentMarket)
            {
                case "1":
                    RequestApi.Xzgjweb(param);
                    break;
                case "2":
                    RequestApi.Advertisement2(param);
                    break;
                case "3":
                    RequestApi.Advertisement3(param);
                    break;
                case "4":
                    RequestApi.Advertisement4(param);
                    break;
                case "5":
                    RequestApi.AdvertisementNew(param);
                    break;
                default:
                    RequestApi.Advertisement(param);
                    break;
            }
        }
    }
}
