/*
 * Holds the session-wide manager, project, model-file tree, equipment families and property
 * definitions in static fields. The manager and project are recovered from disk on their first get
 * and can be replaced through setters. The tree and the family list are built on their first get
 * and have no setter, so they keep that first result.
 */
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.Common
{
	public class RALVANOControl
	{
		private static ManageInfo m_ManageInfo;
		public static ManageInfo ManageInfo
		{
			get
			{
				// If recovery returns null, the field stays null and the next get tries again.
				if (m_ManageInfo == null) m_ManageInfo = ProjectDirOperate.RecoveryCurManage();
				return m_ManageInfo;
			}
			set { m_ManageInfo = value; }
		}

		static MProject m_ProjectCur;
		public static MProject ProjectCur
		{
			get
			{
				if (m_ProjectCur == null) m_ProjectCur = ProjectDirOperate.RecoveryCurProject();
				return m_ProjectCur;
			}
			set
			{
				m_ProjectCur = value;
			}
		}

        public static string ProjectBasePath {
            get {
                // Recomputed from the current project's Id on every get.
                return CommonTool.ReadWorkPath(ProjectCur.Id);
            }
        }

        static TreeNodeItem m_ProjectTree;
        public static TreeNodeItem ProjectTree
        {
            get
            {
                if (m_ProjectTree == null) m_ProjectTree = DalModeFileManange.GetAllModeFiles();
                return m_ProjectTree;
            }
        }

        static List<MEquipmentFamily> m_EquipmentFamilys;
        public static List<MEquipmentFamily> EquipmentFamilys
        {
            get
            {
                if (m_EquipmentFamilys == null) m_EquipmentFamilys = CmbDataSourceConvert.EquipmentFamilyDic();
                return m_EquipmentFamilys;
            }
        }

		/// <summary>
		/// Starts empty and is never reassigned in this class; callers fill and read this one
		/// shared list through the getter.
		/// </summary>
		static List<PropertyDefineTb> m_PropertyDefineTbs = new List<PropertyDefineTb>();
		public static List<PropertyDefineTb> PropertyDefineTbs
		{
			get
			{
				return m_PropertyDefineTbs;
			}
		}


	}
}
