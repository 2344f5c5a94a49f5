/*
 * Launches the program set as RevitPath and uses the current project's local folder as its working
 * directory when that folder exists.
 */
using System.Diagnostics;
using System.IO;
using QUAVADOR.RALVANO.Common;
using WelraTec.Tools;

namespace QUAVADOR.Revit
{
    /// <summary>
    /// 启动Revit：打开设置RevitPath指定的程序，工作目录为当前项目的文件夹
    /// </summary>
    public class MainWindow
    {
        /// <summary>
        /// 没有设置或程序不存在时不启动，返回假
        /// </summary>
        public bool Start()
        {
            var revitPath = ConfigurationUtil.Default.GetSettingValue("RevitPath");
            // A blank setting or a path to a missing file stops the launch, and Start returns
            // false before any process is created.
            if (string.IsNullOrWhiteSpace(revitPath) || !File.Exists(revitPath))
                return false;
            var startInfo = new ProcessStartInfo(revitPath) { UseShellExecute = false };
            var projectPath = RALVANOControl.ProjectCur?.LocalPath;
            // With no current project, projectPath is null and Directory.Exists returns false, so
            // the working directory is left at its default.
            if (Directory.Exists(projectPath))
                startInfo.WorkingDirectory = projectPath;
            Process.Start(startInfo);
            return true;
        }
    }
}
