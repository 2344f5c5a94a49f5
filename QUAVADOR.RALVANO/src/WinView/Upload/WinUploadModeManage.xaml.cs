/*
 * Upload window that hands the work to its DataContext view model: it checks CanUpload, runs
 * Upload, then closes.
 */
using System.Windows;
using System.Windows.Controls;
using Aliyun.OSS;
using Autodesk.Revit.DB;
using WelraTec;
using WelraTec.Common;
using WelraTec.Wpf;
using NPOI.SS.Formula.Functions;
using OGS = Autodesk.Revit.DB.OverrideGraphicSettings;
namespace QUAVADOR.RALVANO.WinView.Upload
{
    /// <summary>
    /// WinUploadModeManage.xaml 的交互逻辑
    /// </summary>
    public partial class WinUploadModeManage : RevitUtils.Windows.WinBase
    {
        public WinUploadModeManage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 上传勾选的楼层，完成后关闭
        /// </summary>
        private void BtnUpload_OnClick(object sender, RoutedEventArgs e)
        {
            // This direct cast throws unless DataContext holds a VMUploadModeManage. Both calls
            // below pass null as their parameter.
            var vm = (VMUploadModeManage)DataContext;
            if (!vm.CanUpload(null)) return;
            vm.Upload(null);
            Close();
        }
    }
}
