/*
 * Represents an existing picture, panorama or video-screenshot entry in an equipment's "Pic" list,
 * with commands to rename, replace and delete it. Rename and delete receive the owning collection,
 * whose last element is the add placeholder, and write every element except that last one back to
 * the property. Replacing content uploads a new file under the same key, so neither the list nor
 * the property needs to change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance
{
    public class MServiceImageModify : MServiceAttachment
    {
        public MServiceImageModify(string mImageKey, string mImageName, ServiceImageType imagetype) : base(mImageKey, mImageName, imagetype) {}

        [CommandAttribute]
        public void ChangeName(object param)
        {
            var parentData = param as ObservableCollection<MServiceAttachment>;
            if (parentData == null) return;
            try
            {
                // Take(Count - 1) drops the trailing placeholder. This relies on the list having
                // been built by GetEquipServiceImages or kept in that order.
                MRevitEquip.UpdateAttachmentValue(parentData.Take(parentData.Count - 1).ToList(), "Pic");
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
        public void UpdateItem(object param)
        {
            try
            {
                // The picker is filtered by this item's own type, so a video screenshot entry asks
                // for an MP4 file.
                var imagePath = ServiceImageOperate.SelectFile(ImageType, out string imageName);
                if (string.IsNullOrEmpty(imagePath)) return;
                // For a screenshot the picked file is a video. It is uploaded as type video under
                // the key derived from the screenshot key, which also generates and uploads a new
                // first-frame screenshot.
                if (CommonTool.IsVideoImage(this))
                {
                    var videoKey = CommonTool.GetVideoKeyByImageKey(ImageKey);
                    var imageMode = new MServiceImageModify(videoKey, ImageName, ServiceImageType.video);
                    ServiceImageOperate.UploadAttachment(imageMode, imagePath);
                }
                else { 
                    var mode = ServiceImageOperate.UploadAttachment(this, imagePath);
                }
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false);
            }
        }

        public bool CanUpdateItem(object param)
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
                // Removal happens before the write. Afterwards the placeholder is still last, so
                // Take excludes only it.
                parentData.Remove(this);
                //重新保存值
                MRevitEquip.UpdateAttachmentValue(parentData.Take(parentData.Count - 1).ToList(), "Pic");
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
