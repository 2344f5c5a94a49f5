/*
 * Lets the user pick any local file and uploads it under a new time-based key. Only when the
 * upload succeeds does it append the file to the shown attachment list and rewrite the equipment's
 * "Archive" property from that whole list.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMainten;
using QUAVADOR.RevitUtils;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.EquipAttachment
{
    /// <summary>
    /// 构件设备文件视图空间的展示
    /// 现在的上传文件可以直接上传
    /// </summary>
    public class VmDeviceDocument : BaseViewModelStub
    {

        public MRevitEquipBase MRevitEquip { get; set; }

        public ObservableCollection<MServiceAttachment> ServiceImages { get; set; }


        /// <summary>
        /// MRevitEquip and ServiceImages must both be set before this runs. A cancelled picker
        /// returns an empty path, and then nothing happens.
        /// </summary>
        [Command()]
        public void AddItem(object param)
        {
            try
            {
                var equipUse = ServiceImageType.file;
                var filePath = ServiceImageOperate.SelectFile(equipUse, out string imageName);
                if (filePath.IsNotNullEmpty())
                {
                    imageName = filePath.GetFileName();
                    // The key is the current time, from two-digit year down to ten-thousandths of
                    // a second, plus the source extension. A picked report.pdf therefore gets a
                    // sixteen-digit key ending in .pdf.
                    string imageKey = DateTime.Now.ToString("yyMMddHHmmssffff") + Path.GetExtension(filePath);
                    //添加文件处理
                    MServiceDrawing image = new MServiceDrawing(imageKey, imageName, equipUse);
                    image.MRevitEquip = MRevitEquip;
                    //上传
                    if (UpLoadFileRequest.UpLoadRevitFile(filePath, imageKey).IsSuccessRequest())
                    {
                        ServiceImages.Add(image);
                        //更新构件设备文档属性里的内容
                        ServiceImageOperate.UpdateAttachmentValue(MRevitEquip, ServiceImages.ToList(), "Archive");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in picking, uploading or saving is shown to the user instead of
                // propagating.
                MessageShow.Show(ex, false);
            }
        }

        public bool CanAddItem(object param)
        {
            return true;
        }
     }
}
