/*
 * Dialog that lists floors in its dgFloors grid; the write-only UploadFloors property hands the
 * collection straight to the grid as its ItemsSource.
 */
using System.Collections.ObjectModel;

namespace QUAVADOR.RALVANO.WinView.Upload
{
    /// <summary>
    /// 本地模型文件已过期的楼层列表，上传前提示先更新
    /// WinUploadTipFileOverdue.xaml 的交互逻辑
    /// </summary>
    public partial class WinUploadTipFileOverdue : RevitUtils.Windows.WinBase
    {
        public WinUploadTipFileOverdue()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 过期楼层
        /// </summary>
        public ObservableCollection<UploadFloor> UploadFloors
        {
            set { dgFloors.ItemsSource = value; }
        }
    }
}
