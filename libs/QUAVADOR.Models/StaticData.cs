/*
 * Gives the local data folder, QUAVADOR\DB under the user's roaming application data.
 */
using System;
using System.IO;

namespace QUAVADOR.Models
{
    public static class StaticData
    {
        /// <summary>
        /// 本地数据文件夹，不存在时创建
        /// </summary>
        public static string DbDirectory
        {
            get
            {
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QUAVADOR", "DB");
                // CreateDirectory does nothing when the folder exists, so every read returns a
                // folder that is there.
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
