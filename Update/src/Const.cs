/*
 * Exposes the assembly's configured settings: service id, secret and auto-update flag are read
 * once when the type initializes, while URL and Key are read again from config on every access.
 */
using System;
using Update.Config;

namespace Update {
    public class Const {
        public static readonly string RevitServiceId = ConfigUtils.GetAppSettingsConfig("RevitServiceId");
        /// <summary>
        /// 密钥，用于服务间通信
        /// </summary>
        public static readonly string RevitServiceSecret = ConfigUtils.GetAppSettingsConfig("RevitServiceSecret");
        public static readonly bool IsAutoUpdate = ConvertToBoolean(ConfigUtils.GetAppSettingsConfig("IsAutoUpdate"));
        public static string URL {
            get { return ConfigUtils.GetAppSettingsConfig("URL"); }
        }

        public static string Key {
            get { return ConfigUtils.GetAppSettingsConfig("Key"); }
        }

        /// <summary>
        /// Convert.ToBoolean accepts "true" or "false" in any letter case and returns false for
        /// null; any other text, such as "yes", is written to the console and yields false.
        /// </summary>
        private static bool ConvertToBoolean(string key) {
            bool result = false;
            try {
                result = Convert.ToBoolean(key);
            } catch (Exception e) {
                Console.WriteLine(e);
            }
            return result;
        }
    }
}
