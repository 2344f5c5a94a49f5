/*
 * Resolves, caches and reads one process-wide default Configuration loaded from a chosen config
 * file. Default returns the cached instance, otherwise the result of a factory given to Init.
 * Failing both, it loads a file found by GetDefaultPath: the path set through SetDefaultPath, then
 * a path persisted in a .txt file, then BaseSettings.config beside the executing assembly.
 * SetDefaultPath stores and persists a path, and SaveToDefault copies a file over the resolved
 * location; neither clears the cached Configuration. GetSettingValue reads appSettings entries and
 * turns any failure into null.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace WelraTec.Tools
{
    public static class ConfigurationUtil
    {
        static string m_DefaultPath;
        static Configuration m_Default;
        static Func<Configuration> m_InitConfig;

        static string GetDefuatPathLocation() {
            return FileUtil.GetFilePath(typeof(ConfigurationUtil), ".txt");
        }

        /// <summary>
        /// Writes the path as the sole contents of the text file at GetDefuatPathLocation, creating
        /// its folder first. It returns false only when that location is blank.
        /// </summary>
        static bool SavePersistenceDefuatPath(string defualtPath) {
            var file = GetDefuatPathLocation();

            if (!string.IsNullOrWhiteSpace(file))
            {
                var info = Directory.GetParent(file);

                if (!info.Exists) {
                    info.Create();
                }
                File.WriteAllText(file, defualtPath);
                return true;
            }
            return false;
        }

        static string GetPersistencetDefuatPath() {
            var file = GetDefuatPathLocation();
            if (!FileUtil.InvalidFile(file))
            {
                return File.ReadAllText(file);
            }
            return null;
        }

        /// <summary>
        /// Falls through three sources in order, each used only when FileUtil.InvalidFile rejects
        /// the previous one. The final fallback is returned without checking that it exists.
        /// </summary>
        static string GetDefaultPath() {

           var  path = m_DefaultPath;
            if(FileUtil.InvalidFile(path))
            {
                path = GetPersistencetDefuatPath();
            }

            if (FileUtil.InvalidFile(path))
            {
                path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BaseSettings.config");
            }

            return path;
        }

        public static Configuration Default {
            get{
                if(m_Default == null)
                {
                    // A factory set by Init(Func) is tried first; if it returns null, the
                    // path-based file is loaded instead.
                    m_Default = m_InitConfig?.Invoke();
                }

                if (m_Default == null)
                {
                    var path = GetDefaultPath();
                    m_Default = CreateConfig(path);
                }
                return m_Default;
            }
        }

        public static void Init(Func<Configuration> initConfig)
        {
            // Clearing the cache makes the next Default read call the new factory.
            m_Default = null;
            m_InitConfig = initConfig;
        }

        public static void Init(Configuration initConfig) {
            // Replaces the cache directly and keeps any earlier factory, which is used again only
            // if this value is null.
            m_Default = initConfig;
        }

        public static bool SaveToDefault(string path) {
            if (!File.Exists(path))
            {
                return false;
            }
            else {
                // Overwrites whatever file GetDefaultPath resolves to, which may be
                // BaseSettings.config beside the assembly.
                File.Copy(path, GetDefaultPath(), true);
                return true;
            }
        }
        public static bool SetDefaultPath(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            else
            {
                m_DefaultPath = path;
                // The result of the persistence call is ignored, so true is returned even when no
                // location could be written.
                SavePersistenceDefuatPath(path);
                return true;
            }
        }

        public static string GetSettingValue(this Configuration config, string appsettingKey)
        {
            try
            {
                if(string.IsNullOrWhiteSpace(appsettingKey))
                {
                    return null;
                }
                // A missing key gives a null setting, and reading its Value throws into the catch.
                // So absent keys, a blank key and a null config all return null.
                return config.AppSettings.Settings[appsettingKey].Value;
            }
            catch (Exception) {
                return null;
            }
        }

        public static Configuration CreateConfig(string configPath, ConfigurationUserLevel level) {
            var fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = configPath;
            // Opens only the mapped file as the exe-level configuration; with
            // ConfigurationUserLevel.None no per-user files are layered on.
            var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, level);
            return config;
        }
        public static Configuration CreateConfig(string configPath)
        {

            return CreateConfig(configPath, ConfigurationUserLevel.None);
        }
    }
}
