/*
 * Entry point for running the login window as a standalone WPF program: Main prepares messages and
 * configuration, then runs an Application on the STA thread that WPF requires.
 */
using System;

using System.Windows;

using WelraTec.Tools;

using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.WinView.Login;
using System.IO;

namespace QUAVADOR.RALVANO
{
    // ------------------------------------------------------------
    // 程序主入口
    // ------------------------------------------------------------
    class App
    {
        [STAThread]
        static void Main(string[] args)
        {
            // InitApp runs before the login window is built, so the message map and the default
            // config path are ready when that window's code first needs them.
            InitApp();

            var win = new QUAVADOR.RALVANO.WinView.Login.WinLogin();

            var app = new Application();
            // With explicit shutdown, closing the login window does not end Run; the process keeps
            // going until Shutdown is called.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            app.Run(win);
        }

        // ------------------------------------------------------------
        // 初始化
        // ------------------------------------------------------------
        /// <summary>
        /// 初始化
        /// </summary>
        public static void InitApp()
        {
            MessageManager.InitMessageMap();
            ConfigurationUtil.SetDefaultPath(Path.Combine(RALVANOConst.RALVANOResourcePath, @"Config", "RALVANO.config"));
        }
    }
}
