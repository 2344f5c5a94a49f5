/*
 * Reads the stored file version records for the project and rewrites each record's file name into
 * a floor id. It raises any version of 0 to 1 and then saves each record through
 * FloorVisionConvert.Update, one at a time.
 */
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Serializer;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.Upload;
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Others;

using System;
using QUAVADOR.RALVANO.Calc;
using DocExtend = QUAVADOR.RALVANO.Tools.DocExtend;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.ToolsData
{
    /// <summary>
    /// 更新楼层文件版本
    /// </summary>
    public class UpdateFileVision
    {
        public static void Operate()
        {
            var visions = SerializerByXml.DeserializeList<RevitFileVision>(RALVANOControl.ProjectBasePath, "FileVision.json");
            foreach (var vision in visions)
            {
                vision.FileName = CloudRevitNameToFloorId(vision.FileName);
                var fv = vision.Vision;
                // Only a version of exactly 0 is changed; every other version is saved as it was.
                if (fv == 0) vision.Vision++;
                FloorVisionConvert.Update(vision);
            }


        }
        private static string CloudRevitNameToFloorId(string cloudName)
        {
            // The floor id comes from the segment after the last underscore: X_Y_Z gives Z before
            // GetFileName is applied, and a name without an underscore is used whole.
            string[] cloudNames = cloudName.Split('_');
            return cloudNames[cloudNames.Length - 1].GetFileName();
        }
    }
}
