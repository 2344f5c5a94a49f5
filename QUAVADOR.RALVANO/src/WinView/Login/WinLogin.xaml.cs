/*
 * Phone-number login with an SMS code: the number saved from an earlier login is filled in, one
 * button requests a code and another logs in. A successful login stores the manage info, saves and
 * localizes it, opens the project selection window with the user's projects and closes this
 * window. Closing the window before a login has succeeded shuts the application down.
 */
using System;
using System.Windows;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.WinView.Login
{
    /// <summary>
    /// 登录：手机号和短信验证码
    /// WinLogin.xaml 的交互逻辑
    /// </summary>
    public partial class WinLogin : RevitUtils.Windows.WinBase
    {
        /// <summary>
        /// Set only after a successful login, just before the project window opens; WinLogin_Closed
        /// reads it to decide whether to shut down.
        /// </summary>
        private bool m_IsLogined;

        public WinLogin()
        {
            InitializeComponent();
            txtPhone.Text = ProjectDirOperate.GetPhoneNumber();
            Closed += WinLogin_Closed;
        }

        private void WinLogin_Closed(object sender, EventArgs e)
        {
            // The application runs with OnExplicitShutdown, so closing without a login must end it.
            if (!m_IsLogined)
                Application.Current.Shutdown();
        }

        /// <summary>
        /// 发送验证码
        /// </summary>
        private void BtnSendCode_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string msg = "";
                // SendIdentifyingCode fills msg; when sending fails with no message, a generic
                // failure text is shown instead.
                var isSent = LoginRequest.SendIdentifyingCode(txtPhone.Text.Trim(), ref msg);
                MessageShowBase.Infomation(isSent ? "验证码已发送" : string.IsNullOrEmpty(msg) ? "验证码发送失败" : msg);
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }

        /// <summary>
        /// 登录，成功后进入项目选择
        /// </summary>
        private void BtnLogin_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string phone = txtPhone.Text.Trim();
                string msg = "";
                var json = LoginRequest.Login(phone, txtCode.Text.Trim());
                if (!json.IsSuccessRequest2(ref msg))
                {
                    MessageShowBase.Infomation(string.IsNullOrEmpty(msg) ? "登录失败" : msg);
                    return;
                }
                // A login with no projects stops here, so the manage info and phone number stay
                // unsaved.
                var projects = LoginRequest.GetProjects(json);
                if (projects.Count == 0)
                {
                    MessageShowBase.Infomation("该用户没有可用的项目");
                    return;
                }
                // ManageInfo is set before it is localized, and the phone number is saved before
                // the project window reads it to find the last project.
                RALVANOControl.ManageInfo = LoginRequest.GetManageInfo(json);
                ProjectDirOperate.SavePhoneNumber(phone);
                ProjectDirOperate.LocalizeCurManage();

                // Must be set before Close, since Close raises Closed and WinLogin_Closed would
                // otherwise shut the application down.
                m_IsLogined = true;
                new QUAVADOR.RALVANO.Login.WinSelectProject(projects).Show();
                Close();
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
