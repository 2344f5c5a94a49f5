/*
 * Builds image-service URLs for getting and uploading files, and moves Revit files between the
 * local disk and that service. Download and upload both open a progress window through
 * UpLoadFileRequest and update it from the transfer's TransferProgress events. The window is
 * closed when a transfer reaches 100% and its Cur equals its Count, that is, after the last file
 * of a batch. On failure the error is shown in a message box and the window is closed with a
 * failure flag. The key-only URL overloads use FileServiceSetting.RevitSetting.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.FileOperate;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.Login;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.Utilities;
using System;
using System.IO;
using System.Linq;

namespace QUAVADOR.RALVANO.RequestData
{
    public class FileContentTransferUnit 
    {
        #region Refactor file uplaod and download method
        /// <summary>
        /// Get Download url for remote file
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string DownloadFileUrl(FileServiceSetting setting, string key)
        {
            // The key goes in the path and the system id is the only query parameter. For example,
            // key "a.rvt" with system id "S" gives
            // ...image-service/common/file_get/a.rvt?systemId=S.
            string url = string.Format("{0}image-service/common/file_get/{1}?systemId={2}",
                                             RALVANOConst.ImageServiceLocalHost,
                                             key,
                                             setting.SystemId);

            return url;
        }
        /// <summary>
        /// Get Upload url for remote file
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string UploadFileUrl(FileServiceSetting setting, string key)
        {
            // System id, secret and key are all query parameters, and overwrite=true asks the
            // service to replace any file already stored under the same key.
            string url = string.Format("{0}image-service/common/file_upload?systemId={1}&secret={2}&key={3}&overwrite=true",
                                                  RALVANOConst.ImageServiceLocalHost,
                                                  setting.SystemId,
                                                  setting.Secret,
                                                  key);

            return url;
        }

        public static string DownloadFileUrl(string key)
        {
            return DownloadFileUrl(FileServiceSetting.RevitSetting, key);
        }
        
        public static string UploadFileUrl(string key)
        {
            return UploadFileUrl(FileServiceSetting.RevitSetting, key);
        }
        /// <summary>
        /// 从服务器异步下载文件
        /// </summary>
        /// <param name="item1">本地文件</param>
        /// <param name="item2">1为Revit模型，2为9系模型</param>
        /// <param name="item3">云端模型标识</param>
        /// <returns></returns>
        public static bool DownLoadFileAsync(Tuple<string, int ,string> tuple,int count,int cur)
        {
            bool isSucceed = false;

            string localFileName = tuple.Item1;
            string movelName = tuple.Item3;

            // The cloud key is derived from the local file name, and it is this key, not Item3,
            // that the download URL uses. Item3 is only shown in the progress window.
            string fileName = CommonTool.GetCloudRevitName(localFileName);

            int revitType = tuple.Item2;
            // For type 2, the existing local file is backed up before it is overwritten below.
            if (revitType == 2)
                FloorFileOperate.BakFile(localFileName);

            try
            {
                string url = DownloadFileUrl(fileName);
                GetFlieContent getcontent = new GetFlieContent(url);

                // The offset stays 0, so end and total are simply the event's transferred and
                // total bytes.
                long stargIndex = 0;
                UpLoadFileRequest.ShowDownloadWindow(tuple.Item3, localFileName, count, cur);
                getcontent.TransferProgress += (object s, StreamProgressArgs args) =>
                {
                    long end = stargIndex + args.TransferredBytes;
                    long total = stargIndex + args.TotalBytes;

                    #region true process
                    // The percentage is rounded to three decimals; for example, 512 of 2048 bytes
                    // gives 25.
                    double per = Math.Round(((double)end / (double)total) * 100d, 3);
                    System.Diagnostics.Debug.WriteLine("ProgressCallback - TotalBytes:{0}M, TransferredBytes:{1}M,上传百分比:{2}%", Math.Round(total / 1024.0 / 1024, 3), Math.Round(end / 1024.0 / 1024, 3), per);

                    WinMFMDownloadProcress win = UpLoadFileRequest.GetProcessWin();
                    #endregion

                    if (win != null)
                    {
                        win.Update(per);
                    }

                    // The window closes only after the last file of a batch (Cur equal to Count)
                    // completes. For earlier files it stays open for the next one.
                    if (end >= total)
                    {
                        if (win != null && win.Count == win.Cur)
                        {
                            UpLoadFileRequest.CloseDownloadWin(true, false);
                        }
                    }
                };

                // The progress handler is attached before this call so it can follow the transfer.
                // The whole file is held in memory and then written to localFileName in one go.
                byte[] content = getcontent.GetContent();
                FileStreamOperate.WriteFile(content.ToArray(), localFileName);

                isSucceed = true;
            }
            catch (System.Exception ex)
            {
                // Any exception from building the URL, transferring or writing ends here: the
                // message is shown, the window is closed as failed, and false is returned.
                MessageShowBase.Infomation("Revit文件下载失败！" + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                isSucceed = false;
                UpLoadFileRequest.CloseDownloadWin(isSucceed, false);
                return isSucceed;
            }

            return isSucceed;
        }
        /// <summary>
        /// 上传文件到云端
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="floorName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool UpLoadRevitAsync(string floorName, string filePath, string fileName, int count, int cur)
        {
            bool isSucceed = true;

            string key = string.Format("{0}{1}", RALVANOConst.OssClientFileKey, fileName);

            // The upload URL uses fileName alone as the key.
            string url = UploadFileUrl(fileName);

            try
            {
                // The whole local file is read into memory and wrapped in a stream for
                // PutFlieContent. The stream is disposed once the put finishes or throws.
                using (MemoryStream stream = new MemoryStream(FileStreamOperate.ReadFile(filePath)))
                {
                    PutFlieContent content = new PutFlieContent(url, stream);
                    UpLoadFileRequest.ShowUploadWindow(floorName, filePath,count,cur);
                    content.TransferProgress += (object sender, StreamProgressArgs args) =>
                    {
                        try
                        {
                            // The percentage of bytes sent is rounded to three decimals; for
                            // example, 3 of 4 bytes gives 75.
                            double per = Math.Round(((double)args.TransferredBytes * 100 / args.TotalBytes), 3);
                            System.Diagnostics.Debug.WriteLine("ProgressCallback - TotalBytes:{0}M, TransferredBytes:{1}M,上传百分比:{2}%", args.TotalBytes / 1024 / 1024, args.TransferredBytes / 1024 / 1024, per);
                            
                            WinMFMUploadProcress win = UpLoadFileRequest.GetUpProcessWin();
                            if (win != null)
                            {
                                win.Update(per);
                            }

                            // As with downloads, the window closes only when the last file of the
                            // batch reaches 100%.
                            if(per >= 100)
                            {
                                if (win != null && win.Count == win.Cur)
                                {
                                    UpLoadFileRequest.CloseUploadWindow(true, false);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    };

                    string result = content.PutContent();

                    JObject jObjectRet = JObject.Parse(result);

                    // The response must be JSON whose "Result" is "success". Any other value
                    // throws with "ResultMsg" as the message, which the catch turns into a message
                    // box and a false return.
                    if (jObjectRet["Result"].ToString() == "success")
                    {
                        return true;
                    }
                    else
                        throw new System.Exception(jObjectRet["ResultMsg"].ToString());
                }
            }
            catch (System.Exception ex)
            {
                MessageShowBase.Infomation("Revit文件上传载失败！" + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                isSucceed = false;
                UpLoadFileRequest.CloseUploadWindow(isSucceed, false);
            }

            return isSucceed;
        }
        #endregion
    }
}
