using System;
using System.Linq;
using System.Net;
using System.Text;
using FirmHttpDao;
using Newtonsoft.Json.Linq;

namespace Com.FirmLib.Bll
{
    /// <summary>
    /// The vendor library's files in the file service (image-service/common at setting.FileHost,
    /// in the namespace setting.SystemId). Keys are "{part}/…/{new id}/{file name}" and go into
    /// URLs escaped.
    /// </summary>
    public class FileBll
    {
        /// <summary>
        /// Why the last upload or download failed.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Empty parts are left out.
        /// </summary>
        public string CreateKey(string fileName, string[] parts)
        {
            return string.Join("/", parts.Where(p => !string.IsNullOrEmpty(p))
                .Concat(new[] { Guid.NewGuid().ToString("N"), fileName }));
        }

        /// <summary>
        /// The file name a key ends with; "" for an empty key.
        /// </summary>
        public string GetSuffix(string fileKey)
        {
            return string.IsNullOrEmpty(fileKey) ? string.Empty : fileKey.Substring(fileKey.LastIndexOf('/') + 1);
        }

        public bool UploadFile(HttpSetting setting, string key, byte[] data)
        {
            var url = $"{setting.FileHost}image-service/common/file_upload?systemId={Escape(setting.SystemId)}" +
                      $"&secret={Escape(setting.Secret)}&key={Escape(key)}&overwrite=true";
            try
            {
                using (var client = new WebClient())
                {
                    var reply = JObject.Parse(Encoding.UTF8.GetString(client.UploadData(url, "POST", data)));
                    if ((string)reply["Result"] == "success")
                        return true;
                    ErrorMessage = $"{url}: {(string)reply["ResultMsg"]}";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"{url}: {ex.Message}";
            }
            return false;
        }

        public string CreateFileUrl(HttpSetting setting, string key)
        {
            return $"{setting.FileHost}image-service/common/file_get/{Escape(key)}?systemId={Escape(setting.SystemId)}";
        }

        public bool DownLoadFile(string url, string localPath)
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.DownloadFile(url, localPath);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = $"{url}: {ex.Message}";
                return false;
            }
        }

        private static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
