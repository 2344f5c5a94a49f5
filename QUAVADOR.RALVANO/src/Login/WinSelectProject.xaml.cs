/*
 * Lets the user pick one of the given projects, preselecting the one last saved for the current
 * phone number, and on entry hands the choice to RALVANOControl. If no project base path is known
 * yet, it first asks for one through WinSelectProjectPath, and cancelling that dialog shows this
 * window again. Every close saves the selected project id as the last one, and closing without
 * entering the project shuts down the whole application.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace QUAVADOR.RALVANO.Login
{
    /// <summary>
    /// WinSelectProject.xaml 的交互逻辑
    /// </summary>
    public partial class WinSelectProject : Window, INotifyPropertyChanged
    {
        private MProject m_ProjectCur;
        private List<MProject> m_ProjectList;

        public WinSelectProject()
        {
            InitializeComponent();

            DataContext = this;
            Loaded += WinSelectProject_Loaded;

            Closing += WinSelectProject_Closing;
            Closed += WinSelectProject_Closed;
        }

        private void WinSelectProject_Closed(object sender, EventArgs e)
        {
            // Tag is set to "0" only by EnterNextProcess, so a close that did not come from
            // entering a project ends the application.
            if (Tag != (object)"0")
                Application.Current.Shutdown();
        }

        private void WinSelectProject_Closing(object sender, CancelEventArgs e)
        {
            string phoneNumber = ProjectDirOperate.GetPhoneNumber();
            ProjectDirOperate.SaveProjectLastInfo(phoneNumber, ProjectCur.Id);
        }

        public WinSelectProject(List<MProject> projects) : this()
        {
            {
                ProjectList = projects;

                string phoneNumber = ProjectDirOperate.GetPhoneNumber();
                var projectId = ProjectDirOperate.GetProjectLastInfo(phoneNumber);
                // If the saved id matches a project, that one is selected, otherwise the first; an
                // empty list leaves ProjectCur null.
                ProjectCur = ProjectList.FirstOrDefault(t => t.Id == projectId) ?? ProjectList.FirstOrDefault();
            }
        }

        public MProject ProjectCur
        {
            get
            {
                return m_ProjectCur;
            }
            set
            {
                m_ProjectCur = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProjectCur)));
            }
        }

        public List<MProject> ProjectList
        {
            get
            {
                return m_ProjectList;
            }
            set
            {
                m_ProjectList = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProjectList)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void WinSelectProject_Loaded(object sender, RoutedEventArgs e)
        {
            // With exactly one project there is nothing to choose, so the project is entered at
            // once.
            if (ProjectList.Count == 1)
            {
                BtnEnterProject_OnClick(null, null);
            }
        }

        private void BtnEnterProject_OnClick(object sender, RoutedEventArgs e)
        {
            // The window is hidden, not closed, so it can reappear if the path dialog is
            // cancelled.
            Visibility = Visibility.Hidden;
            RALVANOControl.ProjectCur = ProjectCur;

            var projectId = RALVANOControl.ProjectCur.Id;
            var projectBasePath = RALVANOControl.ProjectBasePath;
            var win = new WinSelectProjectPath(projectId, projectBasePath);
            // A base path that is already set skips the path dialog.
            if (projectBasePath.IsNotNullEmpty())
            {
                EnterNextProcess(win);
            }
            else
            {
                var showDialog = win.ShowDialog();
                if (showDialog == true)
                {
                    EnterNextProcess(win);
                }
                else
                {
                    Visibility = Visibility.Visible;
                }
            }
        }

        private void EnterNextProcess(WinSelectProjectPath win)
        {
            // Tag must be set before Close, because Close raises Closed, which checks it.
            Tag = "0";
            Close();
            win.EnterBeDoThings();
            win.NextProcess();
            DataArrange.DalUserMenuPermission.SavePermissionData();
        }
    }
}
