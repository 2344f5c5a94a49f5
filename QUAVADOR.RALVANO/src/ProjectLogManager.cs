/*
 * Stores per-file log text as plain files in the current project's local folder, keyed by a
 * document's file name. CreateLogFileKey builds the keys, and UpLoadFile and DownLoadFile write
 * and read bytes at LogDirectory plus key. GetLogInfo decodes those bytes as UTF-8, while
 * ClearFile and ClearFiles remove files through DeleteFiles and GetFiles. Every path is resolved
 * against LogDirectory at call time, so a change of current project changes the folder used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using QUAVADOR.DotNetUtils.Extend;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO
{
    public class ProjectLogManager
    {
        /// <summary>
        /// 生成的log文件名
        /// </summary>
        public static string CreateLogFileKey(string fileName)
        {
            // The key is the file name itself, with nothing added.
            return fileName;
        }

        /// <summary>
        /// 生成的log文件名
        /// </summary>
        public static string CreateLogFileKey(Document doc)
        {
            string fileName = doc.PathName;
            string ddlFileName = fileName.GetFileName();
            // A null file name falls back to an empty key.
            return CreateLogFileKey(ddlFileName??string.Empty);
        }
        /// <summary>
        /// 清理掉当前文件的log
        /// </summary>
        public static bool ClearFile(string fileName)
        {
            try
            {
                string ddlFileName = fileName.GetFileName();
                // True only if the log existed in LogDirectory and was deleted.
                var logKey = CreateLogFileKey(ddlFileName);
                // DeleteFiles returns only the paths it actually removed, so a single-path request
                // yields a count of 0 or 1.
                var dellist = DeleteFiles(new List<string> { Path.Combine(LogDirectory, logKey) }) ?? new List<string>();
                return (1 == dellist.Count);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 清理掉一定前缀的文件
        /// </summary>
        public static bool ClearFiles(string prefix)
        {
            try
            {
                var logKeys = GetFiles(prefix);
                // Having no matching files counts as success.
                if (logKeys == null || logKeys.IsNullOrEmptyExt())
                    return true;
                var dellist = DeleteFiles(logKeys ?? new List<string>());
                // True only when every matched file was removed: three matches with two deletions
                // give 3 != 2 and false.
                return (logKeys.Count == dellist.Count);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取文件信息
        /// </summary>
        public static string GetLogInfo(string fileKey)
        {
            string result = string.Empty;
            // 下载文件
            if (!string.IsNullOrEmpty(fileKey))
            {
                try
                {
                    var fileBytes = DownLoadFile(fileKey);
                    if (fileBytes != null)
                    {
                        result = Encoding.UTF8.GetString(fileBytes);
                    }
                }
                catch (System.Exception)
                {
                    // ignore
                }
            }
            return result ?? string.Empty;
        }

        /// <summary>
        /// 本地Log存储路径
        /// </summary>
        public static string LogDirectory
        {
            get
            {
                // Read on every access, not cached.
                return RALVANOControl.ProjectCur.LocalPath;
            }
        }

        /// <summary>
        /// 下载 log 文件
        /// </summary>
        public static byte[] DownLoadFile(string fileKey)
        {
            var localFile = Path.Combine(LogDirectory, fileKey);
            // A missing file gives null rather than an exception; GetLogInfo relies on that to
            // return empty text.
            if (File.Exists(localFile))
            {
                return File.ReadAllBytes(localFile);
            }
            return null;
        }

        /// <summary>
        /// 写入Log文件
        /// </summary>
        public static bool UpLoadFile(string fileKey, byte[] bytes)
        {
            try
            {
                var localFile = Path.Combine(LogDirectory, fileKey);
                // WriteAllBytes creates or overwrites the file; any failure, such as a missing
                // folder, returns false instead of throwing.
                File.WriteAllBytes(localFile, bytes);
                return true;
            }
            catch (Exception)
            {
                //ignore
                return false;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public static List<string> DeleteFiles(List<string> inputFiles)
        {
            List<string> results = new List<string>();
            foreach (var item in inputFiles)
            {
                // Paths that don't exist are skipped and failed deletions are swallowed, so
                // callers learn the outcome only from which paths come back.
                if (File.Exists(item))
                {
                    try
                    {
                        File.Delete(item);
                        results.Add(item);
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
            }
            return results;
        }
        
        /// <summary>
        /// 查找有前缀的文件
        /// </summary>
        public static List<string> GetFiles(string prefix)
        {
            List<string> results = new List<string>();
            if(!Directory.Exists(LogDirectory))
                return results;
           // Lists top-level files only; subfolders are not searched.
           var files = Directory.GetFiles(LogDirectory)??new string[0];
            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                // Matches on the bare file name with a culture-sensitive StartsWith, so an empty
                // prefix selects every file.
                if (fileInfo.Name.StartsWith(prefix))
                {
                    results.Add(file);
                }
            }
            return results;
        }
    }
}
