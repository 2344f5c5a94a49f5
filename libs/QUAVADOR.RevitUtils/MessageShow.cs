using System;
using QUAVADOR.DotNetUtils.Others;

namespace QUAVADOR.RevitUtils
{
    /// <summary>
    /// The message boxes of MessageShowBase (owned by the Revit window), with a leading text and the stack for errors.
    /// </summary>
    public static class MessageShow
    {
        public static void Show(Exception ex)
        {
            Show(ex, false, string.Empty);
        }

        public static void Show(Exception ex, bool showDetail)
        {
            Show(ex, showDetail, string.Empty);
        }

        /// <summary>
        /// Shows message followed by the error's message, and its stack when showDetail; the error is logged.
        /// </summary>
        public static void Show(Exception ex, bool showDetail, string message)
        {
            if (!showDetail && string.IsNullOrEmpty(message))
            {
                MessageShowBase.Show(ex);
                return;
            }
            var text = message + ex.Message + (showDetail ? Environment.NewLine + ex.StackTrace : string.Empty);
            MessageShowBase.Show(new Exception(text, ex));
        }

        public static void Infomation(string message)
        {
            MessageShowBase.Infomation(message);
        }

        /// <summary>
        /// Yes/No; true on Yes.
        /// </summary>
        public static bool Question(string message)
        {
            return MessageShowBase.Question(message);
        }
    }
}
