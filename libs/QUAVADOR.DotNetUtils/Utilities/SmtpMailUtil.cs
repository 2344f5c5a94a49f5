using System;
using System.Net;
using System.Net.Mail;

namespace QUAVADOR.DotNetUtils.Utilities
{
    /// <summary>
    /// Sends reports by mail through the server set in the [Smtp] section of the program's settings
    /// (Host, Port, User, Password, From). Without a Host nothing is sent.
    /// </summary>
    public static class SmtpMailUtil
    {
        /// <summary>
        /// Sends the mail; a failure is logged and goes no further.
        /// </summary>
        public static void Send(string to, string subject, string body)
        {
            var settings = IniOperator.Instance().GetData("Smtp");
            if (!settings.TryGetValue("Host", out string host) || string.IsNullOrEmpty(host)) return;
            try
            {
                settings.TryGetValue("Port", out string port);
                settings.TryGetValue("User", out string user);
                settings.TryGetValue("Password", out string password);
                settings.TryGetValue("From", out string from);
                using (var client = new SmtpClient(host, int.TryParse(port, out int p) ? p : 25))
                using (var message = new MailMessage(string.IsNullOrEmpty(from) ? user : from, to, subject, body))
                {
                    if (!string.IsNullOrEmpty(user)) client.Credentials = new NetworkCredential(user, password);
                    client.Send(message);
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.Debug("邮件发送失败：" + ex.Message);
            }
        }
    }
}
