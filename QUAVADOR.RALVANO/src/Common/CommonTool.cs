/*
 * Static helpers shared across the add-in. They number floors and name their files, wrap property
 * values in the JSON array shape used for attribute records, shorten Revit paths, format edge
 * points and build identifiers. Some helpers read shared state rather than only their arguments:
 * GetEquipFamily reads RALVANOControl.EquipmentFamilys, and the floor lookups go through
 * DataArrange.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Extend;

namespace QUAVADOR.RALVANO.Common
{
    public class CommonTool
    {
        /// <summary>
        /// Marker text. When GetPropertyJArray(string) receives exactly this string it writes a
        /// JSON null value; a real null produces an empty array instead.
        /// </summary>
        public static readonly string NullStr = "Nlul";
        public static string ReadWorkPath(string projectId)
        {
            if (projectId == null) return null;
            string revitDir = ProjectDirOperate.GetProjectDir(projectId);
            return revitDir;
        }
        public static string GetBtnImagePath(string path)
        {
            // Combining a single segment returns that segment as is. The icon switches to
            // folder_go.png only when the given path is an existing directory.
            string baseDir = System.IO.Path.Combine(RALVANOConst.RALVANOImagePath);
            string fileName = "folder.png";     //默认值
            if (System.IO.Directory.Exists(path))
            {
                fileName = "folder_go.png";
            }
            string resultStr = System.IO.Path.Combine(baseDir, fileName);
            return resultStr;
        }
        /// <summary>
        /// 获得新文件名序号
        /// </summary>
        /// <param name="cur"></param>
        /// <param name="seed"></param>
        /// <returns></returns>
        public static int GetNewSequence(int cur, int seed)
        {
            // The seed moves the number only when the sign of cur fits it. With seed -1, cur -2
            // becomes -3 but cur 3 stays 3. With seed 1, cur 3 becomes 4 but cur -2 stays -2. Zero
            // counts as non-negative, so (0, 1) gives 1 and (0, -1) gives 0.
            if (seed == -1)
            {
                cur = cur < 0 ? cur + seed : cur;
            }
            else
            {
                cur = cur < 0 ? cur : cur + seed;
            }
            return cur;
        }
        public static int GetNextSequence(int cur)
        {
            // Moves one step away from zero: 2 becomes 3 and -1 becomes -2. Zero takes the
            // negative branch, so 0 becomes -1.
            cur = cur > 0 ? cur + 1 : cur - 1;
            return cur;
        }
        public static string GetFloorRevitFileName(int sequence)
        {
            // Positive numbers give F names, for example 3 gives "F3". Zero and negative numbers
            // give B names, for example -2 gives "B2" and 0 gives "B0".
            if (sequence > 0)
                return "F" + sequence;
            else
                return "B" + Math.Abs(sequence);
        }
        public static JArray GetPropertyJArray(string value)
        {
            JArray jArr = new JArray();
            if (value == null) return jArr;      //不录入某属性时
            JObject jObj = new JObject();
            if (value.Equals(NullStr))
            {
                jObj.Add("value", null);
            }
            else
            {
                jObj.Add("value", value);
            }
            jArr.Add(jObj);
            return jArr;
        }
        public static JObject GetPropertyJObject(string code, string value)
        {
            // Builds {code: [{"value": value}]}. There is no NullStr check here, so the value is
            // stored exactly as given.
            JArray jArr = new JArray();
            JObject jValue = new JObject();
            jValue.Add("value", value);
            jArr.Add(jValue);
            JObject jItem = new JObject();
            jItem.Add(code, jArr);
            return jItem;
        }
        public static JArray GetPropertyJArray(string time, string value) //记录时序
        {
            JArray jArr = new JArray();     //[{"time":"2019","value":"79.0"}]
            JObject jValue = new JObject();
            jValue.Add("time", time);
            jValue.Add("value", value);
            jArr.Add(jValue);
            return jArr;
        }
        public static JArray GetPropertyJArray(JToken value)
        {
            JArray jArr = new JArray();
            JObject jObj = new JObject();
            jObj.Add("value", value);
            jArr.Add(jObj);
            return jArr;
        }
        #region Revit工具
        /// <summary>
        /// 截短文件路径至最后3段
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetCloudRevitName(string path)
        {
            // Splits on both backslash and colon and keeps at most the last three pieces, joined
            // by underscores. For example, "C:\a\b\c.rvt" splits into C, an empty piece, a, b and
            // c.rvt, and the result is "a_b_c.rvt".
            string[] baseStr = path.Split('\\', ':');
            List<string> lstPart = new List<string>();
            for (int i = Math.Max(0, baseStr.Length - 3); i < baseStr.Length; i++)
            {
                lstPart.Add(baseStr[i]);
            }
            string resultStr = string.Join("_", lstPart.ToArray());
            return resultStr;
        }
        #endregion
        public static string ConvertSpaceEdgesToStr(List<XYZ> xyzs)
        {
            // Only X and Y are written, as "X,Y", with pairs separated by semicolons; Z is
            // dropped.
            IEnumerable<string> pointEnum = xyzs.Select(t => t.X + "," + t.Y);
            string resultStr = string.Join(";", pointEnum.ToArray());
            return resultStr;
        }
        /// <summary>
        /// familyName-文件族名+类型名形式
        /// </summary>
        /// <param name="familyCode"></param>
        /// <returns></returns>
        public static MEquipmentFamily GetEquipFamily(string familyCode)
        {
            // First looks for a family with an equipment type whose Code matches. If none is
            // found, it maps the code through EquipmentCodeMap.GetOriginCode and searches once
            // more. Returns null when both searches fail.
            MEquipmentFamily res = RALVANOControl.EquipmentFamilys.FirstOrDefault(t => t.EquipmentTypes.FirstOrDefault(tt => tt.Code == familyCode) != null);
            if (res == null)
            {
                familyCode = EquipmentCodeMap.GetOriginCode(familyCode);
                res = RALVANOControl.EquipmentFamilys.FirstOrDefault(t => t.EquipmentTypes.FirstOrDefault(tt => tt.Code == familyCode) != null);
            }
            return res;
        }
        public static string CreateNewFmId()
        {
            // Format "N" gives 32 hex digits with no hyphens, so each id is "Pe" followed by 32
            // characters.
            string guidStr = System.Guid.NewGuid().ToString("N");
            return "Pe" + guidStr;
        }
        /// <summary>
        /// 获得唯一的关联Id
        /// </summary>
        /// <param name="docName"></param>
        /// <param name="id"></param>
        /// <returns></returns>        
        public static string GetCloudBIMId(string docName, string id)
        {
            // Joins the document name and the id with a colon, for example ("Tower", "123") gives
            // "Tower:123".
            return string.Format("{0}:{1}", docName, id);
        }
        public static bool IsFloorMezzanine(string id)
        {
            bool res = false;
            string floorType = "4";
            // Returns false when the node is missing or its item is not an MFloor. Otherwise it
            // compares the floor's FloorType with the string "4".
            TreeNodeItem node = DataArrange.DalModeFileManange.GetFloorTreeById(id);
            if (node != null)
            {
                MFileBase modeBase = node.Item;
                if (modeBase is MFloor)
                    res = ((MFloor)modeBase).FloorType == floorType;
            }
            return res;
        }
        public static int GetFloorSequenceByFloorId(string id)
        {
            // Returned unchanged when no floor matches the id.
            int sequence = -100;
            MFloor even = DataArrange.DalProjectTree.GetFloorByFloorId(id);
            if (even != null) sequence = even.Sequence;
            return sequence;
        }
        /// <summary>
        /// 根据图片名称获取视频名称
        /// </summary>
        /// <param name="name">图片类名称</param>
        /// <returns>视频类名称</returns>
        public static string GetVideoKeyByImageKey(string name)
        {
            string suffix = ".mp4";
            return FilePathExt.GetAppointSuffixPath(name, suffix);
        }
        public static bool IsVideoImage(MServiceAttachment mode)
        {
            return mode.ImageType == ServiceImageType.image_video;
        }
    }
}
