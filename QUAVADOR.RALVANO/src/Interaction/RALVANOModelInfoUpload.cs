/*
 * Exports each floor's model data, uploads it as gzip-compressed JSON, records the new file name
 * on the floor's platform record, and deletes the previous file. UpdateRalvanoInfo must run
 * ExecuteExport on a document before UploadRalvanoInfo. The upload reads the static
 * RalvanoElementManager.RALVANODb that the export fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.DotNetUtils.Serializer;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.RevitExport;
using QUAVADOR.RALVANO.WinView.TraceView;
using QUAVADOR.Models;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.Interaction
{
    public class RALVANOModelInfoUpload
    {
        //把模型信息上传到数据平台
        public static bool UploadRalvanoInfo(string floorId)
        {
            bool hasSuccess = false;

            // The name is the floor ID, a 14-digit timestamp and "bim.jsonz". Two uploads for the
            // same floor within one second therefore share a name.
            string fileFullPath = $"{floorId}" + DateTime.Now.ToString("yyyyMMddHHmmss") + "bim.jsonz";
            var exportDb = RalvanoElementManager.RALVANODb;
            string json = string.Empty;
            if (exportDb != null)
            {
                json = exportDb.ToJsonString();
            }

            // With no export data or empty JSON, nothing is uploaded and false is returned.
            if (!string.IsNullOrEmpty(json))
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
                byte[] compress = CompressUtil.GZipCompress(bytes);//对json对象的字符串内容压缩

                bool isSuccess = UpLoadFileRequest.UploadFile(FileServiceSetting.RevitSetting, fileFullPath, compress);
                // A failed upload returns before the old file or the floor record is touched.
                if (!isSuccess) return false;
                // Deleting the previous file is best effort: any error is ignored, and the record
                // is still updated.
                try
                {
                    var floor = DalCommon.GetRALVANOData(floorId).Create<FloorItem>();
                    if (floor != null)
                    {
                        string lastFile = floor.FloorMap;
                        if (!string.IsNullOrEmpty(lastFile))
                        {
                            UpLoadFileRequest.DeleteRevitFile(lastFile);
                        }
                    }
                }
                catch (Exception) { }

                var jobj = CommonTool.GetPropertyJObject(RALVANOBuiltInParameter.FloorMap, fileFullPath);
                // The result depends only on whether the floor record accepted the new file name.
                hasSuccess = CommonConvert.UpdateInfosSigle(floorId, jobj);
            }

            return hasSuccess;
        }

        public static bool UpdateRalvanoInfo(List<CalcContext> contexts)
        {
            var dic = new Dictionary<string, bool>();
            var failed = false;
            var openedDocs = ExternalDataWrapper.Current.App.Documents.ToList<Autodesk.Revit.DB.Document>();
            foreach (var context in contexts)
            {
                // Null contexts are skipped and do not count as failures.
                if (context == null) continue;
                var hasOpened = false;
                try
                {
                    LoadingOperation.Update();

                    hasOpened = openedDocs.Any(d => d.PathName == context.MFloor.FullPath);
                    context.OpenDocument();

                    var doc = context.RevitDoc;
                    RalvanoElementManager.ExecuteExport(doc);

                    string curFilename = doc.PathName.GetFileName();
                    var state = UploadRalvanoInfo(curFilename);
                    dic[curFilename] = state;
                }
                catch (Exception exp)
                {
                    // The error is logged with its stack trace, and the loop moves on to the next
                    // floor.
                    Log4Net.Debug(exp.StackTrace + "\r\n" + exp.Message);
                    failed = true;
                }
                finally
                {
                    // Only documents this loop opened are closed; one the user had open stays.
                    if (!hasOpened)
                    {
                        context.CloseDocument();
                    }
                }
            }
            // A floor whose export or upload threw makes the result false.
            return !failed && dic.All(kv => kv.Value);
        }
    }
}
