/*
 * Works with the image service in two ways. DownLoadImage only formats a retrieval URL for a key
 * and makes no network call. UpLoadFile streams a local file to the upload endpoint and returns
 * the service's response body. The download URL uses the dev service id, while the upload URL uses
 * the Revit service id and secret and sets overwrite=true.
 */
using QUAVADOR.RALVANO.Common;
using System;
using System.IO;
using System.Net;

namespace QUAVADOR.RALVANO.RequestData
{
    public class CloudImageRequest
    {
        /// <summary>
        /// 下载图片
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string DownLoadImage(string key)
        {
            string url = "";
            try
            {
                // The key is placed into the query string as given, with no escaping. The caller
                // gets back the URL, not the image bytes.
                string urlStr = string.Format("{0}image-service/common/image_get?systemId={1}&key={2}",
    RALVANOConst.ImageServiceLocalHost, RALVANOConst.DevServiceId, key);
                url = urlStr;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return url;
        }

        /// <summary>
        /// 上传图片到云
        /// </summary>
        /// <param name="downPath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string UpLoadFile(string downPath, string fileName)
        {
            string url = string.Empty;
            string fullPath = Path.Combine(downPath, fileName);
         
            // The file name doubles as the storage key. With overwrite=true, an upload under an
            // existing key replaces that entry.
            string uploadUrl = string.Format("{0}image-service/common/file_upload?" +
      "systemId={1}&secret={2}&key={3}&overwrite=true", RALVANOConst.ImageServiceLocalHost, RALVANOConst.RevitServiceId, RALVANOConst.RevitServiceSecret, fileName);
            try
            {
                //上传文件是根据文件流来的
                var httprequest = (HttpWebRequest)WebRequest.Create(uploadUrl);
                httprequest.Method = "POST";
                // The file is sent in 4096-byte blocks, so a large file is never held fully in
                // memory.
                int blocksize = 4096;
                byte[] buffer = new byte[blocksize];
                using (var fileStream = new System.IO.FileStream(fullPath, FileMode.Open, FileAccess.Read))
                {
                    var fileReader = new BinaryReader(fileStream);
                    // The first block is read before the request stream is opened. The loop below
                    // then writes and reads alternately until Read returns 0.
                    int reader = fileReader.Read(buffer, 0, blocksize);
                    // HttpWebRequest needs ContentLength before GetRequestStream is called, so the
                    // full file length is set here from the stream, not summed while writing.
                    httprequest.ContentLength = fileStream.Length;
                    using (var neStream = httprequest.GetRequestStream())
                    {
                        // Only the bytes actually read are written. For example, a 10000-byte file
                        // is sent as 4096, 4096 and then 1808 bytes.
                        while (reader > 0)
                        {
                            neStream.Write(buffer, 0, reader);
                            reader = fileReader.Read(buffer, 0, blocksize);
                        }
                    }
                }
                using (var httpResponse = (HttpWebResponse)httprequest.GetResponse())
                {
                    // A non-OK status raises an exception here. The empty catch below absorbs it,
                    // so the caller gets an empty string instead of an error.
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        string error = string.Format("Request failed. Received HTTP {0}", httpResponse.StatusCode);
                        throw new ApplicationException(error);
                    }
                    using (var responseStream = httpResponse.GetResponseStream())
                    {
                        if (responseStream != null)
                        {
                            using (var responseReader = new StreamReader(responseStream))
                            {
                                url = responseReader.ReadToEnd().ToString();
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
            }

            // This is the response body text when the upload went through, or an empty string when
            // an exception was raised before the body was read.
            return url;
        }
    }
}
