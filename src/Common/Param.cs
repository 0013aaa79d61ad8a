/*
 * Builds the request envelope from the command, the userid and sid read from settings on each
 * call, and the parameters; a null param becomes an empty object.
 */
using talbeno.Utils;
using Newtonsoft.Json.Linq;

namespace talbeno.Common
{
    /// <summary>
    /// 请求参数封装
    /// </summary>
    public class Param
    {
        public static JObject requestParam(string cmd, JObject param)
        {
            return new JObject()
            {
                { "cmd", cmd },
                { "userid", UserInfo.GetSettingString("userid") },
                { "sid", UserInfo.GetSettingString("sid") },
                { "param", param ?? new JObject() }
            };
        }

        public static JObject requestParamWithToken(string cmd, JObject param)
        {
            JObject o = requestParam(cmd, param);
            // requestParam never sets "token", so Add meets no duplicate key.
            o.Add("token", APP.PaintingToken);
            return o;
        }
    }
}
