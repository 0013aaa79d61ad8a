/*
 * Sends commands to remote HTTP endpoints and returns their replies, through transports that
 * differ in cipher, key and reply shape. All transports but requestWyc first wrap the caller's
 * params with a command name via Param, then serialize and post them. Keys come from the URL's c=
 * value or a passed key, sometimes mixed with characters of the stored machineId setting, and the
 * transports that decrypt a reply use that same key. requestSWycLiu reads a streamed reply line by
 * line and pushes each piece through TriggerEvent, which routes it to one of four static events by
 * key.
 */
using HandyControl.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using talbeno.Common;
using talbeno.Utils;

namespace talbeno.Api
{
    public class Request
    {
        /// <summary>
        /// The AES key is a fixed prefix, then the URL's c= value, then every fourth character of
        /// machineId from index 0. For a URL containing c=1004&amp; and a 32-character machineId,
        /// that is 1004 plus the 8 characters at indices 0, 4, ..., 28. The reply must be JSON
        /// whose data field holds ciphertext under that key, and the decrypted text is what gets
        /// parsed and returned.
        /// </summary>
        public static async Task<JObject> requestSynth(string requestUrl, string cmd, JObject param)
        {
            JObject o = Param.requestParam(cmd, param);
            var httpClient = new HttpClient();
            string json = JsonConvert.SerializeObject(o);
            // This is the text between the first c= and the next &. A URL without c= makes the
            // index throw.
            string key = requestUrl.Split("c=")[1].Split("&")[0];
            String machineId = "";
            String aeskey = "";
            // With no stored id, a dashless 32-hex-digit GUID is created and saved, so later calls
            // derive the same key. request reads this same setting and needs it to be present.
            if (UserInfo.GetSettingString("machineId").Length > 0)
            {
                machineId = UserInfo.GetSettingString("machineId");
            }
            else
            {
                machineId = System.Guid.NewGuid().ToString("N");
                UserInfo.UpdateSettingString("machineId",machineId);
            }
            for (int i = 0; i < machineId.Length; i += 4)
            {
                aeskey += machineId[i];
            }
            var content = new StringContent(AesUtil.Encrypt(json, "winp" + key+ aeskey), Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync(requestUrl, content);
            var strData = response.Content.ReadAsStringAsync().Result;
            return JObject.Parse(AesUtil.Decrypt(JObject.Parse(strData)["data"].ToString(), "winp" + key + aeskey));
        }
        /// <summary>
        /// The DES key is the URL's c= value followed by the machineId characters at indices 3, 7,
        /// 11 and 15, so machineId needs at least 16 characters. For c=1030 and a machineId
        /// starting 0123456789abcdef, the key is 1030 followed by 37bf. The whole reply body is
        /// ciphertext, and a decrypted value of error shows a notification and yields null.
        /// </summary>
        public static async Task<JObject> request(string requestUrl, string cmd, JObject param)
        {
            JObject x = Param.requestParam(cmd, param);
            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromMinutes(3);


            string json = JsonConvert.SerializeObject(x);
            string machineId = UserInfo.GetSettingString("machineId");
            string machineKey = machineId[3].ToString() + machineId[7].ToString() + machineId[11].ToString() + machineId[15].ToString();
            string key = requestUrl.Split("c=")[1].Split("&")[0]+ machineKey;
            var content = new StringContent(DesUtil.Encrypt(json, key), Encoding.UTF8, "text/html");
            JObject data = null;
            // The post sits outside the try, so network errors and the 3-minute timeout reach the
            // caller, while decrypt or parse failures return null.
            var response = await httpClient.PostAsync(requestUrl, content);
            try
            {
                string strdata = DesUtil.Decrypt(response.Content.ReadAsStringAsync().Result, key);
                
                if (strdata != "error")
                {
                    data = JsonConvert.DeserializeObject(strdata) as JObject; 
                }
                else
                {
                    Growl.Info("服务器请求失败");
                }
                return data;

            }
            catch
            {
                return data;
            }
            
        }

        /// <summary>
        /// Works like request, but the DES key is fixed and ignores both the URL and machineId. The
        /// ciphertext is read from the reply's data field, as in requestSynth, and error handling
        /// matches request.
        /// </summary>
        public static async Task<JObject> requestWatermark(string requestUrl, string cmd, JObject param)
        {
            JObject x = Param.requestParam(cmd, param);
            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromMinutes(3);

            
            string json = JsonConvert.SerializeObject(x);

            string key = "sqx1032"+"w";
            var content = new StringContent(DesUtil.Encrypt(json, key), Encoding.UTF8, "application/json");
            JObject data = null;
            var response = await httpClient.PostAsync(requestUrl, content);
            try
            {
                string thisdata = JObject.Parse(response.Content.ReadAsStringAsync().Result)["data"].ToString();
                string strdata = DesUtil.Decrypt(thisdata, key);
                if (strdata != "error")
                {
                    data = JsonConvert.DeserializeObject(strdata) as JObject;
                }
                else
                {
                    Growl.Info("服务器请求失败");
                }
                return data;
            }
            catch
            {
                return data;
            }
            
        }

        public static async Task<JObject> requestAdvertisement(string requestUrl, string cmd, JObject param)
        {
            JObject o = Param.requestParam(cmd, param);
            var httpClient = new HttpClient();
            string json = JsonConvert.SerializeObject(o);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync(requestUrl, content);
            var strData = response.Content.ReadAsStringAsync().Result;
            return null;
        }
        /// <summary>
        /// Posts param itself, with no Param wrapping or encryption, and parses the plain reply. A
        /// top-level array or scalar yields null through as JObject.
        /// </summary>
        public static async Task<JObject> requestWyc(string requestUrl, JObject param)
        {
            var httpClient = new HttpClient();
            string json = JsonConvert.SerializeObject(param);
            var content = new StringContent(json, Encoding.UTF8, "text/html");
            var response = await httpClient.PostAsync(requestUrl, content);
            var strData = response.Content.ReadAsStringAsync().Result;
            JObject data = null;
            if (strData != null)
            {
                data = JsonConvert.DeserializeObject(strData) as JObject;
            }
            else
            {
                Growl.Info("服务器请求失败");
            }
            return data;
        }
        /// <summary>
        /// DES-encrypts the token-wrapped params under a fixed prefix, the passed key and a fixed
        /// suffix. The reply is not decrypted but parsed as plain JSON, and only the literal body
        /// error gives the notification and null.
        /// </summary>
        public static async Task<JObject> requestSWyc(string requestUrl, string cmd, JObject param,string key)
        {
            JObject o = Param.requestParamWithToken(cmd, param);
            var httpClient = new HttpClient();
            string json = JsonConvert.SerializeObject(o);
           
             var content = new StringContent(DesUtil.Encrypt(json, "sqx" + key+"w"), Encoding.UTF8, "application/json");
           
            var response = await httpClient.PostAsync(requestUrl, content);

            var strData = response.Content.ReadAsStringAsync().Result;
            JObject data = null;
            if (strData!= "error")
            {
                data = JsonConvert.DeserializeObject(strData) as JObject;
            }
            else
            {
                Growl.Info("服务器请求失败");
            }
            return data;
        }
        /// <summary>
        /// These events receive streamed text from requestSWycLiu. MyEvent gets every key except
        /// 1012, 1013 and 1038, for example 1019 and 1020.
        /// </summary>
        public static event MyDelegate MyEvent;
        public static event MyDelegate MyEvent1012;
        public static event MyDelegate MyEvent1013;
        public static event MyDelegate MyEvent1038;

        // 触发事件的方法
        public static void TriggerEvent(string message, string key)
        {
            Request.OnMyEvent(message, key);

        }

        // 在该处理方法中处理事件
        public static void OnMyEvent(string message, string key)
        {
            if (key == "1012")
            {
                Request.MyEvent1012?.Invoke(message);
            }
            else if (key == "1013")
            {
                Request.MyEvent1013?.Invoke(message);
            }
            else if (key == "1038")
            {
                Request.MyEvent1038?.Invoke(message);
            }
            else
            {
                Request.MyEvent?.Invoke(message);
            }
        }

        /// <summary>
        /// Shared across calls by requestSWycLiu. The other methods each create a local httpClient
        /// that hides this field.
        /// </summary>
        public static HttpClient httpClient = new HttpClient();
        /// <summary>
        /// The streamed text reaches callers only through events. The method returns an empty
        /// string when stopped through APP.BreakOutput or after an error or flagged line, and null
        /// when the stream ends.
        /// </summary>
        public static async Task<string> requestSWycLiu(string requestUrl, string cmd, JObject param, string key)
        {
            // Reset before sending, so a 0 written while the stream runs stops this call at the
            // next line read.
            APP.BreakOutput = "1";

            JObject o = Param.requestParamWithToken(cmd, param);

            var content = new StringContent(DesUtil.Encrypt(JsonConvert.SerializeObject(o), "sqx" + key + "w"), Encoding.UTF8, "application/json");

            var request = new HttpRequestMessage(HttpMethod.Post, requestUrl)
            {
                Content = content
            };
            using var response = await httpClient.SendAsync(request,
                HttpCompletionOption.ResponseHeadersRead);
            using Stream stream = await response.Content.ReadAsStreamAsync();

            using StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            String line;
            while ((line = await reader.ReadLineAsync()) != null)
            {

                if (APP.BreakOutput == "0")
                {
                    return "";
                }
                if (line != "")
                {
                    JObject data = null;
                    // Lines carrying the server-sent-events data: prefix lose those 5 characters,
                    // and other lines are parsed whole.
                    if (line.StartsWith("data:"))
                    {
                        data = JsonConvert.DeserializeObject(line.Substring(5)) as JObject;
                    }
                    else
                    {
                        data = JsonConvert.DeserializeObject(line) as JObject;
                    }
                    // A code other than 200 ends the call after sending the message, or
                    // data.outputContent if the message is empty, with a trailing |. For example,
                    // an empty message with outputContent abc sends abc|.
                    if (data["code"].ToString() != "200")
                    {
                        string str = data["message"].ToString();
                        if (str.Length > 0)
                        {
                            TriggerEvent(str + "|", key);
                        }
                        else
                        {
                            TriggerEvent(data["data"]["outputContent"].ToString() + "|", key);
                        }
                        return "";
                    }
                    else if (data["code"].ToString() == "200" && data["message"].ToString() != "SUCCESS")
                    {
                        JObject sensitive = JsonConvert.DeserializeObject(data["message"].ToString()) as JObject;
                        TriggerEvent(sensitive["illegalTexts"][0].ToString() + "\n" + sensitive["result"].ToString() + "\n" + data["data"]["results"][0].ToString() + "|", key);
                        return "";
                    }
                    else
                    {
                        // A normal chunk is forwarded as-is and reading continues. Empty data
                        // sends a lone | without stopping.
                        string strdata = data["data"].ToString();
                        if (strdata == "")
                        {
                            TriggerEvent("|", key);
                        }
                        else
                        {
                            TriggerEvent(strdata, key);
                        }

                    }
                }

            }
            return null;
        }

        /// <summary>
        /// substring is used as a case-insensitive regular expression, so characters such as . or *
        /// act as pattern syntax, and a single match already returns true.
        /// </summary>
        public static bool HasDuplicateSubstring(string str, string substring)
        {
            Regex regex = new Regex(substring, RegexOptions.IgnoreCase);
            return regex.Matches(str).Count > 0;
        }

        public string Pos { get; set; }

    }

}
