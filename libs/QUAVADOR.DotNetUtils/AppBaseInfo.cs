using System;
using System.IO;
using System.Reflection;

namespace QUAVADOR.DotNetUtils
{
    /// <summary>
    /// Folders of the running program: where it is installed and where it keeps its own files.
    /// </summary>
    public static class AppBaseInfo
    {
        /// <summary>
        /// The folder of this assembly, which sits beside the program and its RALVANOResource folder.
        /// </summary>
        public static string AppRunPath => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// A writable folder for settings, logs and temporary files of the user; created when missing.
        /// </summary>
        public static string AppTempFilePath
        {
            get
            {
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QUAVADOR");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Images shown by the windows (page.png, upload.png ...).
        /// </summary>
        public static string ImagePath => Path.Combine(AppRunPath, "Images");

        /// <summary>
        /// Revit families loaded by the commands (Beacon.rfa ...).
        /// </summary>
        public static string FamilyPath => Path.Combine(AppRunPath, "Family");
    }
}
