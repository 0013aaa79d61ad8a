/*
 * Reads and writes appSettings entries in the executable's config file, storing values
 * DES-encrypted through DesUtil under a fixed key. GetSettingString decrypts on read, except for
 * DifferentMarket and Different, which it returns as stored. UpdateSettingString encrypts, saves
 * and refreshes the section so the next read sees the new value.
 */
using System.Configuration;

namespace talbeno.Utils
{
    class UserInfo
    {
        /// <summary>
        /// 通过configuration获取配置文件里的数据
        /// </summary>
        /// <param name="settingName">配置文件里 key 名</param>
        /// <returns>key 的 value</returns>
        public static string GetSettingString(string settingName)
        {
            try
            {
                string value = ConfigurationManager.AppSettings[settingName];
                // A missing or empty setting gives "", any exception gives null, and a value that
                // fails to decrypt comes back as DesUtil's "error" string.
                if (value == null || "" == value)
                {
                    return "";
                }
                if (settingName.Equals("DifferentMarket") || settingName.Equals("Different"))
                {
                    return value;
                }
                return DesUtil.Decrypt(value, "CHANGEME");
            }
            catch (System.Exception ignore)
            {
                return null;
            }
        }

        /// <summary>
        /// 更新appsettings
        /// </summary>
        /// <param name="settingName"></param>
        /// <param name="valueName"></param>
        public static void UpdateSettingString(string settingName, string valueName)
        {
            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (ConfigurationManager.AppSettings[settingName] != null)
            {
                // Remove then Add replaces the entry, because Add on an existing key appends the
                // new value to the old one.
                configuration.AppSettings.Settings.Remove(settingName);
            }
            var result= DesUtil.Encrypt(valueName, "CHANGEME");
            configuration.AppSettings.Settings.Add(settingName, result);
            configuration.Save(ConfigurationSaveMode.Modified);
            // RefreshSection drops the cached appSettings, so the next GetSettingString re-reads
            // the saved file.
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
