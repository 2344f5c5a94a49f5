/*
 * Reports directories taken from assembly locations and the environment: the calling assembly's
 * folder, this library's folder, the folder one level above it, and the per-user roaming
 * application data folder.
 */
using System;
using System.Reflection;
using System.IO;

namespace WelraTec.Common
{
    public class App
    {
        /// <summary>
        /// 获取执行程序集中应用程序的路径。
        /// </summary>
        public static string CurrentPath
        {
            get
            {
                // Resolves against the assembly of the code that reads this property, so callers
                // in different assemblies can get different directories.
                return Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            }
        }
        /// <summary>
        /// 获取库启动路径。
        /// </summary>
        public static string DllRunPath
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }
        /// <summary>
        /// 获取应用启动路径。
        /// </summary>
        public static string AppRunPath
        {
            get
            {
                // Goes one level up from DllRunPath, so a library in app\bin gives app; at a drive
                // root GetParent returns null and reading FullName throws.
                return Directory.GetParent(DllRunPath).FullName;
            }
        }
        /// <summary>
        /// 获取应用程序数据目录
        /// </summary>
        public static string AppDataPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }
    }
}
