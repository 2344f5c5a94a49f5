/*
 * Represents one entry in an equipment's "Drawing" list. Rename and delete take the owning
 * ObservableCollection as their parameter and save that whole collection back to the Drawing
 * property, while ChangeContent downloads the file stored under ImageKey. A parameter of any other
 * type turns rename and delete into no-ops.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance;
using QUAVADOR.RevitUtils;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMainten
{
    public class MServiceDrawing : MServiceAttachment
    {
        /// <summary>
        /// Copies key, name and type only. MRevitEquip must still be assigned before the save-based
        /// commands can target an equipment item.
        /// </summary>
        public MServiceDrawing(MServiceAttachment attachment) : this(attachment.ImageKey, attachment.ImageName, attachment.ImageType) { }

        public MServiceDrawing(string mImageKey, string mImageName, ServiceImageType imagetype) :
            base(mImageKey, mImageName, imagetype) { }

        [CommandAttribute]
        public void ChangeName(object param)
        {
            var parentData = param as ObservableCollection<MServiceAttachment>;
            if (parentData == null) return;
            try
            {
                // Saves every entry of the collection, so the current name of this item is stored
                // along with the rest.
                ServiceImageOperate.UpdateAttachmentValue(MRevitEquip, parentData.ToList(), "Drawing");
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
                // The item leaves the local collection before the save, so the Drawing property is
                // rewritten without it. The uploaded file itself is not deleted here.
                parentData.Remove(this);
                //重新保存值
                ServiceImageOperate.UpdateAttachmentValue(MRevitEquip, parentData.ToList(), "Drawing");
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
