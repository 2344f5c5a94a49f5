/*
 * Keeps one timestamp per key, "Space" and "System", in a JSON file under StaticData.DbDirectory,
 * recording when each entry was last refreshed. GplotFileConfig.Current lazily loads and caches
 * one config per path. GplotWatch writes stamps through the inherited indexer, which saves on
 * every set, and reads them back as yyyyMMddHHmmss strings that ConvertToDateTime parses.
 */
using Newtonsoft.Json;
using QUAVADOR.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 上次更新
    /// </summary>
    public class GplotFileItem
    {
        /// <summary>
        /// yyyyMMddHHmmss
        /// </summary>
        public String TimeStamp { get; set; } = string.Empty;
        public GplotFileItem()
        { }

        public GplotFileItem(DateTime dateTiem)
        {
            // The stamp is always 14 digits: a four-digit year, then month, day, 24-hour hour,
            // minute and second, each as two digits.
            TimeStamp = dateTiem.ToString("yyyyMMddHHmmss");

        }
    }


    public class GplotFileConfig : JsonConfig<GplotFileItem>
    {
        /// <summary>
        /// The cache is keyed by full path, so repeated Current reads return the same instance and
        /// Load runs once per path.
        /// </summary>
        static Dictionary<string, GplotFileConfig> m_Configs = new Dictionary<string, GplotFileConfig>();
        public GplotFileConfig(String filePath)
            : base(filePath)
        {
        }

        public static GplotFileConfig Current
        {
            get
            {
                string filePath = Path.Combine(StaticData.DbDirectory, "GplotFileConfig.dll");
                GplotFileConfig config;
                if (!m_Configs.TryGetValue(filePath, out config))
                {
                    config = new GplotFileConfig(filePath);
                    // Load merges the file's entries into the config. A missing file leaves it
                    // empty, and unparseable JSON throws out of Current.
                    config.Load();

                    m_Configs[filePath] = config;
                }

                return config;
            }
        }
    }

    public class GplotWatch
    {
        #region previous code for load and save gplot files time
        public static void RefreshAll(DateTime dateTime)
        {
            try
            {
                RefreshSpace(dateTime);
                RefreshSystem(dateTime);
            }
            catch (Exception)
            {
            }
        }

        public static void Refresh(string key, DateTime dateTime)
        {
            GplotFileConfig.Current[key] = new GplotFileItem(dateTime);
        }

        public static void RefreshSpace(DateTime dateTime) => Refresh(Space, dateTime);
        public static void RefreshSystem(DateTime dateTime) => Refresh(System, dateTime);
        public const string Space = "Space";
        public const string System = "System";
        public static string GetTimespan(string key)
        {
            // A missing key gives a null item, and the ?. operator turns that into a null stamp.
            var timeStamp = GplotFileConfig.Current[key]?.TimeStamp;
            if (string.IsNullOrWhiteSpace(timeStamp))
            {
                // When nothing is stored, the current time is saved under the key so later calls
                // find a stamp. This call still returns the null or blank value it read, and
                // ConvertToDateTime maps that value to DateTime.Now.
                Refresh(key, DateTime.Now);
            }
            return timeStamp;
        }

        public static string GetSpaceTimespan() => GetTimespan(Space);


        public static DateTime GetSpaceTime()
        {
            string timeStamp = GetTimespan(Space);
            return ConvertToDateTime(timeStamp);
        }
        public static DateTime GetSystemTimespan()
        {
            string timeStamp = GetTimespan(System);
            return ConvertToDateTime(timeStamp);
        }
        public static DateTime GetSystemTime()
        {
            string timeStamp = GetTimespan(System);
            return ConvertToDateTime(timeStamp);
        }

        private static DateTime ConvertToDateTime(string timeStr)
        {
            if (String.IsNullOrEmpty(timeStr))
            {
                return DateTime.Now;
            }

            string formatStr = "yyyyMMddHHmmss";
            DateTime time = DateTime.Now;
            // Parsing requires the exact 14-digit pattern; any other text, such as a stamp with
            // separators, falls through to DateTime.Now.
            if (DateTime.TryParseExact(timeStr.ToString(), formatStr, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out time))
            {
                return time;
            }
            return DateTime.Now;
        }
        #endregion
    }
}
