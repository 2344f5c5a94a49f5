/*
 * Fetches the current user's menu permissions for the current project and writes them to a local
 * settings file, one per line.
 */
using QUAVADOR.DotNetUtils.RALVANO;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;

namespace QUAVADOR.RALVANO.DataArrange
{
    class DalUserMenuPermission
    {
        /// <summary>
        /// 获取用户权限
        /// </summary>
        /// <returns></returns>
        private static List<string> GetPermissionList()
        {
            List<string> permissionMenus = new List<string>();

            string cellNum = RALVANOControl.ManageInfo.Phone_Num;
            string projId = RALVANOControl.ProjectCur.Id;

            // The query is keyed by the logged-in user's phone number and the current project id;
            // on failure the message is shown and an empty list is returned.
            string result = LoginRequest.QueryPermission(cellNum, projId);
            string msg = "";
            if (result.IsSuccessRequest2(ref msg))
            {
                JObject joContent = JObject.Parse(result);
                foreach (var jeach in joContent["content"])
                {
                    permissionMenus.Add(jeach.ToString());
                }
            }
            else
            {
                MessageShowBase.Infomation(msg);
            }
            return permissionMenus;
        }

        public static void SavePermissionData()
        {
            List<string> ls_permission = GetPermissionList();

            string permissionFolder = OutReachConst.RALVANOTempSettingPath;
            string permissionFileName = OutReachConst.UserMenuPermission;
            string filePath = Path.Combine(Path.Combine(permissionFolder, permissionFileName));

            // The file is rebuilt from scratch: the old one is deleted first, so an empty
            // permission list leaves no file at all.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            if (!Directory.Exists(permissionFolder)) Directory.CreateDirectory(permissionFolder);

            foreach (var item in ls_permission)
            {
                // Each permission is appended with a CRLF ending, giving one entry per line.
                string content = string.Format("{0}\r\n", item);
                File.AppendAllText(filePath, content);
            }
        }
    }
}
