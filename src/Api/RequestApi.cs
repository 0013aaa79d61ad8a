/*
 * Maps each server command to a static method that builds the endpoint URL and hands it, with a
 * command name and the caller's JObject, to one of the Request transports. The c= number in each
 * URL is the command code. requestSynth and request derive their keys from it, and requestSWyc and
 * requestSWycLiu receive the same number as their key argument. URLs on BaseUrl_mainData,
 * BaseUrl_data and BaseUrl_Tuiwen carry a version, APP.TimeStamp and APP.AppId, and the first two
 * also add APP.MachineId, while ChatUrl and PaintUrl URLs carry only v=4 and APP.AppId. Methods
 * returning Task<string> stream, so their text reaches subscribers of Request's events rather than
 * the returned value.
 */
using talbeno.Common;
using talbeno.Utils;
using HandyControl.Controls;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace talbeno.Api
{
    public class RequestApi
    {
        /// <summary>
        /// Goes through the AES path, whose key includes the 1004 read from this URL, so the c=
        /// value and the key change together. The version is fixed at 2.2 here and in SmallTools
        /// and Md5modify, while uploadFileToOss sends APP.Version.
        /// </summary>
        public static Task<JObject> GenerateMp4(JObject param)
        {
            return Request.requestSynth(APP.BaseUrl_mainData + "/wintts/tts/api/c=1004" + "&v=2.2" + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "generateMp4", param);
        }
        public static Task<JObject> SmallTools(JObject param)
        {
            return Request.requestSynth(APP.BaseUrl_mainData + "/wintts/tts/api/c=1005" + "&v=2.2" + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "smallTools", param);
        }
        public static Task<JObject> Md5modify(JObject param)
        {
            return Request.requestSynth(APP.BaseUrl_mainData + "/wintts/tts/api/c=1010" + "&v=2.2" + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "md5modify", param);
        }
        public static Task<JObject> uploadFileToOss(JObject param)
        {
            return Request.requestSynth(APP.BaseUrl_mainData + "/wintts/tts/api/c=1003" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "uploadFileToOss", param);
        }
        /// <summary>
        /// Goes through the DES path, where the key is 1064 plus four machineId characters, so a
        /// stored machineId of at least 16 characters is required. This path is /api/api.php, while
        /// the other BaseUrl_data calls use /api.php.
        /// </summary>
        public static Task<JObject> getUserWorks(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api/api.php?c=1064" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "QueryUserWorks", param);
        }

        /// <summary>
        /// The reply is null when the server answers error or the body cannot be decrypted and
        /// parsed, and the same holds for every request-based method below.
        /// </summary>
        public static Task<JObject> getBills(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1030" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "GetBills", param);
        }

        /// <summary>
        /// Goes through requestWatermark, whose fixed key ignores the 1032 in the URL and which
        /// reads ciphertext from the reply's data field. RemoveWatermark posts to the same URL with
        /// the same command name through requestSWyc instead, using token params and plain JSON
        /// replies.
        /// </summary>
        public static Task<JObject> videoParse(JObject param)
        {
            return Request.requestWatermark(APP.BaseUrl_Tuiwen + "/api/c=1032" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId, "removeWatermark", param);
        }
        public static Task<JObject> SendInvoice(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1138" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "SendInvoice", param);
        }

        public static Task<JObject> sendAuthCode(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1057" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "SendAuthCode", param);
        }

        public static Task<JObject> earnCoins(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1031" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "EarnCoins", param);
        }

        public static Task<JObject> aiLimit(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1114" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "AiLimit", param);
        }

        public static Task<JObject> thirdPartyLogin(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1090" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "ThirdPartyLogin", param);
        }

        public static Task<JObject> getPaymentInfo(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1117" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "GetPaymentInfo", param);
        }

        /// <summary>
        /// The command sent is WXPayWin, not the method name. GetPaintToken, GetCouponInfo,
        /// VideoParse and WxLoginQrcode likewise send command names that differ from their own.
        /// </summary>
        public static Task<JObject> getWXPayBarcode(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1097" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "WXPayWin", param);
        }

        public static Task<JObject> aliPayQRcode(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1143" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "AliPayQRcode", param);
        }

        public static Task<JObject> queryProductInfo(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1041" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "QueryProductInfo", param);
        }


        public static Task<JObject> GrayControl(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1145" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "GrayControl", param);
        }


        public static Task<JObject> SendAdvice(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1112" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "SendAdvice", param);
        }

        public static Task<JObject> GetCouponInfo(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1076" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "CouponInfo", param);
        }


        /// <summary>
        /// Posts param unchanged to APP.WycUrl, with no command name, wrapping or encryption.
        /// </summary>
        public static Task<JObject> WycApi(JObject param)
        {
            return Request.requestWyc(APP.WycUrl, param);
        }
        /// <summary>
        /// A non-streaming call where the parsed reply is returned directly and 1009 feeds the DES
        /// key.
        /// </summary>
        public static Task<JObject> ChatApi(JObject param)
        {
            return Request.requestSWyc(APP.ChatUrl + "c=1009" + "&v=4" + "&a=" + APP.AppId, "magicChat", param, "1009");
        }
        public static Task<JObject> GetDictInfo(JObject param)
        {
            return Request.requestSWyc(APP.ChatUrl + "c=1018" + "&v=4" + "&a=" + APP.AppId, "getDictInfo", param, "1018");
        }
        /// <summary>
        /// A streaming call where 1012 routes every chunk to Request.MyEvent1012. The task ends
        /// with an empty string when stopped or on an error line, and with null at the end of the
        /// stream.
        /// </summary>
        public static Task<string> BdStream(JObject param)
        {
            return Request.requestSWycLiu(APP.ChatUrl + "c=1012" + "&v=4" + "&a=" + APP.AppId, "bdStream", param, "1012");
        }

        /// <summary>
        /// 1020 is not one of the dedicated event keys, so its chunks go to Request.MyEvent, as do
        /// those of PseudoMaxBd under 1019.
        /// </summary>
        public static Task<string> PseudoBd(JObject param)
        {
            return Request.requestSWycLiu(APP.ChatUrl + "c=1020" + "&v=4" + "&a=" + APP.AppId, "pseudoBd", param, "1020");
        }
        public static Task<string> PseudoMaxBd(JObject param)
        {
            return Request.requestSWycLiu(APP.ChatUrl + "c=1019" + "&v=4" + "&a=" + APP.AppId, "pseudoMaxBd", param, "1019");
        }
        /// <summary>
        /// Uses the same ChatUrl but not the streaming transport, so the reply comes back as a
        /// JObject instead of through events.
        /// </summary>
        public static Task<JObject> PseudoAzure(JObject param)
        {
            return Request.requestSWyc(APP.ChatUrl + "c=1007" + "&v=4" + "&a=" + APP.AppId, "pseudoAzure", param, "1007");
        }
        public static Task<JObject> PseudoMaxAzure(JObject param)
        {
            return Request.requestSWyc(APP.ChatUrl + "c=1008" + "&v=4" + "&a=" + APP.AppId, "pseudoMaxAzure", param, "1008");
        }

        /// <summary>
        /// Chunks from this stream go to Request.MyEvent1013.
        /// </summary>
        public static Task<string> BdStreamNew(JObject param)
        {
            return Request.requestSWycLiu(APP.ChatUrl + "c=1013" + "&v=4" + "&a=" + APP.AppId, "bdStreamNew", param, "1013");
        }
        /// <summary>
        /// Chunks from this stream go to Request.MyEvent1038.
        /// </summary>
        public static Task<string> MagicChatStream(JObject param)
        {
            return Request.requestSWycLiu(APP.ChatUrl + "c=1038" + "&v=4" + "&a=" + APP.AppId, "magicChatStream", param, "1038");
        }
        /// <summary>
        /// Uses the BaseUrl_data request transport and machineId-based key, unlike the other paint
        /// calls, which go to PaintUrl through requestSWyc.
        /// </summary>
        public static Task<JObject> GetPaintToken(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1106" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "MixAuthToken", param);
        }
        public static Task<JObject> GetFreeTimes(JObject param)
        {
            return Request.requestSWyc(APP.PaintUrl + "c=1016" + "&v=4" + "&a=" + APP.AppId, "getFreeTimes", param, "1016");
        }
        /// <summary>
        /// A type of 0 sends aiImage under c=1013. Every other value, negatives included, sends
        /// imgToImg under c=1017, each with the matching key.
        /// </summary>
        public static Task<JObject> AiImage(JObject param, int type)
        {
            if (type == 0)
            {
                return Request.requestSWyc(APP.PaintUrl + "c=1013" + "&v=4" + "&a=" + APP.AppId, "aiImage", param, "1013");

            }
            else
            {
                return Request.requestSWyc(APP.PaintUrl + "c=1017" + "&v=4" + "&a=" + APP.AppId, "imgToImg", param, "1017");

            }
        }
        /// <summary>
        /// Every advertisement variant posts unencrypted through requestAdvertisement with the
        /// command Advertisement and differs only in base URL. No c= or query parameters are
        /// appended.
        /// </summary>
        public static Task<JObject> Advertisement(JObject param)
        {
            return Request.requestAdvertisement(APP.BaseUrl_advertisement, "Advertisement", param);
        }
        public static Task<JObject> Advertisement2(JObject param)
        {
            return Request.requestAdvertisement(APP.BaseUrl_advertisement2, "Advertisement", param);
        }
        public static Task<JObject> Advertisement3(JObject param)
        {
            return Request.requestAdvertisement(APP.BaseUrl_advertisement3, "Advertisement", param);
        }
        public static Task<JObject> Advertisement4(JObject param)
        {
            return Request.requestAdvertisement(APP.BaseUrl_advertisement4, "Advertisement", param);
        }
        public static Task<JObject> AdvertisementNew(JObject param)
        {
            return Request.requestAdvertisement(APP.BaseUrl_NewAdvertisement, "Advertisement", param);
        }

        /// <summary>
        /// Uses the same unencrypted transport but sends the command xzgj-web.
        /// </summary>
        public static Task<JObject> Xzgjweb(JObject param)
        {
            return Request.requestAdvertisement(APP.BaseUrl_advertisement360, "xzgj-web", param);
        }

        /// <summary>
        /// Uses the same requestSWyc transport as ChatApi, here under c=1002 with the command chat.
        /// </summary>
        public static Task<JObject> Chat(JObject param)
        {
            return Request.requestSWyc(APP.ChatUrl + "c=1002" + "&v=4" + "&a=" + APP.AppId, "chat", param, "1002");
        }

        /// <summary>
        /// A null reply means the server answered error or the body could not be decrypted, and
        /// network failures surface as exceptions instead.
        /// </summary>
        public static Task<JObject> UserLogout(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1166" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "UserLogout", param);
        }


        public static Task<JObject> RemoveWatermark(JObject param)
        {
            return Request.requestSWyc(APP.BaseUrl_Tuiwen + "/api/c=1032" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId, "removeWatermark", param, "1032");
        }

        /// <summary>
        /// Sends the command videoTrans, unlike the lowercase videoParse. GetTransResult uses the
        /// same transport and base URL under c=1053.
        /// </summary>
        public static Task<JObject> VideoParse(JObject param)
        {
            return Request.requestSWyc(APP.BaseUrl_Tuiwen + "/api/c=1054" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId, "videoTrans", param, "1054");
        }

        public static Task<JObject> GetTransResult(JObject param)
        {
            return Request.requestSWyc(APP.BaseUrl_Tuiwen + "/api/c=1053" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId, "getTransResult", param, "1053");
        }

        /// <summary>
        /// The login helpers here and below all use the request transport, so each needs the stored
        /// machineId to build its key.
        /// </summary>
        public static Task<JObject> ScanLogin(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1168" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "ScanLogin", param);
        }

        public static Task<JObject> GetWxLoginInfo(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1136" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "GetWxLoginInfo", param);
        }
        public static Task<JObject> WxLoginQrcode(JObject param)
        {
            return Request.request(APP.BaseUrl_data + "/api.php?c=1154" + "&v=" + APP.Version + "&t=" + APP.TimeStamp + "&a=" + APP.AppId + "&d=" + APP.MachineId, "WxLoginQrcodeV2", param);
        }
    }
}
