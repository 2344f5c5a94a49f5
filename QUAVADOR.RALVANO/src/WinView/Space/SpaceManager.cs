using System;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Interaction;
using QUAVADOR.RALVANO.RevitExport;

namespace QUAVADOR.RALVANO.WinView.Space
{
    /// <summary>
    /// 空间模型上传
    /// </summary>
    public static class SpaceManager
    {
        /// <summary>
        /// 上传楼层模型，供平台计算空间：the saved floor document is exported (walls, separation lines, columns,
        /// spaces, equipment) and uploaded as the floor's map file, as ExportRalvanoModelCommand does for the current
        /// model. The file name of the document is the floor id. Throws when the upload fails.
        /// </summary>
        public static void UploadModel(Document document)
        {
            RalvanoElementManager.ExecuteExport(document);
            var floorId = document.PathName.GetFileName();
            if (!RALVANOModelInfoUpload.UploadRalvanoInfo(floorId))
                throw new Exception($"楼层{floorId}的模型上传失败");
        }

        /// <summary>
        /// 是否新建空间：one the platform does not hold yet (no cloud id).
        /// </summary>
        public static bool IsNewSpaceFlag(ServerSpace space)
        {
            return string.IsNullOrEmpty(space.Space?.Id);
        }
    }
}
