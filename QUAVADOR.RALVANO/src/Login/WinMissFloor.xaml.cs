/*
 * Shows a prompt that lists floors whose model files are missing and then hands off to the
 * download and main window flow. IsMissFile fills Items from DalModeFileManange.GetMissFileFloors
 * and reports whether any floor is listed; the window binds to itself, so Items feeds the XAML.
 * Each button sets DialogResult and calls DoSomething. Only the solve button turns the
 * file-management display flag back on after the constructor clears it. DoSomething closes the
 * window, localizes the current project, starts MainWindow if the download succeeds, and then
 * shuts the application down.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.Revit;

namespace QUAVADOR.RALVANO.Login
{
    /// <summary>
    /// WinMissFloor.xaml 的交互逻辑
    /// </summary>
    public partial class WinMissFloor : Window
    {
        #region 隐藏右上角X按钮

        private const int GWL_STYLE = -16;
        /// <summary>
        /// Clearing this style bit removes the title-bar system menu and its close button, so the
        /// user can leave only through one of the two buttons.
        /// </summary>
        private const int WS_SYSMENU = 0x80000;
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        #endregion

        public WinMissFloor()
        {
            InitializeComponent();
            Loaded += WinMissFloor_Loaded;
            Title = "缺少楼层模型文件提示" + string.Format("({0})", RALVANOControl.ProjectCur);
            DataContext = this;
            // The flag starts as false for every prompt, so only BtnToSolve_OnClick turns it on.
            ProjectDirOperate.SaveShowModeFileManageSate(false);
        }

        /// <summary>
        /// 界面在已加载状态下执行
        /// </summary>
        private void WinMissFloor_Loaded(object sender, RoutedEventArgs e)
        {
            //隐藏右上角×按钮
            var hwnd = new WindowInteropHelper(this).Handle;
            // The native handle exists only once the window is loaded, which is why the style
            // change runs here and not in the constructor.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        /// <summary>
        /// 放弃处理
        /// </summary>
        private void BtnEsc_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            DoSomething();
        }

        /// <summary>
        /// 去处理
        /// </summary>
        private void BtnToSolve_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            ProjectDirOperate.SaveShowModeFileManageSate(true);
            DoSomething();
        }

        /// <summary>
        /// 下载操作
        /// </summary>
        public void DoSomething()
        {
            Close();
            ProjectDirOperate.LocalizeCurProject();
            if (DalUploadFloor.BeginDownLoadFile())
            {
                var mw = new MainWindow();
                mw.Start();
            }
            // Shutdown is requested after MainWindow.Start returns, whether or not the download
            // succeeded.
            Application.Current.Shutdown();
        }

        public ObservableCollection<TreeNodeItem> Items { get; set; }

        /// <summary>
        /// 是否有模型文件丢失
        /// </summary>
        public bool IsMissFile()
        {
            // Items is replaced on each call, and the result is true when at least one floor is
            // missing.
            Items = new ObservableCollection<TreeNodeItem>(DalModeFileManange.GetMissFileFloors(true));
            return Items.Count != 0;
        }
    }
}
