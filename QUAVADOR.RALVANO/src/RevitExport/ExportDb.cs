/*
 * Gathers parsed elements into named lists, keyed by a flag such as WallList or SpaceList, and
 * turns them into one JSON object with one array per flag. The typed Add methods only choose the
 * flag and pass through to AddObject. ToJsonObject serializes each list with XYZConvert added so
 * Revit points can be written, and ToJsonString formats that object as text.
 */
using System.Collections.Generic;
using QUAVADOR.RALVANO.JsonConvert;

using RalvanoDb = System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<QUAVADOR.RALVANO.RevitExport.RalvanoElement>>;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace QUAVADOR.RALVANO.RevitExport
{
    /// <summary>
    /// MBI数据库
    /// </summary>
    public class ExportDb
    {
        /// <summary>
        /// Maps each flag to its list; a flag appears only after its first element is added, so an
        /// export with no columns has no ColumnList key.
        /// </summary>
        private readonly RalvanoDb m_DataSource = new RalvanoDb();


        /// <summary>
        /// 清空数据源
        /// </summary>
        public void ClaerData()
        {
            // Removes every flag and list, so a later ToJsonObject returns an empty object.
            m_DataSource.Clear();
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="element"></param>
        public void AddObject(string flag, RalvanoElement element)
        {
            List<RalvanoElement> list = null;
            // The first element for a flag creates its list and later calls append, e.g. two
            // AddWall calls and one AddSpace give a WallList with two items and a SpaceList with
            // one.
            if (!m_DataSource.TryGetValue(flag, out list))
            {
                list=new List<RalvanoElement>();
                m_DataSource.Add(flag, list);
            }

            if (list == null)
            {
                list = new List<RalvanoElement>();
                m_DataSource.Add(flag, list);
            }

            list.Add(element);
        }

        /// <summary>
        /// 输出为Json字符
        /// </summary>
        /// <returns></returns>
        public string ToJsonString()
        {
            var jsonStr = string.Empty;

           var jobject = ToJsonObject();

           jsonStr = jobject.ToString();

            return jsonStr;
        }

        /// <summary>
        /// 转换位json数据
        /// </summary>
        /// <returns></returns>
        public JObject ToJsonObject()
        {
            //序列化设置
            var settings = new JsonSerializerSettings();
            settings.Converters.Add(new XYZConvert());

            //格式化对象
            var jsonSerializer = JsonSerializer.Create(settings);

            //json对象
            var jobject = new JObject();

            //获取键值组
            foreach (var item in m_DataSource)
            {
                // Each list becomes an array under its flag, serialized with the shared serializer
                // so XYZConvert applies to the values it handles.
                jobject.Add(item.Key, JArray.FromObject(item.Value, jsonSerializer));
            }

            return jobject;
        }

        /// <summary>
        /// 添加墙
        /// </summary>
        /// <param name="ralvanoWall"></param>
        public void AddWall(RalvanoWall ralvanoWall)
        {
            // The five typed adders fix the key names the JSON uses: WallList, VirtualWallList,
            // ColumnList, SpaceList and EquipmentList.
            AddObject("WallList", ralvanoWall);
        }

        /// <summary>
        /// 添加虚拟壁
        /// </summary>
        /// <param name="ralvanoVirtaulWall"></param>
        public void AddVirtualWall(RalvanoVirtualWall ralvanoVirtaulWall)
        {
            AddObject("VirtualWallList", ralvanoVirtaulWall);
        }

        /// <summary>
        /// 添加柱
        /// </summary>
        /// <param name="ralvanoColumn"></param>
        public void AddColumn(RalvanoColumn ralvanoColumn)
        {
            AddObject("ColumnList", ralvanoColumn);
        }

        /// <summary>
        /// 添加空间
        /// </summary>
        /// <param name="ralvanoSpace"></param>
        public void AddSpace(RalvanoSpace ralvanoSpace)
        {
            AddObject("SpaceList", ralvanoSpace);
        }

        /// <summary>
        /// 添加设备
        /// </summary>
        /// <param name="ralvanoEquipment"></param>
        public void AddEquipment(RalvanoEquipment ralvanoEquipment)
        {
            AddObject("EquipmentList", ralvanoEquipment);
        }
    }
}
