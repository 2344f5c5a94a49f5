/*
 * Sends log text by mail through SmtpMailUtil. The two-argument Log adds the current time and a
 * project and user line from BuildProjectInfo, then sends to a fixed address. The three-argument
 * Log sends the text unchanged to the given address.
 */
using System;
using System.Text;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.DotNetUtils.Utilities;

namespace QUAVADOR.RALVANO.Common
{
	public class MailLog
	{
		const string m_UseMail = "issues@mail.example";

		public static void Log(string title, string info)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(DateTime.Now.ToLongTimeString());
			sb.AppendLine(MailLog.BuildProjectInfo());
			sb.Append(info);
			SmtpMailUtil.Send(m_UseMail, title, sb.ToString());
		}
		public static void Log(string mailAddress, string title, string info)
		{
			SmtpMailUtil.Send(mailAddress, title, info);
		}
		/// <summary>
		/// 获取项目信息字符串
		/// </summary>
		/// <returns></returns>
		public static string BuildProjectInfo()
		{
			StringBuilder sb = new StringBuilder();
			// Reads the current project and manager, which RALVANOControl loads from disk on first
			// use.
			sb.AppendFormat("项目:{0};用户:{1}", RALVANOControl.ProjectCur.ToString(), RALVANOControl.ManageInfo.Phone_Num);
			sb.AppendLine();
			return sb.ToString();
		}
	}
}
