/*
 * Starts topology computation and upload by calling into a separate executable assembly at
 * runtime.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using System.Windows;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.WinView;

namespace QUAVADOR.RALVANO.Gplot
{
    public class GplotFilesUpload
    {
        /// <summary>
        /// 调用dll 计算拓扑关系并上传相关设备
        /// </summary>
        /// <param name="graphTypes"></param>
        public static void UploadGplotData(List<string> graphTypes)
        {
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                string GplotDLLName = Path.Combine(Path.GetDirectoryName(asm.Location), "QUAVADOR.GplotManage.exe");
                var dllAsm = Assembly.LoadFile(GplotDLLName);
                Type t = dllAsm.GetType("QUAVADOR.GplotManage.RelationDataManager");
                if (t != null)
                {
                    var mi = t.GetMethod("ComputerRelations", new Type[] { typeof(List<string>), typeof(bool) });
                    mi.Invoke(null, new object[] { graphTypes,false });
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                MessageBox.Show("拓扑图上传出错");
            }
        }
    }
}
