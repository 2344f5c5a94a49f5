using System.IO;

namespace QUAVADOR.DotNetUtils.RALVANO
{
    public static class OutReachConst
    {
        /// <summary>
        /// The folder of the program's local settings (the same as RALVANOConst.RALVANOTempSettingPath).
        /// </summary>
        public static string RALVANOTempSettingPath => Path.Combine(AppBaseInfo.AppTempFilePath, @"RALVANO\SettingsTemp");

        /// <summary>
        /// The file, in that folder, of the menus the user may use, one a line.
        /// </summary>
        public static string UserMenuPermission => "UserMenuPermission.txt";
    }
}
