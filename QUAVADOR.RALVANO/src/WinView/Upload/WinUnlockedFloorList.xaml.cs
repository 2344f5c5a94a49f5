/*
 * Window listing floors that are not locked, built on WinBase; the code-behind only loads its
 * XAML.
 */
using QUAVADOR.RevitUtils.Windows;


namespace QUAVADOR.RALVANO.WinView.Upload
{
    /// <summary>
    /// 未锁定的楼层信息列表界面
    /// WinUnlockedFloorList.xaml 的交互逻辑
    /// </summary>
    public partial class WinUnlockedFloorList : WinBase
    {
        public WinUnlockedFloorList()
        {
            InitializeComponent();
        }
    }
}
