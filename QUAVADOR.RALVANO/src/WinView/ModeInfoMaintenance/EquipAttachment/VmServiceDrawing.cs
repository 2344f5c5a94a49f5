/*
 * Adds a drawing file to an equipment item. The user picks a file and it is uploaded under a fresh
 * time-based key. Only after a successful upload is it added to ServiceImages and the full list
 * written to the equipment's "Drawing" property.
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
using ServiceImageType = QUAVADOR.RALVANO.Model.ServiceImageType;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.EquipAttachment
{
    public class VmServiceDrawing : BaseViewModelStub
    {
        public MRevitEquipBase MRevitEquip { get; set; }

        public ObservableCollection<MServiceAttachment> ServiceImages { get; set; }




        /// <summary>
        /// Needs MRevitEquip and ServiceImages assigned beforehand. An empty path from a cancelled
        /// picker skips all work.
        /// </summary>
        [Command()]
        public void AddItem(object param)
        {
            try
            {
                
                var equipUse = ServiceImageType.file;
                var filePath=ServiceImageOperate.SelectFile(equipUse, out string imageName);
                if (filePath.IsNotNullEmpty())
                {
                    imageName = filePath.GetFileName();
                    // Sixteen digits of local time, from two-digit year to ten-thousandths of a
                    // second, followed by the picked file's extension, such as .dwg.
                    string imageKey = DateTime.Now.ToString("yyMMddHHmmssffff") + Path.GetExtension(filePath);
                    //添加照片处理
                    MServiceDrawing image = new MServiceDrawing(imageKey, imageName, equipUse);
                    image.MRevitEquip = MRevitEquip;
                    //上传
                    if (UpLoadFileRequest.UpLoadRevitFile(filePath, imageKey).IsSuccessRequest())
                    {
                        // The entry is added before the property write, so the written list
                        // already contains it. A failed upload leaves both the list and the
                        // property untouched.
                        ServiceImages.Add(image);
                        //更新构件设备服务空间照片属性里的内容
                        ServiceImageOperate.UpdateAttachmentValue(MRevitEquip, ServiceImages.ToList(), "Drawing");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false);
            }
        }

        public bool CanAddItem(object param)
        {
            return true;
        }
     }
}
