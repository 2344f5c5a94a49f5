/*
 * Adds an expiry check to DataServer that compares a file's version text with a given time.
 */
using Newtonsoft.Json;
using System;

namespace WelraTec.Data
{
    /// <summary>
    /// 时间版本文件支持器
    /// </summary>
    public class TimeVersionServer : DataServer
    {
        public TimeVersionServer()
        { }

        public TimeVersionServer(Func<string, IVersionFile> versionFileBuilder) : base(versionFileBuilder)
        {
            m_BuilderVersionFile = versionFileBuilder;
        }

        public bool IsExpired(string fileKey, DateTime dateTime)
        {
            var fileFormat = CreateVersionFile(fileKey);
            var ver = fileFormat?.ReadVersion();
            if (string.IsNullOrEmpty(ver))
            {
                // A missing file or version counts as expired.
                return true;
            }

            var dateStr = dateTime.ToString("yyyyMMddHHmmss");
            // Both sides are 14-digit yyyyMMddHHmmss strings, so text order follows time order:
            // the file is expired only when the stored stamp is earlier than dateTime, not when
            // the two are equal.
            return string.Compare(ver, dateStr) < 0;
        }
        public bool IsExpired<T>(DateTime dateTime)
        {
            var fileKey = GetFileKey<T>();
            return IsExpired(fileKey, dateTime);
        }
    }
}
