/*
 * Builds one HttpSetting from the appSettings of the config file paired with this assembly, the
 * first time Instance is read, and hands that same object out afterwards. A key absent from the
 * file throws ConfigurationErrorsException naming the key and the file.
 */
using System;
using System.Configuration;
using System.Reflection;
using FirmHttpDao;

namespace Com.FirmLib.Models
{
    /// <summary>
    /// The vendor library's settings, read once from the .config beside Com.FirmLib.dll
    /// (appSettings VenderHost, FileHost, FileSystemId, FileSecret).
    /// </summary>
    public class BllHttpSetting
    {
        private static BllHttpSetting m_Instance;

        /// <summary>
        /// The constructor runs only on the first read; later reads return the stored instance.
        /// </summary>
        public static BllHttpSetting Instance => m_Instance ?? (m_Instance = new BllHttpSetting());

        public HttpSetting Default { get; }

        private BllHttpSetting()
        {
            // CodeBase is a file URI whose Path is percent-escaped (a space as %20). Unescaping
            // gives a plain file path, to which OpenExeConfiguration appends .config.
            var path = Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path);
            var settings = ConfigurationManager.OpenExeConfiguration(path).AppSettings.Settings;

            // A missing key throws here rather than leaving a null in the settings.
            string Get(string key) => settings[key]?.Value
                ?? throw new ConfigurationErrorsException($"{key} is missing from {path}.config");

            Default = new HttpSetting
            {
                Host = Get("VenderHost"),
                FileHost = Get("FileHost"),
                SystemId = Get("FileSystemId"),
                Secret = Get("FileSecret")
            };
        }
    }
}
