/*
 * Moves Revit model files and data files between local disk and remote storage. There are two back
 * ends: an HTTP image service, whose URLs are built from RALVANOConst.ImageServiceLocalHost with a
 * system id and secret, and an OSS bucket. UseOss reads the "UpDownFlag" setting, and the
 * floor-level upload and download methods hand off to FileContentTransferUnit when it is false.
 * OSS transfers drive a progress window held in a static field per direction; the progress
 * callbacks update and close it. After each transfer the local file's MD5 is compared with the
 * object's ContentMd5. FileServiceSetting carries the system id and secret used by the overloads
 * that take a setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Encrypt;
using QUAVADOR.DotNetUtils.Extend;
using WelraTec.Tools;
using QUAVADOR.DotNetUtils.FileOperate;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.Interaction;
using QUAVADOR.RALVANO.Login;
using WelraTec.SystemExtensions;

namespace QUAVADOR.RALVANO.RequestData
{
    /// <summary>
    /// updown操作类
    /// </summary>
    public class UpLoadFileRequest
    {
        /// <summary>
        /// Shared by all download calls so that one progress window follows a batch of floors; it
        /// is created on first use and reset to null when closed. Held as dynamic so that the class
        /// loads where the window type can't (WPF absent).
        /// </summary>
        private static dynamic windown = null;

        /// <summary>
        /// 是否使用OSS
        /// </summary>
        /// <returns></returns>
        public static bool UseOss()
        {
            var downflag = ConfigurationUtil.GetSettingValue(ConfigurationUtil.Default, "UpDownFlag");
            // A missing setting or the value "0" selects OSS. Any other value, including "1" or "0
            // " after trimming differences, selects the FileContentTransferUnit path.
            return downflag == null || downflag.Trim() == "0";
        }
        
        /// <summary>
        /// 从图片服务器上下载文件（数据或revit模型）
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool DownLoadRevitFile(string downPath, string fileName)
        {
            try
            {
                if (!System.IO.Directory.Exists(downPath))
                    System.IO.Directory.CreateDirectory(downPath);

                var fullPath = System.IO.Path.Combine(downPath, fileName);

                // Removes any earlier copy before downloading. File.Delete does not throw when the
                // file is absent.
                System.IO.File.Delete(fullPath);

                var url = string.Format("{0}image-service/common/file_get/{1}?systemId={2}", RALVANOConst.ImageServiceLocalHost,
                    fileName, RALVANOConst.RevitServiceId);

                WebClient webClient = new WebClient();
                webClient.Headers.Add("postman-token", "8efb60cb-a34c-592e-6e61-5412b1dfc1bb");
                webClient.Headers.Add("cache-control", "no-cache");
                webClient.DownloadFile(new Uri(url), fullPath);
                webClient.Dispose();
            
            }
            catch (Exception e)
            {
                // Every failure is reported by the return value only: it is written to the console
                // and the method returns false instead of throwing.
                Console.WriteLine(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null while no download window is open; the dynamic field is converted to the
        /// window type here.
        /// </summary>
        public static WinMFMDownloadProcress GetProcessWin()
        {
            return windown;
        }

        /// <summary>
        /// Creates and shows the window only on the first call. Later calls reuse it and just
        /// change the labels and the batch position. Count and Cur are read back by the progress
        /// handler to tell when the last file has finished.
        /// </summary>
        public static void ShowDownloadWindow(string floorName, string fullPath, int count, int cur)
        {
            if (windown == null)
            {
                windown = new WinMFMDownloadProcress();
                windown.Show();
            }
            windown.LabelFloorName = $"正在下载{floorName}层模型文件，请稍后。。。";
            windown.LabelPath = fullPath;
            windown.Count = count;
            windown.Cur = cur;
        }

        /// <summary>
        /// 从阿里云上下载文件（数据或revit模型）
        /// </summary>
        /// <param name="tuple">item1-系统全路径，item2-服务端楼层号，item3-显示的楼层</param>
        /// <param name="count"></param>
        /// <param name="cur"></param>
        /// <returns></returns>
        public static bool DownLoadFileAsync(Tuple<string, int, string> tuple, int count, int cur)
        {
            // Runs to completion on the calling thread and reports success as a bool.
            if (!UseOss())
            {
                return FileContentTransferUnit.DownLoadFileAsync(tuple, count, cur);
            }
            
            var isSucess = true;
            var fullPath = tuple.Item1;
            var showFloorName = tuple.Item3;
            // The object key is RALVANOConst.OssClientFileKey followed by the cloud name derived
            // from the local full path.
            var cloudName = CommonTool.GetCloudRevitName(fullPath);
            var flag = tuple.Item2;

            //备份原来楼层文件
            if (flag == 2)
                FloorFileOperate.BakFile(fullPath);

            var key = string.Format("{0}{1}", RALVANOConst.OssClientFileKey, cloudName);

            // This loop repeats only through the continue taken when the user asks to download
            // again after an MD5 mismatch. Every other path reaches the break at the bottom.
            while (true)
            {
                OssClient client;
                ClientConfiguration config;
                // Uses the proxy configuration returned by IsOnline when that call returns true;
                // otherwise the client uses default settings.
                client = WebRequestProxy.IsOnline(out config) ? new OssClient(RALVANOConst.Endpoint, RALVANOConst.AccessKeyId, RALVANOConst.AccessKeySecret, config) : new OssClient(RALVANOConst.Endpoint, RALVANOConst.AccessKeyId, RALVANOConst.AccessKeySecret);
                
                
                // Allows up to 20 timeout resumes per attempt. This value, totalSize and the
                // offset are all reset when the outer loop repeats.
                var tryminute = 20;
                
                long totalSize = 0;
                try
                {
                    var bucketName = RALVANOConst.BucketName;
                    
                    ShowDownloadWindow(tuple.Item3, tuple.Item1,count, cur);

                    var req = new GetObjectRequest(bucketName, key);

                    var buffer = new byte[1048576];
                    
                    // The byte offset for the next ranged request. It moves forward to the
                    // buffered length after each short read, so a resume never refetches data
                    // already received.
                    var stargIndex = 0L;

                    req.StreamTransferProgress += (s, args) =>
                    {
                        // Counts from a ranged request start at stargIndex, so both counts are
                        // shifted by it. For example, resumed at 40 MB of 100 MB, with 10 of 60 MB
                        // read, the window shows 50/100 = 50%.
                        var transferred = stargIndex + args.TransferredBytes;
                        var total = stargIndex + args.TotalBytes;
                        double percent = Math.Round((double) transferred / total * 100, 3);
                        windown?.Update(percent);

                        // The window is closed without a message only when the object is complete
                        // and this is the last file of the batch (Count equals Cur).
                        if (transferred >= total && windown != null && windown.Count == windown.Cur)
                            CloseDownloadWin(true, false);
                    };

                    using (var memory = new MemoryStream())
                    {
                        while (true)
                        {
                            // An end of -1 asks for everything from stargIndex to the end of the
                            // object.
                            req.SetRange(stargIndex, -1);
                            var file = client.GetObject(req);

                            file.ResponseStream.ReadTimeout = 60000;

                            // Set from the first response of the attempt, whose offset is 0, so it
                            // is the full object size used for the completeness checks below.
                            if (totalSize == 0)
                            {
                                totalSize = file.ContentLength;
                            }

                            using (var s = file.Content)
                            {
                                var len = 0;
                                try
                                {
                                    while ((len = s.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        memory.Write(buffer, 0, len);
                                    }
                                }
                                catch (WebException e)
                                {
                                    // Post-decrement gives exactly 20 resumes: values 20 down to 1
                                    // pass, and 0 fails. The retry applies only if the exception
                                    // message contains the timeout text; anything else is rethrown
                                    // to the outer catch.
                                    if (0 < tryminute-- && e.Message.Contains("超时"))
                                    {
                                        stargIndex = memory.Length;
                                        // Continues the inner loop, which issues a new ranged
                                        // request from the bytes already buffered.
                                        continue;
                                    }

                                    throw;
                                }

                                // The stream ended early without an exception, so the remainder is
                                // requested from the current buffered length.
                                if (memory.Length < totalSize)
                                {
                                    stargIndex = memory.Length;
                                    continue;
                                }

                                break;
                            }
                        }
                        
                        // The whole object is held in memory and is written to disk only after all
                        // ranges have arrived.
                        FileStreamOperate.WriteFile(memory.ToArray(), fullPath);
                        
                        // Both hashes are Base64 MD5 strings, so they are compared as plain
                        // strings.
                        var localmd5 = MD5Tools.GetMD5HashFromFileByBase64(fullPath);
                        var cloudmd5 = client.GetObjectMetadata(bucketName, key).ContentMd5;

                        if (cloudmd5 != localmd5)
                        {
                            var rate = Math.Round(memory.Length * 100.0 / totalSize, 3) + "%";
                            var tip = $"楼层 {showFloorName} MD5校验失败,本地与服务器不一致！下载进度{rate}";
                            
                            // A fresh download is offered only when the full length arrived. If
                            // the user accepts, the outer loop restarts from offset 0 with a new
                            // client. A short file, or a declined retry, is mail-logged and marks
                            // the call as failed.
                            if (memory.Length == totalSize)
                            {
                                if (MessageShowBase.Question(tip + "\r\n" + "是否重新下载该层文件"))
                                    continue;
                            }
                            else
                            {
                                MessageShowBase.Infomation(tip);
                            }

                            MailLog.Log("下载MD5异常", $"{tip}");
                            isSucess = false;
                        }
                    }
                    // This debug line is also written after a declined MD5 mismatch, because that
                    // path does not throw.
                    Log4Net.Debug(string.Format("Get object:{0} succeeded", key));
                }
                catch (Exception ex)
                {
                    MessageShowBase.Infomation("Revit文件下载失败！\r\n" + ex.Message + "\r\n" + ex.StackTrace);

                    isSucess = false;
                    // On an exception the window is closed without the result message, since the
                    // error has already been shown.
                    CloseDownloadWin(isSucess, false);
                }
                break;
            }

            return isSucess;
        }

        /// <summary>
        /// Clears the field so that the next ShowDownloadWindow builds a new window. hasTip
        /// defaults to true here, unlike CloseUploadWindow.
        /// </summary>
        public static void CloseDownloadWin(bool issucess, bool hasTip = true)
        {
            if (windown != null)
            {
                windown?.Close();
                windown = null;
            }

            if(hasTip)
                MessageShowBase.Infomation(issucess ? "Revit模型文件下载成功！" : "Revit模型文件下载失败！");
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string UpLoadFile(string downPath, string fileName, string url)
        {
            // The result is the response body, or an empty string when any step fails.
            var v = string.Empty;
            var fullPath = downPath;
            // downPath may be the file itself. Only when no file exists at that path is it treated
            // as a folder and combined with fileName.
            if (!System.IO.File.Exists(downPath))
                fullPath = System.IO.Path.Combine(downPath, fileName);
            
            try
            {
                // The file is sent as the raw POST body, with no form encoding, and with a
                // 60-second timeout.
                var request = (HttpWebRequest) WebRequest.Create(url);
                request.Timeout = 60000;
                request.Method = "POST";

                var bufferSize = 40960;
                var buffer = new byte[bufferSize];
                using (var fileStream = new System.IO.FileStream(fullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                using (System.IO.BinaryReader fileRead = new System.IO.BinaryReader(fileStream))
                {
                    // The file is read in 40960-byte chunks; each chunk is written to the request
                    // stream until a read returns 0.
                    int len = fileRead.Read(buffer, 0, bufferSize);

                    System.IO.Stream requestStream = null;
                    try
                    {
                        while (len > 0)
                        {
                            requestStream = request.GetRequestStream();
                            requestStream.Write(buffer, 0, len);

                            len = fileRead.Read(buffer, 0, bufferSize);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        throw;
                    }
                    finally
                    {
                        // The request stream is closed here, before GetResponse below sends the
                        // request and waits for the reply.
                        fileStream.Close();
                        requestStream?.Close();
                        fileRead.Close();
                    }
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // Any status other than 200 is raised and then reported by the catch below.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        string message = String.Format("Request failed. Received HTTP {0}", response.StatusCode);
                        throw new ApplicationException(message);
                    }

                    using (System.IO.Stream responseStream = response.GetResponseStream())
                    {
                        if (responseStream != null)
                            using (System.IO.StreamReader reader = new System.IO.StreamReader(responseStream))
                            {
                                v = reader.ReadToEnd();
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown to the user rather than thrown, so callers see only the empty
                // string.
                MessageShowBase.Show(ex);
            }

            return v;
        }

        /// <summary>
        /// 上传Revit模型文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string UpLoadRevitFile(string downPath, string fileName)
        {
		    var systemId = RALVANOConst.RevitServiceId;
            var revit_service_secret = RALVANOConst.RevitServiceSecret;
            // Same endpoint and query shape as UpLoadDevFile, but with the Revit system id and
            // secret. overwrite=true replaces any object already stored under the key.
            var url = string.Format("{0}image-service/common/file_upload?systemId={1}&secret={2}&key={3}&overwrite=true", RALVANOConst.ImageServiceLocalHost,
                systemId, revit_service_secret, fileName);
			 
			return UpLoadFile(downPath, fileName, url);
        }

        #region 数据上传




        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string UpLoadDevFile(string downPath, string fileName)
        {
			var dev_service_id = RALVANOConst.DevServiceId;
			var dev_service_secret = RALVANOConst.DevServiceSecret;
			var url = string.Format("{0}image-service/common/file_upload?systemId={1}&secret={2}&key={3}&overwrite=true", RALVANOConst.ImageServiceLocalHost,
				dev_service_id, dev_service_secret, fileName);
			 
			return UpLoadFile(downPath, fileName, url);
        }

        public static string UpLoadDevImage(string downPath, string fileName)
        {
			var dev_service_id = RALVANOConst.DevServiceId;
			var dev_service_secret = RALVANOConst.DevServiceSecret;
			// Differs from UpLoadDevFile only in the image_upload endpoint.
			var url = string.Format("{0}image-service/common/image_upload?systemId={1}&secret={2}&key={3}&overwrite=true", RALVANOConst.ImageServiceLocalHost,
				dev_service_id, dev_service_secret, fileName);
			 
			return UpLoadFile(downPath, fileName, url);
        }
        #endregion

        /// <summary>
        /// Returns null while no upload window is open.
        /// </summary>
        public static WinMFMUploadProcress GetUpProcessWin()
        {
            return win;
        }

        // dynamic, as the download window above, so that the class loads where WPF is absent.
        static dynamic win = null;

        /// <summary>
        /// The window is dynamic, so FloorName is resolved at run time; the download window uses
        /// LabelFloorName instead.
        /// </summary>
        public static void ShowUploadWindow(string floorName, string filePath, int count, int cur)
        {
            if (win == null)
            {
                win = new WinMFMUploadProcress();
                win.Show();
            }
            win.FloorName = $"正在上传{floorName}层模型文件，请稍后。。。";
            win.LabelPath = filePath;
            win.Count = count;
            win.Cur = cur;
        }

        /// <summary>
        /// hasTip defaults to false here. When it is set, the message goes through a WPF MessageBox
        /// rather than MessageShowBase.
        /// </summary>
        public static void CloseUploadWindow(bool issucess, bool hasTip = false)
        {
            if (win != null)
            {
                win?.Close();
                win = null;
            }

            if (hasTip)
                System.Windows.MessageBox.Show(issucess ? "Revit模型文件上传成功!" : "Revit文件上传失败!");
        }

        /// <summary>
        /// Like the download, this hands off to FileContentTransferUnit when OSS is off. Otherwise
        /// it uploads the whole file from memory in a single PutObject call, then checks the MD5
        /// reported by the bucket. The client is built without the proxy configuration that the
        /// download uses.
        /// </summary>
        public static bool UpLoadRevitAsync(string floorName, string filePath, string fileName, int count, int cur)
        {
            if (!UseOss())
            {
                return FileContentTransferUnit.UpLoadRevitAsync(floorName, filePath, fileName, count, cur);
            }
            
            var isSucess = true;
            var key = string.Format("{0}{1}", RALVANOConst.OssClientFileKey, fileName);
            var client = new OssClient(RALVANOConst.Endpoint, RALVANOConst.AccessKeyId, RALVANOConst.AccessKeySecret);
            try
            {
                using (var fs = new MemoryStream(FileStreamOperate.ReadFile(filePath)))
                {
                    var bucketName = RALVANOConst.BucketName;
                    var req = new PutObjectRequest(bucketName, key, fs);
                    // The window is shown before the transfer starts, so the progress callback has
                    // a window to update.
                    ShowUploadWindow(floorName, filePath, count, cur);
                    req.StreamTransferProgress += StreamProgressCallback;
                    client.PutObject(req);

                    // The local hash is taken from the file on disk, not from the bytes sent.
                    var localmd5 = MD5Tools.GetMD5HashFromFileByBase64(filePath);
                    var cloudmd5 = client.GetObjectMetadata(bucketName, key).ContentMd5;

                    if (cloudmd5 != localmd5)
                    {
                        var msg = string.Format("楼层 {0} MD5校验失败,本地与服务器不一致！", floorName);
                        MailLog.Log("上传MD5异常", msg);
                        MessageShowBase.Infomation(msg);
                        isSucess = false;
                    }
                }
                // This console line is also written after an MD5 mismatch, because that path does
                // not throw.
                Console.WriteLine("Put object:{0} succeeded", key);
            }
            catch (Exception ex)
            {
                MessageShowBase.Infomation("Revit文件上传载失败！\r\n" + ex.Message + "\r\n" + ex.StackTrace);

                isSucess = false;
                CloseUploadWindow(isSucess, false);

            }

            return isSucess;
        }

        /// <summary>
        /// The whole-MiB count at the last window update. It is static, so it carries over from one
        /// upload to the next.
        /// </summary>
        static int m_TransferredMB = 0;

        private static void StreamProgressCallback(object sender, StreamTransferProgressArgs args)
        {
            double percent = Math.Round(args.TransferredBytes * 100.0 / args.TotalBytes, 3);
            // Integer division, so the window updates once per whole MiB. For example, 5,500,000
            // bytes gives 5, and the next update comes at 6,291,456 bytes (6 × 1,048,576).
            var smb = DoubleExt.RoundDown((args.TransferredBytes / 1024 / 1024).ToDouble());
            if (smb != m_TransferredMB)
            {
                win?.Update(percent);
                m_TransferredMB = smb;
            }
            // At 100% the window closes without a message, whatever the MD5 check later finds.
            if (percent >= 100)
                CloseUploadWindow(true, false);
        }

        #region updown

        /// <summary>
        /// 删除图片
        /// </summary>
        /// <param name="deletePath"></param>
        /// <returns></returns>
        public static string DeleteFile(string url, string key)
        {
            // Posts {"keys":[key]} to the given delete URL and returns the raw response text. On
            // any error it shows the error and returns null.
            try
            {
                var json = new JObject();
                var array = new JArray();
                array.Add(key);
                json.Add("keys", array);
                var strjson = json.ToString();
                var restClient = new RestClient(url, HttpVerb.POST, strjson);
                var endpoint = restClient.PostRequest();
                return endpoint;
            }
            catch(Exception ex)
            {
                MessageShowBase.Show(ex);
                return null;
            }
        }

        /// <summary>
        /// 删除Revit模型文件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string DeleteRevitFile(string key)
        {
            var systemId = RALVANOConst.RevitServiceId;
            var revit_service_secret = RALVANOConst.RevitServiceSecret;
            // Uses the files_delete endpoint with the Revit identity. DeleteDevFile and
            // DeleteDevImage differ only in identity and endpoint.
            var url = string.Format("{0}image-service/common/files_delete?systemId={1}&secret={2}", RALVANOConst.ImageServiceLocalHost,
                systemId, revit_service_secret);

            return DeleteFile(url, key);
        }

        /// <summary>
        /// 删除Dev文件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string DeleteDevFile(string key)
        {
            var dev_service_id = RALVANOConst.DevServiceId;
			var dev_service_secret = RALVANOConst.DevServiceSecret;
			var url = string.Format("{0}image-service/common/files_delete?systemId={1}&secret={2}", 
                RALVANOConst.ImageServiceLocalHost,
				dev_service_id, dev_service_secret);

			return DeleteFile(url, key);
        }

        public static string DeleteDevImage(string key)
        {
            var dev_service_id = RALVANOConst.DevServiceId;
            var dev_service_secret = RALVANOConst.DevServiceSecret;
            // The images_delete endpoint, unlike files_delete used for files.
            var url = string.Format("{0}image-service/common/images_delete?systemId={1}&secret={2}", RALVANOConst.ImageServiceLocalHost,
                dev_service_id, dev_service_secret);

            return DeleteFile(url, key);
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static bool UploadFile(FileServiceSetting setting, string key, byte[] bytes)
        {
            // Returns true only when the JSON reply has Result equal to "success". Any other reply
            // is raised with its ResultMsg, and the catch passes every exception on to the caller.
            try
            {
                var url = $"{RALVANOConst.ImageServiceLocalHost}image-service/common/file_upload?systemId={setting.SystemId}&secret={setting.Secret}&key={key}&overwrite=true";
                
                var stream = new MemoryStream(bytes);
                var s = RequestClient.UploadFile(url, stream);
                var jObejct = JObject.Parse(s);
                if (jObejct["Result"].ToString() == "success")
                {
                    return true;
                }
                throw new Exception(jObejct["ResultMsg"].ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool UploadFile(FileServiceSetting setting, string key, string filePath)
        {
            try
            {
                var bytes = File.ReadAllBytes(filePath);
                // The result is not checked: the overload above either returns true or throws.
                var result = UploadFile(setting, key,bytes);;
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 下载文件 (key in image server)
        /// </summary>
        /// <param name="key"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static byte[] DownloadFile(FileServiceSetting setting, string key)
        {
            // Only systemId is sent for a read; the secret is not part of this URL.
            var url = $"{RALVANOConst.ImageServiceLocalHost}image-service/common/file_get/{key}?systemId={setting.SystemId}";
            try
            {
                var bytes = RequestClient.DownloadFile(url);
                return bytes;
                
            }
            catch
            {
                throw ;
            }
        }

        public static bool DownloadFile(FileServiceSetting setting, string key, string filePath)
        {
            try
            {
                //创建文件夹
                var dirPath = Directory.GetParent(filePath).FullName;
                // Creates the parent folder so that WriteAllBytes can create the file.
                if (!Directory.Exists(dirPath)) Directory.CreateDirectory(dirPath);

                var bytes = DownloadFile(setting, key);
                // A null download is turned into an exception, so this method returns only true or
                // throws.
                if (bytes == null) throw new Exception("下载文件失败");

                File.WriteAllBytes(filePath,bytes);
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Posts {"prefix":…} to files_list and deserializes the reply's Content field as a list of
        /// keys. A null result becomes an empty list.
        /// </summary>
        public static List<string> GetFiles(FileServiceSetting setting,string prefix)
        {
            var files = new List<string>();
            var url = $"{RALVANOConst.ImageServiceLocalHost}image-service/common/files_list?systemId={setting.SystemId}&secret={setting.Secret}";
            var json = new JObject();
            json.Add("prefix", prefix);
            var result = RequestClient.Post(url, json);
            //解析返回json
            var r = JObject.Parse(result);

            files = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(r["Content"].ToString()) ?? new List<string>();
            return files;
        }

        public static List<string> DeleteFiles(FileServiceSetting setting,  List<string> inputFiles)
        {
            var deleteList = new List<string>();

            // Null or empty input returns an empty list without any request.
            if (inputFiles.IsNullOrEmptyExt()) return deleteList;

            var url = $"{RALVANOConst.ImageServiceLocalHost}image-service/common/files_delete?systemId={setting.SystemId}&secret={setting.Secret}";
            var json = new JObject();
            var array=new JArray();
            inputFiles.ForEach(s => array.Add(s));
            json.Add("keys", array);
            var result = RequestClient.Post(url, json);
            //解析返回json
            var r = JObject.Parse(result);
            // Content is read as the list of keys the service reports, and DeleteFile below relies
            // on it.
            deleteList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(r["Content"].ToString()) ?? new List<string>();
            return deleteList;
        }

        public static bool DeleteFile(FileServiceSetting setting, string file)
        {
            var deletes = DeleteFiles(setting, new List<string>() {file});
            var deletedOne = deletes?.FirstOrDefault();
            // True only when the first key returned equals the requested one exactly. An empty
            // reply gives null, which yields false unless file is itself null.
            return deletedOne == file;
        }

        #endregion
        
    }

    /// <summary>
    /// Identity and secret for one image-service system. The static instances are built once from
    /// RALVANOConst.
    /// </summary>
    public class FileServiceSetting
    {
        /// <summary>
        /// Runs once, on first use of the type, so later changes to RALVANOConst are not picked up
        /// by these two instances.
        /// </summary>
        static FileServiceSetting()
        {
            RevitSetting = new FileServiceSetting
            {
                SystemId = RALVANOConst.RevitServiceId,
                Secret = RALVANOConst.RevitServiceSecret
            };

            DevSetting = new FileServiceSetting
            {
                SystemId = RALVANOConst.DevServiceId,
                Secret = RALVANOConst.DevServiceSecret
            };
        }

        public static FileServiceSetting RevitSetting { get; private set; }
        public static FileServiceSetting DevSetting { get; private set; }

        /// <summary>
        /// Defaults to empty strings, so an unset instance yields URLs with empty systemId and
        /// secret values.
        /// </summary>
        public string SystemId { get; set; } = "";
        public string Secret { get; set; } = "";

    }
}
