/*
 * Entry points for uploading the model and opening the space property window. FileUpload runs
 * UploadModeCommand with null arguments. The ShowSpaceProperty overloads turn a JSON object, a
 * Space, a server id or a Revit id into an MRevitEquipBase. Each of them then passes it to the
 * overload that opens the window.
 */
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.DotNetUtils.Serializer;
using QUAVADOR.DotNetUtils.Utilities;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.WinView;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;
using QUAVADOR.RevitUtils;
using Autodesk.Revit.DB.Mechanical;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;

namespace QUAVADOR.RALVANO
{
	public class RevitModelFileUpload
	{

		/// <summary>
		/// 组合加载窗口数据转换公共接口
		/// </summary>
		public static void FileUpload()
		{
			string msg = "";
			UploadModeCommand uploadmode = new UploadModeCommand();
			uploadmode.Execute(null, ref msg, null);
		}

		public static void ShowSpaceProperty(JObject eqInfo)
		{
			MRevitEquipBase equipment = CommonConvert.JsonToEquipBase("", eqInfo);
			ShowSpaceProperty(equipment);
		}
		/// <summary>
		/// 显示属性维护窗口
		/// </summary>
		/// <param name="equipment"></param>
		public static void ShowSpaceProperty(MRevitEquipBase equipment)
		{
			try
			{
				// A null equipment, such as a failed lookup in the other overloads, opens nothing.
				if (equipment != null)
				{
					var win = WinModeInfoMaintenanceForSpace.GetWindow();
					// Topmost keeps the property window above other windows while it is shown.
					win.Topmost = true;
					win.Show(equipment);
					win.Visibility = System.Windows.Visibility.Visible;
				}
			}
			catch (Exception ex)
			{
				// Errors while showing the window are reported in a message box and are not
				// rethrown to the caller.
				System.Windows.MessageBox.Show("显示属性窗口出错" + ex.Message, "系统提示");
			}

		}


		public static void ShowSpaceProperty(Space space)
		{
			//属性维护窗口找到对应的记录
			MRevitEquipBase equipment = DalCommon.GetEquipmentQueryId(space);
			ShowSpaceProperty(equipment);
		}

		public static void ShowSpaceProperty(string serverId)
		{
			// Looks up the record by its server-side id.
			MRevitEquipBase equipment = CommonConvert.QueryObjectById(serverId);
			ShowSpaceProperty(equipment);
		}
		public static void ShowSpaceProperty(string floorId, string revitId)
		{
			MRevitEquipBase equipment = DalCommon.QueryObjectByBIMID(revitId);
			ShowSpaceProperty(equipment);
		}
		
	}
}
