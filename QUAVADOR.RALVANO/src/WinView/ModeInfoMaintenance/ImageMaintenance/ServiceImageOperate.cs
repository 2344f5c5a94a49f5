/*
 * Shared helpers behind the attachment lists: they choose local files, upload them to the matching
 * endpoint, and convert between an equipment item's JSON cloud info and the collections the views
 * bind to. GetEquipServiceImages reads the "Pic" array into MServiceImageModify items plus a
 * trailing add placeholder, and UpdateAttachmentValue writes a list back under a given property
 * key. The reader drops video entries and the writer recreates one from each video screenshot, so
 * a screenshot and its video are saved as a pair. Uploading a video triggers UploadVideoImage,
 * which extracts a frame, waits for it on disk and uploads it as the screenshot.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMainten;
using QUAVADOR.RevitUtils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance
{
    public static class ServiceImageOperate
    {
        /// <summary>
        /// Each entry becomes an object with type, key, name and systemId, and an empty list writes
        /// an empty array. For example, a list holding one screenshot yields two objects: the
        /// screenshot, and a video entry whose key comes from GetVideoKeyByImageKey and which
        /// reuses the screenshot's name.
        /// </summary>
        public static void UpdateAttachmentValue(this MRevitEquipBase equip, List<MServiceAttachment> list, string key)
        {
            JArray fileArray = new JArray();
            foreach (MServiceAttachment image in list)
            {
                JObject imageObject = new JObject();
                imageObject.Add("type", image.ImageType.ToString());
                imageObject.Add("key", image.ImageKey);
                imageObject.Add("name", image.ImageName);
                imageObject.Add("systemId", RALVANOConst.DevServiceId);
                fileArray.Add(imageObject);
                //判断如果是视频截图，需要添加对应的视频
                if (CommonTool.IsVideoImage(image))
                {
                    JObject videoObject = new JObject();
                    videoObject.Add("type", ServiceImageType.video.ToString());
                    videoObject.Add("key", CommonTool.GetVideoKeyByImageKey(image.ImageKey));
                    videoObject.Add("name", image.ImageName);
                    videoObject.Add("systemId", RALVANOConst.DevServiceId);
                    fileArray.Add(videoObject);
                }
            }
            // Only the given property key is sent, wrapped as {key: array} after
            // GetPropertyJArray, and stored against equip.Id.
            JObject value = new JObject();
            value.Add(key, CommonTool.GetPropertyJArray(fileArray));
            CommonConvert.UpdateInfosSigle(equip.Id, value);
        }

        /// <summary>
        /// Returns an empty string when the dialog is cancelled, which callers treat as a request
        /// to do nothing. imageName only receives a default label chosen by type.
        /// </summary>
        public static string SelectFile(ServiceImageType imageType, out string imageName)
        {
            string imagePath = "";
            imageName = "新的照片文件";
            var opfile = new Microsoft.Win32.OpenFileDialog();
            opfile.Title = "请选择文件路径";
            switch (imageType)
            {
                case ServiceImageType.image:
                    opfile.Filter = "All Image Files|*.bmp;*.ico;*.gif;*.jpeg;*.jpg;*.png;*.tif;*.tiff" +
                                      "|Windows Bitmap(*.bmp)|*.bmp|Windows Icon(*.ico)|*.ico|Graphics Interchange Format (*.gif)|(*.gif)|JPEG File Interchange Format (*.jpg)|*.jpg;*.jpeg|Portable Network Graphics (*.png)|*.png|Tag Image File Format (*.tif)|*.tif;*.tiff";
                    break;
                case ServiceImageType.panorama:
                    imageName = "新的全景照片文件";
                    opfile.Filter = "All Image Files|*.bmp;*.ico;*.gif;*.jpeg;*.jpg;*.png;*.tif;*.tiff" +
                                      "|Windows Bitmap(*.bmp)|*.bmp|Windows Icon(*.ico)|*.ico|Graphics Interchange Format (*.gif)|(*.gif)|JPEG File Interchange Format (*.jpg)|*.jpg;*.jpeg|Portable Network Graphics (*.png)|*.png|Tag Image File Format (*.tif)|*.tif;*.tiff";
                    break;
                case ServiceImageType.image_video:
                case ServiceImageType.video:
                    imageName = "视频资料";
                    opfile.Filter = "多媒体文件(*.MP4)|*.mp4";
                    break;
                // The file type sets no filter, so any file can be picked.
                case ServiceImageType.file:
                    imageName = "新的文件";
                    break;
            }
            bool? result = opfile.ShowDialog();
            if (result == true)
            {
                imagePath = opfile.FileName;
            }
            return imagePath;
        }

        public static ObservableCollection<MServiceAttachment>
            GetEquipServiceImages(MRevitEquipBase equip)
        {
            //修改初始值加载方式，根据clouldInfo自动加载照片列表
            string cloudInfo = equip.CloudInfos;
            ObservableCollection<MServiceAttachment> serverAttachments = new ObservableCollection<MServiceAttachment>();
            // JObject.Parse throws if CloudInfos is null or not valid JSON, so the equipment must
            // already carry a JSON object.
            JObject mainObject = JObject.Parse(cloudInfo);
            if (mainObject.IsContainKeyEx("Pic"))
            {
                foreach (var imageInfo in mainObject["Pic"])
                {
                    //视频类型的附件不在构件的PIC里显示。
                    ServiceImageType imageType = ((JObject)imageInfo).GetValueEx("type").ConvertToServiceImageType();
                    // Video entries are left out of the list. UpdateAttachmentValue writes them
                    // again from their screenshot entries.
                    if (imageType == ServiceImageType.video)
                    {
                        continue;
                    }
                    MServiceImageModify mode = new MServiceImageModify(
                        ((JObject)imageInfo).GetValueEx("key"),
                         ((JObject)imageInfo).GetValueEx("name"),
                         ((JObject)imageInfo).GetValueEx("type").ConvertToServiceImageType()
                     );
                    mode.MRevitEquip = equip;
                    serverAttachments.Add(mode);
                }
            }
            // The add placeholder is appended last in every case, even when there is no Pic key.
            // The Take(Count - 1) calls elsewhere depend on this.
            var modeAdd = new MServiceImageAdd();
            modeAdd.MRevitEquip = equip;
            serverAttachments.Add(modeAdd);
            return serverAttachments;
        }

        /// <summary>
        /// Types without a case here, such as video, send no delete request.
        /// </summary>
        public static void DelImage(MServiceImageModify mode)
        {
            switch(mode.ImageType)
            {
                case ServiceImageType.panorama:
                case ServiceImageType.image:
                case ServiceImageType.image_video:
                    UpLoadFileRequest.DeleteDevImage(mode.ImageKey);
                    break;
                case ServiceImageType.@file:
                case ServiceImageType.working:
                    UpLoadFileRequest.DeleteDevFile(mode.ImageKey);
                    break;
            }
        }

        /// <summary>
        /// Images go to the image endpoint and files to the file endpoint. Only a video returns
        /// something, namely the screenshot entry made by UploadVideoImage; every other type
        /// returns null.
        /// </summary>
        public static MServiceAttachment UploadAttachment(MServiceAttachment mode, string path)
        {
            switch (mode.ImageType)
            {
                case ServiceImageType.image:
                case ServiceImageType.panorama:
                case (ServiceImageType.image_video):
                    UpLoadFileRequest.UpLoadDevImage(path, mode.ImageKey);
                    break;
                case ServiceImageType.video:
                    UpLoadFileRequest.UpLoadDevFile(path, mode.ImageKey);
                    return UploadVideoImage(mode, path);
                case ServiceImageType.@file:
                    UpLoadFileRequest.UpLoadDevFile(path, mode.ImageKey);
                    break;
            }            
            return null;
        }

        //如果上传的照片有视频文件，自动创建一个有效的，返回视频截图
        public static MServiceAttachment UploadVideoImage(MServiceAttachment mode, string fullPath)
        {
            MServiceImageModify imageModify = null;
            if (mode.ImageType == ServiceImageType.video)
            {
                //上传视频文件，截取第一帧，图片内容设置
                var imageFile = VideoConverter.GetVedioImage(fullPath);
                // Polls every 100 ms for up to 1000 tries, about 100 seconds, because the frame
                // file may not exist yet when GetVedioImage returns. On timeout the user is
                // informed and null is returned.
                int timeout = 0;
                do
                {
                    timeout++;
                    System.Threading.Thread.Sleep(100);
                } while (!File.Exists(imageFile) && timeout < 1000);
                if (timeout >= 1000)
                {
                    DotNetUtils.Others.MessageShowBase.Infomation("生成截图超时");
                    return imageModify;
                }
                if (imageFile.IsNullOrEmpty()) return imageModify;
                //设置上传文件名，取原文件名加截图扩展名
                string imageKey = mode.ImageKey.GetAppointSuffixPath(Path.GetExtension(imageFile));
                imageModify = new MServiceImageModify(imageKey, mode.ImageName, ServiceImageType.image_video);
                // Uploading as image_video takes the image branch of UploadAttachment, so no
                // further recursion happens. The local frame file is then deleted.
                var uploadResult=ServiceImageOperate.UploadAttachment(imageModify, imageFile);
                File.Delete(imageFile);
            }
            return imageModify;
        }

     }
}
