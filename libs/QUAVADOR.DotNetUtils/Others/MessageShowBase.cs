using System;
using System.Windows.Forms;
using QUAVADOR.DotNetUtils.Data;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.DotNetUtils.WPF.Windows;

namespace QUAVADOR.DotNetUtils.Others
{
    /// <summary>
    /// Message boxes owned by the Revit window.
    /// </summary>
    public static class MessageShowBase
    {
        const string Caption = "提示";

        static DialogResult ShowBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            var owner = WindowHelper.HWndRevit;
            return owner.Handle == IntPtr.Zero
                ? MessageBox.Show(message, caption, buttons, icon)
                : MessageBox.Show(owner, message, caption, buttons, icon);
        }

        /// <summary>
        /// Shows the error's message, with the name of the service it came from when the saved
        /// message map knows it, and logs the error with its stack.
        /// </summary>
        public static void Show(this Exception ex)
        {
            Log4Net.Debug(ex.ToString());
            ShowBox(MessageMap.Current.Translate(ex.Message), "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void Infomation(string message)
        {
            ShowBox(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Yes/No; true on Yes.
        /// </summary>
        public static bool Question(string message)
        {
            return ShowBox(message, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Yes/No/Cancel.
        /// </summary>
        public static DialogResult Question2(string message)
        {
            return ShowBox(message, Caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }
    }
}
