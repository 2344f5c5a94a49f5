/*
 * Holds the relation definitions between graph types, fetched once from RelationRequest as JSON
 * and kept in a static instance. Callers read Instance, then use FindGraphDefination to pick the
 * group for a graph type and FindTypeDefination to pick one relation inside that group by its
 * description. Each group holds its own list of relation definitions, and GraphRelationType is a
 * separate three-field holder.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.RequestData;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 图形间关系定义
    /// </summary>
    public class Global_Relation_Defination
    {
        /// <summary>
        /// Cached result of the first successful load, shared by every caller for the life of the
        /// process; nothing here reloads or resets it.
        /// </summary>
        private static Global_Relation_Defination m_Instance;

        public static Global_Relation_Defination Instance
        {
            get
            {
                // Loads only while the cache is empty. If the request text fails to parse,
                // JObject.Parse throws before the assignment, so the cache stays null and the next
                // access tries the request again.
                if (m_Instance == null)
                {
                    var result = RelationRequest.GetGlobalRelationDefination();
                    var jobject = JObject.Parse(result);

                    // The as cast yields null when conversion gives another type; that null leaves
                    // the cache empty, so the next access repeats the request.
                    m_Instance = jobject.ConvertToInstance(typeof(Global_Relation_Defination)) as Global_Relation_Defination;
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// 图形间关系定义
        /// </summary>
        [System.ComponentModel.Description("Content")]
        public List<Relation_Graph_Defination> Content { get; set; }

        /// <summary>
        /// 查找图形关系定义
        /// </summary>
        /// <param name="graph_Type">图形类型</param>
        /// <returns></returns>
        public Relation_Graph_Defination FindGraphDefination(string graph_Type)
        {
            // A null Content gives null, no match gives null, and with duplicate Graph_Type values
            // the first in list order wins.
            var graph = Content?.FirstOrDefault(t => t.Graph_Type == graph_Type);
            return graph;
        }

        /// <summary>
        /// 查找关系定义
        /// </summary>
        /// <param name="graph_Type"></param>
        /// <param name="descrption"></param>
        /// <returns></returns>
        public Relation_Type_Defination FindTypeDefination(string graph_Type,string descrption)
        {
           // Matching is by Description, not Rel_Type: a missing group, a null group list or no
           // matching description all yield null, and duplicates resolve to the first.
           var graph= FindGraphDefination(graph_Type);

           var type= graph?.Content?.FirstOrDefault(t => t.Description == descrption);

            return type;
        }
    }

    /// <summary>
    /// 图形关系组
    /// </summary>
    public class Relation_Graph_Defination  
    {
        public Relation_Graph_Defination()
        {
            // Starts the list empty so a new group can be enumerated before anything is added; a
            // later setter may still replace it with null, which FindTypeDefination tolerates.
            Content = new List<Relation_Type_Defination>();
        }

        /// <summary>
        /// 图形类型code(所有图形)
        /// </summary>
        [System.ComponentModel.Description("graph_type")]
        public string Graph_Type { get; set; }

        /// <summary>
        /// 图形类型名(所有图形)
        /// </summary>
        [System.ComponentModel.Description("graph_name")]
        public string Graph_Name { get; set; }

        /// <summary>
        /// 图形关系的组 
        /// </summary>
        [System.ComponentModel.Description("Content")]
        public List<Relation_Type_Defination> Content { get; set; }
    }

    /// <summary>
    /// 图形关系定义
    /// </summary>
    public class Relation_Type_Defination 
    {
        /// <summary>
        /// 关系名
        /// </summary>
        [System.ComponentModel.Description("rel_name")]
        public string Rel_Name { get; set; }

        /// <summary>
        /// 方向性
        /// </summary>
        [System.ComponentModel.Description("directional")]
        public string Directional { get; set; }

        /// <summary>
        /// 对象列表种类code
        /// </summary>
        [System.ComponentModel.Description("target_objs")]
        public string Target_Objs { get; set; }

        /// <summary>
        /// 关系code＝ｒｅｌ＿ｔｙｐｅ
        /// </summary>
        [System.ComponentModel.Description("rel_type")]
        public string Rel_Type { get; set; }

        /// <summary>
        /// rel_type描述
        /// </summary>
        [System.ComponentModel.Description("description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// 图形关系描述
    /// </summary>
    public class GraphRelationType
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Rel_Type { get; set; }
    }
}
