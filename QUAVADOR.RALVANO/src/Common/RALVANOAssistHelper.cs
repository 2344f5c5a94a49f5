/*
 * Points the SQLite helper at the current project's assist database and then applies schema
 * updates from the resource folder. DeleteFloorRelation calls SetDBPath before deleting, so the
 * delete always targets the current project's file.
 */
using System;
using System.IO;
using QUAVADOR.RALVANOAssistData;
using QUAVADOR.DotNetUtils.DB;
using WelraTec.Data;
using QUAVADOR.RALVANOAssistData.Model;
using QUAVADOR.DotNetUtils;

namespace QUAVADOR.RALVANO.Common
{
	public class RALVANOAssistHelper
	{
		public static void SetDBPath()
		{
			//数据库配置
			var dbName = RALVANOConst.RALVANOAssistDBName;
			var dbPath = Path.Combine(RALVANOControl.ProjectCur.LocalPath, dbName);
			// The base database is copied only when the project has none; an existing file is left
			// as it is.
			if (!File.Exists(dbPath))
			{
				var path = Path.Combine(RALVANOConst.RALVANOResourcePath, "BaseDB", dbName);
				File.Copy(path, dbPath);
			}
			SQLiteHelper.SetDBPath(dbPath);

			// Any exception from the update is swallowed, and the path set above stays in effect.
			try
			{
				var path = Path.Combine(RALVANOConst.RALVANOResourcePath, "BaseDB", RALVANOConst.RALVANOAssistDBVersion);
				SQLiteUpdateUtil.UpdateDb(path);
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// 删除本地数据库bim对接数据
		/// </summary>
		/// <param name="floorid"></param>
		/// <returns></returns>
		public static bool DeleteFloorRelation(string floorid)
		{
			// The entity passed to Delete carries only the floor id.
			DutyBIMRelation deletedata = new DutyBIMRelation();
			deletedata.FloorId = floorid;
			SetDBPath();
			return SingleInstance<QUAVADOR.RALVANOAssistData.BLL.DutyBIMRelation>.Instance.Delete(deletedata);
		}
	}
}
