using System;
using System.IO;
using System.Windows;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// Picks the kind of a new picture, then the file, and uploads it; true once it is uploaded.
    /// </summary>
    public partial class WinSelImageType : WinBase
    {
        public WinSelImageType()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The uploaded entry; a video is listed by its snapshot, as GetEquipServiceImages lists
        /// it.
        /// </summary>
        public MServiceAttachment ServiceImage { get; private set; }

        private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var imageType = radioPanorama.IsChecked == true ? ServiceImageType.panorama
                    : radioVideo.IsChecked == true ? ServiceImageType.video
                    : ServiceImageType.image;
                var path = ServiceImageOperate.SelectFile(imageType, out string imageName);
                if (path.IsNullOrEmpty()) return;

                // The key is the time down to ten-thousandths of a second plus the file's
                // extension, as for the other attachments.
                var imageKey = DateTime.Now.ToString("yyMMddHHmmssffff") + Path.GetExtension(path);
                var image = new MServiceImageModify(imageKey, imageName, imageType);
                var snapshot = ServiceImageOperate.UploadAttachment(image, path);
                ServiceImage = imageType == ServiceImageType.video ? snapshot : image;
                if (ServiceImage != null) DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false);
            }
        }
    }
}
