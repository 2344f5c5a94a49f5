/*
 * Reads one appSettings value from the .config file belonging to the executing assembly's
 * location, not necessarily the host process's config.
 */
using System;
using System.Configuration;
using System.Reflection;

namespace Update.Config
{
   internal class ConfigUtils
    {
       public static string GetAppSettingsConfig(string key)
        {
            var codeBase = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);

            // UnescapeDataString turns percent-encoded path characters such as %20 back into
            // file-system characters.
            var configFile = ConfigurationManager.OpenExeConfiguration(Uri.UnescapeDataString(codeBase.Path));

            return configFile.AppSettings.Settings[key].Value.ToString();
        }
    }
}
