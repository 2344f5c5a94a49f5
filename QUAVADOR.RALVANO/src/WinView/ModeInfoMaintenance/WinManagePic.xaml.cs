using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMainten;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// The equipment's pictures ("Pic"): each entry can be renamed, viewed, replaced or removed,
    /// and the last entry adds one. Every change is saved at once by the entry itself.
    /// </summary>
    public partial class WinManagePic : WinBase, INotifyPGUpdate
    {
        private readonly ObservableCollection<MServiceAttachment> m_ServiceImages;

        public WinManagePic(MRevitEquipBase equipment)
        {
            InitializeComponent();
            m_ServiceImages = ServiceImageOperate.GetEquipServiceImages(equipment);
            lstImages.ItemsSource = m_ServiceImages;
        }

        /// <summary>
        /// Writes the picture count into the row, in the text SetFixedProperty starts it with.
        /// </summary>
        public void UpdateWPG(object obj)
        {
            if (obj is WPG.Data.Property p)
            {
                p.Value = $"共{m_ServiceImages.Count(t => !(t is MServiceImageAdd))}个媒体文件";
            }
        }

        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            (((FrameworkElement)sender).DataContext as MServiceImageAdd)?.AddItem(m_ServiceImages);
        }

        private void BtnView_OnClick(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is MServiceAttachment image)
                H5PageExtend.ShowImage(image);
        }

        private void BtnUpdate_OnClick(object sender, RoutedEventArgs e)
        {
            (((FrameworkElement)sender).DataContext as MServiceImageModify)?.UpdateItem(null);
        }

        private void BtnDel_OnClick(object sender, RoutedEventArgs e)
        {
            (((FrameworkElement)sender).DataContext as MServiceImageModify)?.DelItem(m_ServiceImages);
        }

        private void TxtName_OnLostFocus(object sender, RoutedEventArgs e)
        {
            (((FrameworkElement)sender).DataContext as MServiceImageModify)?.ChangeName(m_ServiceImages);
        }
    }
}
