using System;
using System.IO;
using WelraTec.Common;

namespace WelraTec.Tools
{
    /// <summary>
    /// 文件路径工具类
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// A side file kept for one type under the user's application data folder:
        /// AppDataPath\assembly name\type full name + ext. The folder may not exist yet.
        /// </summary>
        public static string GetFilePath(Type type, string ext)
        {
            return Path.Combine(App.AppDataPath, type.Assembly.GetName().Name, type.FullName + ext);
        }

        /// <summary>
        /// True when the path is blank or names no existing file.
        /// </summary>
        public static bool InvalidFile(string path)
        {
            return string.IsNullOrWhiteSpace(path) || !File.Exists(path);
        }
    }
}
