/*
 * Sends every CEF download straight to the Downloads folder under the user profile, after turning
 * the suggested file name into a valid one. Download progress updates are ignored.
 */
using System;
using System.IO;
using CefSharp;

namespace CEFSharpWpf
{
    public class DownloadHandler : IDownloadHandler
    {
        public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    // The true argument asks CEF to show the save dialog, starting at this path.
                    // An empty sanitized name leaves the path ending in the folder separator.
                    callback.Continue(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads\" + ToFileName(downloadItem.SuggestedFileName), true);
                }
            }
        }

        private static string ToFileName(string suggested)
        {
            if (string.IsNullOrEmpty(suggested))
                return string.Empty;
            var chars = suggested.ToCharArray();
            var invalid = Path.GetInvalidFileNameChars();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0)
                    chars[i] = '_';
            }
            var name = new string(chars).Trim();
            // A name made only of dots, such as "..", becomes "__", so it cannot name the current
            // or parent folder.
            if (name.Trim('.').Length == 0)
                name = name.Replace('.', '_');
            return name;
        }

        public void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
        }

        public bool OnDownloadUpdated(DownloadItem downloadItem)
        {
            return false;
        }
    }
}
