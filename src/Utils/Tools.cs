/*
 * Gathers helpers used across the UI: Chinese script conversion, remote text moderation,
 * query-string lookup, number and duration formatting, picking and uploading an image, and seconds
 * left in the day. The methods share no state. Settings and app-wide values come from UserInfo and
 * APP, and image upload goes through AliyunOssUtil.
 */
using talbeno.Common;
using Baidu.Aip.ContentCensor;
using HandyControl.Controls;
using Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter;
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace talbeno.Utils
{
    class Tools
    {
        /// <summary>
        /// Declared with ShowCommands for nShowCmd so callers pass a named window state.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        /// <summary>
        /// 繁简转换
        /// </summary>
        /// <param name="type">0.繁转简，1.简转繁</param>
        public static string StringConvert(string x, int type)
        {
            string result = string.Empty;
            // Any type other than 0 or 1 leaves the result empty instead of throwing.
            switch (type)
            {
                case 0:
                    result = ChineseConverter.Convert(x, ChineseConversionDirection.TraditionalToSimplified);
                    break;
                case 1:
                    result = ChineseConverter.Convert(x, ChineseConversionDirection.SimplifiedToTraditional);
                    break;
            }
            return result;
        }

        /// <summary>
        /// 文本检测
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string TextCheck(string text)
        {
            var apikey = "YOUR_BAIDU_API_KEY";
            var secretKey =  "YOUR_BAIDU_SECRET_KEY";
            // A DifferentMarket value of "0", which GetSettingString returns as stored, switches
            // to the second credential pair. Any other value, including empty, uses the first
            // pair.
            if (UserInfo.GetSettingString("DifferentMarket") == "0")
            {
                apikey = "YOUR_BAIDU_API_KEY_2";
                secretKey =  "YOUR_BAIDU_SECRET_KEY_2";
            }
            var content_client = new TextCensor(apikey, secretKey);
            // The timeout is in milliseconds, so this synchronous call can block the caller for up
            // to 60 seconds.
            content_client.Timeout = 60000;
            dynamic result_content = content_client.TextCensorUserDefined(text);
            // Returns the moderation service's conclusionType as text; a reply without that field
            // throws here.
            return result_content["conclusionType"].ToString();
        }

        /// <summary>
        /// 页面跳转传参
        /// </summary>
        /// <param name="name"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetQueryString(string name, string url)
        {
            // Matches name=value pairs separated by &. Group 2 is the name (word characters only)
            // and group 3 is the value up to the next &. For "page?a=1&b=2", name "b" returns "2".
            // The first matching name wins, values are not URL-decoded, and "" means not found.
            Regex reg = new Regex(@"(^|&)?(\w+)=([^&]+)(&|$)?", RegexOptions.Compiled);
            foreach (Match item in reg.Matches(url))
            {
                if (item.Result("$2").Equals(name))
                {
                    return item.Result("$3");
                }
            }
            return "";
        }
        /// <summary>
        /// 取整
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>

        public static int GetInt(string price)
        {
            // Truncates toward zero by dropping everything after the first dot: "12.99" gives 12
            // and "-3.7" gives -3. Text that is not an integer before the dot throws
            // FormatException.
            if (price.Contains("."))
            {
                return int.Parse(price.Split(".")[0]);
            }
            return int.Parse(price);
         }

        /// <summary>
        /// 秒转时间00:00:00
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        public static string GetTime(int duration)
        {
            // Hours is only the hour component, so whole days are dropped: 3725 gives 01:02:05,
            // 125 gives 00:02:05, 59 gives 00:00:59, and 90000 (one day, one hour) gives 01:00:00.
            var time = new TimeSpan(0, 0, duration);
            var durationTime = "";
            if (time.Hours > 0)
            {
                durationTime = string.Format("{0:00}", time.Hours) + ":" + string.Format("{0:00}", time.Minutes) + ":" + string.Format("{0:00}", time.Seconds);
            }
            if (time.Hours == 0 && time.Minutes > 0)
            {
                durationTime = "00:" + string.Format("{0:00}", time.Minutes) + ":" + string.Format("{0:00}", time.Seconds);
            }
            if (time.Hours == 0 && time.Minutes == 0)
            {
                durationTime = "00:00:" + string.Format("{0:00}", time.Seconds);
            }
            return durationTime;
        }
        /// <summary>
        /// 上传图片
        /// </summary>
        /// <returns></returns>
        public static string UploadImage()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Title = APP.AppName + "-选择图片";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "图片|*.png;*.jpg;*.jpeg";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                Growl.Info("图片上传中", "");
                var fileName = openFileDialog.FileName;
                var now = DateTime.Now;
                // The object key is web2/winImage/year/month/day/ followed by the user id, the
                // Unix seconds and the file extension; month and day are not zero-padded, so month
                // 3 gives /3/. The upload runs synchronously, and the returned text is the
                // presigned URL.
                var url = AliyunOssUtil.upload("web2/winImage/"+ now.Year.ToString()+"/"+ now.Month.ToString()+"/"+ now.Day.ToString()+"/" + APP.UserId + System.DateTimeOffset.Now.ToUnixTimeSeconds() + System.IO.Path.GetExtension(fileName), fileName);
                Growl.Success("图片上传成功", "");
                return url.ToString();
            }
            // A cancelled dialog returns "" without uploading anything.
            return "";
        }

        /// <summary>
        /// The values match the Win32 show-window constants passed as ShellExecute's last argument.
        /// Aliases share numbers; for example, SW_SHOWNORMAL and SW_NORMAL are both 1.
        /// </summary>
        public enum ShowCommands:int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }
        /// <summary>
        /// 获取距当天结束的秒数
        /// </summary>
        /// <param name="isMillisecond"></param>
        /// <returns></returns>
        /// 
        public static int GetSecondsToEndOfDay(bool isMillisecond = false)
        {
            var d1 = DateTime.Now;
            // Counts to 23:59:59 of the same day and the cast truncates: at 23:00:00 the result is
            // 3599, and during the last second it is 0.
            DateTime d2 = new DateTime(d1.Year, d1.Month, d1.Day, 23, 59,59);
            return (int)d2.Subtract(d1).TotalSeconds;
        }
    }
}
