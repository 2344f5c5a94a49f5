using System.IO;
using System.Text.RegularExpressions;

namespace QUAVADOR.DotNetUtils.Extend
{
    public static class FilePathExt
    {
        /// <summary>
        /// The file name without its extension: "D:\P1\Fl01.rvt" gives "Fl01"; null stays null.
        /// </summary>
        public static string GetFileName(this string path)
        {
            return path == null ? null : Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// The path with its extension replaced by the suffix (".mp4", ".jpg" ...).
        /// </summary>
        public static string GetAppointSuffixPath(this string path, string suffix)
        {
            return path == null ? null : Path.ChangeExtension(path, suffix);
        }

        /// <summary>
        /// A backup copy that Revit makes beside a model: "Fl01.0001.rvt".
        /// </summary>
        public static bool Is000File(this string path)
        {
            return path != null && Regex.IsMatch(path, @"\.\d{4}\.rvt$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// A backup copy of the named model: "Fl01.0001.rvt" for "Fl01".
        /// </summary>
        public static bool Is000File(this string fileName, string baseName)
        {
            return fileName != null && Regex.IsMatch(fileName, "^" + Regex.Escape(baseName ?? string.Empty) + @"\.\d{4}\.rvt$", RegexOptions.IgnoreCase);
        }
    }
}
