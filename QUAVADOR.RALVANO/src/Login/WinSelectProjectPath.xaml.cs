/*
 * A WPF dialog that asks the user for the workspace directory of one project, identified by the id
 * passed in, and binds its own properties as the view model. When no path is given, the
 * constructor pre-fills the single saved project directory if exactly one exists. On load, it
 * strips the system menu from the window style. Enter only sets DialogResult to true.
 * EnterBeDoThings and NextProcess are public and are not called by this window's own handlers: the
 * first saves the chosen directory and creates the project folder, and the second closes this
 * window and moves on to WinMissFloor.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.Login;
using File = System.IO.File;
using Window = System.Windows.Window;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.DotNetUtils;

namespace QUAVADOR.RALVANO.Login
{
    /// <summary>
    /// WinSelectProjectPath.xaml 的交互逻辑
    /// </summary>
    public partial class WinSelectProjectPath : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Native calls that read and write the window style bits, used together in Window_Loaded.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        //导入SetWindowLong函数
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        const int GWL_STYLE = -16; //窗口样式的位置
        const int WS_SYSMENU = 0x00080000; // 系统菜单

        public WinSelectProjectPath(string id, string path)
        {
            InitializeComponent();
            this.ProjectId = id;
            // With zero or several saved project directories, the path stays empty and the user
            // must choose one.
            if (path.IsNullOrEmpty())
            {
                var projectDirs = ProjectDirOperate.GetProjectDirs();

                if (projectDirs.Count == 1)
                    path = projectDirs[0];
            }

            this.ProjectPath = path;
            // Bindings resolve against this window; the property setters raise PropertyChanged so
            // the view refreshes.
            this.DataContext = this;
            Loaded += Window_Loaded;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // This runs on Loaded because the native handle exists only once the window has been
            // shown.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            int oldWindowStyle = GetWindowLong(hwnd, GWL_STYLE);
            // Only WS_SYSMENU is cleared and the other style bits are kept, which removes the
            // title bar's system menu and close button.
            SetWindowLong(hwnd, GWL_STYLE, (oldWindowStyle & ~WS_SYSMENU));
        }

        /// <summary>
        /// This property is write-only and sets the button content directly rather than through a
        /// binding.
        /// </summary>
        public string BtnCancelText
        {
            set { BtnCancel.Content = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;



        /// <summary>
        /// No change notification is raised here, so the title reflects the ProjectId already set
        /// in the constructor.
        /// </summary>
        public string WinTitle
        {
            get { return $"请指定项目工作区({ProjectId})"; }
        }

        private string m_OFImage;

        public string OFImage
        {
            get { return m_OFImage; }
            set
            {
                m_OFImage = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("OFImage"));
            }
        }
        private string m_ProjectPath;

        public string ProjectPath
        {
            get { return m_ProjectPath; }
            set
            {
                m_ProjectPath = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ProjectPath"));
                // Every path change also recomputes OFImage, whose setter raises its own
                // notification.
                OFImage = CommonTool.GetBtnImagePath(value);
            }
        }
        private string m_ProjectId;
        public string ProjectId
        {
            get { return m_ProjectId; }
            set
            {
                m_ProjectId = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ProjectId"));
            }
        }
        /// <summary>
        /// The base method is not called, so the Closing event is not raised from here.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
        }
        public string ProjectFullPath
        {
            get
            {
                // For example, ProjectPath "D:\Work" and ProjectId "P01" give "D:\Work\P01".
                var path = System.IO.Path.Combine(ProjectPath, ProjectId);
                return path;
            }
        }

        /// <summary>
        /// 选择工程路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BtnEnter_OnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window closes it, and ShowDialog then returns true.
            this.DialogResult = true;
        }

        public void EnterBeDoThings()
        {
            //开始之前先扫描已经创建了但是未绑定项目构件
            LoginRequest.ScanBuildingCreateProject();

            var bProjectdirPath = this.ProjectPath;
            // A bare drive such as "D:" is saved as "D:\", while any path that already contains a
            // backslash is saved unchanged.
            if (!this.ProjectPath.Contains('\\'))
                bProjectdirPath = this.ProjectPath + "\\";
            //向本地保存项目文件
            ProjectDirOperate.SaveProjectDir(ProjectId, bProjectdirPath);
            // The folder is created under the unmodified ProjectPath, not the one with the added
            // backslash.
            CheckAndCreateProjectFolder(this.ProjectPath, ProjectId);
        }




        public void NextProcess()
        {
            // If WinMissFloor reports missing files, its dialog is shown and the flow stops there;
            // otherwise its DoSomething runs directly.
            Close();
            var missFloorWin = new WinMissFloor();
            if (missFloorWin.IsMissFile())
            {
                missFloorWin.ShowDialog();
                return;
            }

            missFloorWin.DoSomething();
        }

        /// <summary>
        /// 检查并创建指定的文件夹。
        /// </summary>
        /// <param name="basePath">父路径</param>
        /// <param name="folderName">要检查和创建的文件夹名称</param>
        private void CheckAndCreateProjectFolder(string basePath, string folderName)
        {
            // 组合完整的文件夹路径
            string targetPath = System.IO.Path.Combine(basePath, folderName);

            // 检查文件夹是否存在
            if (!System.IO.Directory.Exists(targetPath))
            {
                // 如果文件夹不存在，则创建它
                System.IO.Directory.CreateDirectory(targetPath);
            }
        }


        //取消的时候设置Result为false
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
