/*
 * Resolves a backslash-separated relative path against an absolute base path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelraTec.SystemExtensions
{
    /// <summary>
    /// 路径扩展方法
    /// </summary>
    public static class PathExtensions
    {
        #region 合并相对路径，基础路径只支持绝对路径
        /// <summary>
        /// 将相对路径与基础路径相结合
        /// 基础路径只支持绝对路径
        /// </summary>
        /// <param name="basePath">基础路径(绝对路径)，比如:E:\\1\\A\\B</param>
        /// <param name="relativePath">相对路径，如:..\\..\\2\\D</param>
        /// <returns>返回合并的绝对路径</returns>
        public static string CombineRelativePath(this string basePath, string relativePath)
        {
            // Only backslashes separate segments; forward slashes stay inside them.
            List<string> basePathList = basePath.Split('\\').Where(c=>!string.IsNullOrEmpty(c)).ToList();
            List<string> relativePathList = relativePath.Split('\\').Where(c => !string.IsNullOrEmpty(c)).ToList();

            int dot1Count = 0;
            int doubleDotCount = 0;
            foreach (var item in relativePathList)
            {
                // A segment made only of dots is a leading navigation step: "." is just skipped,
                // and two or more dots also remove one base segment. The first other segment ends
                // the count.
                int dotCount = item.Count(c=> c=='.');
                if (dotCount != item.Length) //发现非点路径
                {
                    break;
                }
                if (dotCount == 1)
                {
                    dot1Count++;
                }
                else if (dotCount > 1)
                {
                    doubleDotCount++;
                    dot1Count++;
                }
            }

            // Only ".." segments remove a base segment, so only they need one to remove.
            if (basePathList.Count < doubleDotCount)
            {
                throw new Exception("基础路径与相对路径不匹配");
            }

            List<string> mergePathList = new List<string>(basePathList.GetRange(0, basePathList.Count - doubleDotCount));
            mergePathList.AddRange(relativePathList.GetRange(dot1Count, relativePathList.Count - dot1Count));
            // Empty segments were dropped when splitting, so the result has no leading or doubled
            // separators: E:\1\A\B with ..\..\2\D gives E:\1\2\D. If nothing is left to join,
            // Aggregate throws InvalidOperationException.
            var path = mergePathList.Aggregate((str1, str2) => str1 + "\\" + str2);
            return path;
        }
        #endregion
    }
}
