/*
 * Persists client settings and restores them at startup. Most values go to IniOperator's default
 * INI file under sections such as ProjectLast, Login, ProjectDir, CurProject and
 * ShowModeFileManageSate. Configure values go to a separate HTTP settings file, and the current
 * management info is serialized to XML. Each Save or Localize method pairs with a Get or Recovery
 * method that reads the same section and key.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using WelraTec.Tools;
using QUAVADOR.DotNetUtils.Serializer;
using QUAVADOR.DotNetUtils.Utilities;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.FileStream
{
    public class ProjectDirOperate
    {
        #region 设置文件
        /// <summary>
        /// Built once as resource path\Config\name, where the name comes from the HttpSetting
        /// configuration entry, or HttpSetting.ini when that entry is null.
        /// </summary>
        static readonly string m_HttpSettingPath = Path.Combine(RALVANOConst.RALVANOResourcePath, "Config",
            ConfigurationUtil.Default.GetSettingValue("HttpSetting") ?? "HttpSetting.ini");
        /// <summary>
        /// 保存项目信息 由于项目目录下准会的文件，每次需要记住
        /// </summary>
        public static void SaveProjectLastInfo(string key, string value)
        {
            IniOperator.Instance().SetData("ProjectLast", key, value);
        }
        public static string GetProjectLastInfo(string key)
        {
            return IniOperator.Instance().GetData("ProjectLast", key);
        }

        /// <summary>
        /// 保存配置信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SaveConfigureInfo(string key, string value)
        {
            IniOperator.Instance(m_HttpSettingPath).SetData("Configure", key, value);
        }
        public static string GetConfigureInfo(string key)
        {
            return IniOperator.Instance(m_HttpSettingPath).GetData("Configure", key);
        }

        /// <summary>
        /// 保存记住的电话号码(用于不超时)
        /// </summary>
        /// <param name="value"></param>
        public static void SavePhoneNumber(string value)
        {
            IniOperator.Instance().SetData("Login", "Phone", value);
        }

        public static string GetPhoneNumber()
        {
            return IniOperator.Instance().GetData("Login", "Phone");
        }

        /// <summary>
        /// 缓存项目文件夹
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="path"></param>
        public static void SaveProjectDir(string projectId, string path)
        {
            IniOperator.Instance().SetData("ProjectDir", projectId, path);
        }
        public static string GetProjectDir(string projectId)
        {
            return IniOperator.Instance().GetData("ProjectDir", projectId);
        }

        /// <summary>
        /// Returns every path stored in the ProjectDir section (one per project id), skipping empty
        /// values.
        /// </summary>
        public static List<string> GetProjectDirs()
        {
            var pathDic = IniOperator.Instance().GetData("ProjectDir");
            var res = pathDic.Where(t => t.Value.IsNotNullEmpty()).Select(t => t.Value).ToList();
            return res;
        }

        #endregion
        #region 当前项目设置
        //当前项目
        public static void LocalizeCurProject()
        {
            // Only the id of RALVANOControl.ProjectCur is stored; RecoveryCurProject reloads the
            // full project from that id.
            IniOperator.Instance().SetData("CurProject", "ID", RALVANOControl.ProjectCur.Id);
        }

        /// <summary>
        /// Reads the id saved by LocalizeCurProject and rebuilds the project through
        /// ModeFileConvert.GetProjectInfo.
        /// </summary>
        public static MProject RecoveryCurProject()
        {
            string id = IniOperator.Instance().GetData("CurProject", "ID");
            var res = ModeFileConvert.GetProjectInfo(id);
            return res;
        }

        /// <summary>
        /// 将当前管理信息保存到XML 重启程序要用
        /// </summary>
        public static void LocalizeCurManage()
        {
            // RALVANOControl.ManageInfo is written to the temp settings XML under the ManageCur
            // key, which RecoveryCurManage reads back.
            string fullFileName = RALVANOConst.RALVANOTempSettingPath;
            string key = RALVANOConst.ManageCur;
           var manager= RALVANOControl.ManageInfo;
           SerializerByXml.SerializeAndSave(fullFileName, key, manager);
        }

        public static ManageInfo RecoveryCurManage()
        {
            string fullFileName = RALVANOConst.RALVANOTempSettingPath;
            string key = RALVANOConst.ManageCur;
            // Reads the ManageInfo stored by LocalizeCurManage from the same file and key.
            var manager = SerializerByXml.Deserialize<ManageInfo>(fullFileName, key);
            return manager;
        }


        #endregion
        #region 界面设置

        /// <summary>
        /// 保存是否显示文件信息
        /// </summary>
        /// <param name="isShow"></param>
        public static void SaveShowModeFileManageSate(bool isShow)
        {
            // Stored as the text of bool.ToString, that is True or False.
            IniOperator.Instance().SetData("ShowModeFileManageSate", "IsShow", isShow.ToString());
        }
        /// <summary>
        /// 获取是否显示文件信息的状态
        /// </summary>
        /// <param name="projectId"></param>
        public static bool ReadShowModeFileManageSate(string projectId)
        {
            string Show = IniOperator.Instance().GetData("ShowModeFileManageSate", "IsShow");
            return Show.ToBool();

        }
        #endregion
    }
}
