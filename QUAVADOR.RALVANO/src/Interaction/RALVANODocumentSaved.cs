/*
 * After each save, appends the document's local temp log to the log stored under a key derived
 * from the document. It uploads the combined text and deletes the local file only when the upload
 * succeeds. SaveVersion would raise a version number held in the document inside a transaction,
 * but Handle calls only SaveLog.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RevitUtils.ExtendInterface;
using QUAVADOR.RevitUtils.Version;
using Newtonsoft.Json;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RevitUtils.Log;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.Interaction
{
    public class RALVANODocumentSaved : IDocumentSaved
    {
        public void Handle(object sender, Autodesk.Revit.DB.Events.DocumentSavedEventArgs e)
        {
            var document = e.Document;
            SaveLog(document);
        }


        /// <summary>
        /// 保存日志文件
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private void SaveLog(Document document)
        {
            // If no key is produced, nothing is downloaded and the upload below carries only the
            // local text.
            var newFileKey = ProjectLogManager.CreateLogFileKey(document);
            var old = string.Empty;
            if (!string.IsNullOrEmpty(newFileKey))
            {
                try
                {
                    // A failed download is swallowed and the upload is skipped, so the local log
                    // is kept for the next save.
                    var oldBytes = ProjectLogManager.DownLoadFile(newFileKey);
                    // Null bytes mean nothing is stored yet, so the old text stays empty.
                    if (oldBytes != null)
                    {
                        old = Encoding.UTF8.GetString(oldBytes);
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }


            var strNew = string.Empty;
            var newfilename = document.PathName.ToMD5();
            // The local file is named by the MD5 of the document's full path, so each path has its
            // own temp log.
            string logPath = Path.Combine(AppBaseInfo.AppTempFilePath, $"RALVANO\\{newfilename}TempRevit.log");
            if (File.Exists(logPath))
            {
                using (var reader = new StreamReader(logPath))
                {
                    strNew = reader.ReadToEnd();
                }
            }

            // The stored text comes first and the local text second, so the log grows in save
            // order.
            StringBuilder builder = new StringBuilder();
            builder.Append(old);
            builder.Append(strNew);

            newFileKey = ProjectLogManager.CreateLogFileKey(document);
            var bytes = Encoding.UTF8.GetBytes(builder.ToString());
            bool success = ProjectLogManager.UpLoadFile(newFileKey, bytes);

            // After a failed upload the local file is kept, and its text is sent again, appended,
            // on the next save.
            if (success)
            {
                if (File.Exists(logPath)) File.Delete(logPath);
            }
        }

        /// <summary>
        /// 版本号加一
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private void SaveVersion(Document document)
        {
            ExecuteCmd.ExecuteCommandOnce(
            new ExecuteCmd.ExecuteCommandHandler(() =>
            {
                using (Transaction transaction = new Transaction(document, "版本"))
                {
                    try
                    {
                        transaction.Start();
                        // For an unsaved document this returns without committing, and disposing
                        // the started transaction rolls it back.
                        if (string.IsNullOrEmpty(document.PathName)) return Result.Succeeded;
                        string curFilename = document.PathName.GetFileName();
                        RevitFileVision revitFileVison = DalVisionOperate.GetLocalFileVision(curFilename);
                        // For example, a local record with Vision 4 gives 5. The document is
                        // written only if its current version is empty or differs from "5".
                        int vision = revitFileVison.Vision + 1;
                        var curVersion = DocumentVersionManager.GetVersion(document);
                        if (string.IsNullOrEmpty(curVersion) || vision.ToString() != curVersion.Trim())
                        {
                            DocumentVersionManager.SetVersion(document, vision.ToString());
                        }
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        // Any error rolls back the version change, yet the command still reports
                        // Succeeded.
                        transaction.RollBack();
                    }
                }
                return Result.Succeeded;
            }), () => Result.Succeeded);
        }
    }
}
