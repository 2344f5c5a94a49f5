/*
 * Represents one document in an equipment's "Archive" list and carries its own commands. Each
 * command receives the owning ObservableCollection as its parameter, so renaming and deleting can
 * rewrite the whole Archive property from that collection. Opening the content downloads the file
 * by its key. A parameter that is not such a collection makes rename and delete return without
 * doing anything.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance;
using QUAVADOR.RevitUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMainten
{
    /// <summary>
    /// 服务空间中构件设施文档展示
    /// </summary>
    public class DeviceDocument : MServiceAttachment
    {
        /// <summary>
        /// Takes only key, name and type from the given attachment. MRevitEquip has to be assigned
        /// afterwards for rename and delete to write to an equipment item.
        /// </summary>
        public DeviceDocument(MServiceAttachment attachment):this(attachment.ImageKey,attachment.ImageName,attachment.ImageType) { }

        public DeviceDocument(string mImageKey,string mImageName,ServiceImageType imagetype):
            base(mImageKey,mImageName,imagetype){}

        [CommandAttribute]
        public void ChangeName(object param)
        {
            var parentData = param as ObservableCollection<MServiceAttachment>;
            if (parentData == null) return;
            try
            {
                // Writes the collection as it now stands, so a name already changed on this item
                // is saved along with every other entry.
                ServiceImageOperate.UpdateAttachmentValue(MRevitEquip, parentData.ToList(), "Archive");
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false);
            }
        }

        public bool CanChangeName(object param)
        {
            return true;
        }

        [CommandAttribute]
        public void ChangeContent(object param)
        {
            try
            {
                UploadAttachRequest.DownloadAttach(ImageKey);
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false);
            }
        }

        public bool CanChangeContent(object param)
        {
            return true;
        }

        [CommandAttribute]
        public void DelItem(object param)
        {
            var parentData = param as ObservableCollection<MServiceAttachment>;
            if (parentData == null) return;
            try
            {
                // Removing first means the rewritten property no longer lists this document. Only
                // the property value is rewritten here; no delete request is sent.
                parentData.Remove(this);
                //重新保存值
                ServiceImageOperate.UpdateAttachmentValue(MRevitEquip, parentData.ToList(), "Archive");
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false);
            }
        }

        public bool CanDelItem(object param)
        {
            return true;
        }
    }
}
