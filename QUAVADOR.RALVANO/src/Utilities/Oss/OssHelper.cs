/*
 * Lists, downloads and uploads JSON data files in an Aliyun OSS bucket under the fixed key prefix
 * OssGplotFilePrefix. Listing keeps keys shaped like "<prefix>/<name>.json" and returns the part
 * after the prefix as the file name. GetTableNamePath and GetFileNamePath resolve a table name,
 * taken from a TableNameAttribute or passed in, to the first listed file whose name contains it.
 * GetObjectProgress streams one object into StaticData.DbDirectory, and PutObject and
 * PutObjectFromDir upload local files under the prefix. All of them share the static client,
 * bucket name and prefix.
 */
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.WinView;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.Models;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.Utilities.Oss
{
    /// <summary>
    /// Wraps one static OSS client for the bucket and prefix in RALVANOConst; every method catches its
    /// own errors and only logs them, so callers see an empty list, a null result or a missing file
    /// rather than an exception.
    /// </summary>
    public class OssHelper
    {
        /// <summary>
        /// Created once during static initialisation from the RALVANOConst settings and shared by
        /// every call.
        /// </summary>
        static OssClient client = new OssClient(RALVANOConst.Endpoint, RALVANOConst.AccessKeyId, RALVANOConst.AccessKeySecret);

        static string bucketName = RALVANOConst.BucketName;
        static string prefixKey = RALVANOConst.OssGplotFilePrefix;

        public static List<string> ListObjects()
        {
            var ret = new List<string>();

            // The group captures everything after "<prefix>/" up to ".json". Because the match is
            // not anchored, key "<prefix>/a/b.json" yields "a/b.json", and "<prefix>/x.json.bak"
            // yields "x.json".
            Regex r = new Regex($"{prefixKey}/(.+\\.json)");
            // 列举文件。

            try
            {
                // This is a single ListObjects call with no marker, so only the objects in that
                // one response are scanned.
                var res = client.ListObjects(bucketName);
                var b = client.DoesObjectExist(bucketName, $"{prefixKey}/SpaceDatas-20180730143438-new.json");
                foreach (var item in res.ObjectSummaries)
                {
                    Debug.WriteLine(item.Key);
                    var m = r.Match(item.Key);
                    if (m.Success)
                    {
                        ret.Add(m.Groups[1].Value);
                    }
                }
            }
            catch (OssException ex)
            {
                // Errors go only to the console, and the names collected before the failure are
                // still returned.
                Console.WriteLine("Failed with error code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}",
                    ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// 列举文件。
        /// </summary>
        public static List<ServerFileInfo> ListObjects(string prefix)
        {
            // This local prefixKey holds the same constant as the static field. The prefix
            // parameter only narrows the server-side listing, and the regex still expects the
            // constant prefix.
            string prefixKey = RALVANOConst.OssGplotFilePrefix;
            var ret = new List<ServerFileInfo>();

            Regex r = new Regex($"{prefixKey}/(.+\\.json)");
            // 列举文件。

            try
            {
                var req = new ListObjectsRequest(bucketName) { Prefix = prefix };
                ObjectListing res;
                // Each response's NextMarker becomes the next request's Marker, and the loop
                // repeats while IsTruncated is set, so every page is read. An error part-way
                // through returns the entries gathered so far.
                do
                {
                    res = client.ListObjects(req);
                    foreach (var item in res.ObjectSummaries)
                    {
                        Debug.WriteLine(item.Key);
                        var m = r.Match(item.Key);
                        if (m.Success)
                        {
                            ret.Add(new ServerFileInfo() { FileName = m.Groups[1].Value ,FileKey=item.Key});
                        }
                    }
                    req.Marker = res.NextMarker;
                } while (res.IsTruncated);
            }
            catch (OssException ex)
            {
                Console.WriteLine("Failed with error code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}",
                    ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// 获得时间戳,用于编辑时检查是否被其他用户修改
        /// </summary>
        public static ServerFileInfo GetTimestamp<T>(string tableName = "")
        {
            var timestamp = GetTableNamePath<T>(tableName);
            return timestamp;
        }
        public static ServerFileInfo GetTableNamePath<T>(string tableName = "")
        {
            // An empty tableName means the name comes from the TableNameAttribute on T.
            string tName = tableName == "" ? GetTableName(typeof(T)) : tableName;
            return GetFileNamePath(tName);
        }

        static string GetTableName(Type type)
        {
            var tableNameAttribute = type.GetAttribute<TableNameAttribute>();
            return tableNameAttribute?.Name;
        }

        public static ServerFileInfo GetFileNamePath(string tableName)
        {
            // The match is a substring test: table name "Space" matches file name
            // "SpaceDatas-x.json". Entries with a null FileName yield null, which compares false
            // and is skipped. The result is null when no file matches.
            var timestamp = ListObjects(prefixKey).FirstOrDefault(f => f.FileName?.IndexOf(tableName) > -1);
            return timestamp;
        }

        /// <summary>
        /// The object is saved as DbDirectory/fileName, creating or truncating that file, and is
        /// copied through a 1 MB buffer. A failure after the file is opened leaves it empty or
        /// partly written, and the error is only written to Debug output.
        /// </summary>
        public static void GetObjectProgress(string fileName, string key)
        {
            string path = System.IO.Path.Combine(StaticData.DbDirectory, fileName);
            try
            {
                var getObjectRequest = new GetObjectRequest(bucketName, key);
                var result = client.GetObject(getObjectRequest);
                using (var stream = result.Content)
                {
                    byte[] buffer = new byte[1024 * 1024 * 1];
                    int offset = 0;
                    int length = 0;
                    using (var fileStream = File.Open(path, FileMode.Create))
                    {
                        while ((length = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            offset += length;
                            fileStream.Write(buffer, 0, length);
                        }
                    }
                }

                Debug.WriteLine($"Get object:{key} succeeded");
            }
            catch (OssException ex)
            {
                Debug.WriteLine("Failed with error code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}", ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Failed with error info: {0}", ex.Message);
            }
        }
        public static bool PutObject(string filePath)
        {

            // Every "-new" in the file name is removed, and the directory is dropped. For example,
            // "C:\d\Space-new.json" is uploaded to key "<prefix>/Space.json", replacing any object
            // already stored at that key.
            string fileName = System.IO.Path.GetFileName(filePath).Replace("-new", "");
            var key = $"{prefixKey}/{fileName}";

            try
            {
                // FileMode.Open requires the file to exist; a missing or locked file lands in the
                // general catch and returns false.
                using (var fs = File.Open(filePath, FileMode.Open))
                {
                    var putObjectRequest = new PutObjectRequest(bucketName, key, fs);
                    client.PutObject(putObjectRequest);
                }
                Console.WriteLine("Put object:{0} succeeded", key);
                return true;
            }
            catch (OssException ex)
            {
                Console.WriteLine("Failed with error code: {0}; Error info: {1}. \\nRequestID:{2}\\tHostID:{3}",
                    ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId);
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 将指定文件夹下的文件文件上传到服务器
        /// </summary>
        /// <param name="dirPath"></param>
        /// <param name="filter"></param>
        /// <param name="callback"></param>
        public static void PutObjectFromDir(string dirPath, Predicate<string> filter, Action<string> callback)
        {
            // Only files directly inside dirPath are considered, not subfolders, and they are
            // uploaded one at a time in the order GetFiles returns them.
            var files = Directory.GetFiles(dirPath);
            foreach (var file in files)
            {
                // A null filter uploads nothing; the callback runs only after a successful upload.
                if (filter?.Invoke(file) ?? false)
                {
                    if (PutObject(file))
                    {
                        callback?.Invoke(file);
                    }
                }
            }
        }


    }
}
