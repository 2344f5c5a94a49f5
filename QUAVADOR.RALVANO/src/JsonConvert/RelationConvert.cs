/*
 * Reads and rewrites equipment-in-space relations in the relation graph service.
 * UpdateEquipInSpaceRelation resolves the current graph for the equipment-in-space graph constant
 * and queries every relation whose from id is the old equipment. For each target it moves the
 * relation to the new equipment id through the five-argument overload.
 * GetSpaceByRelationElementInSpace uses the same graph lookup and returns the first target id.
 * Errors in the update path are shown to the user through MessageShowBase instead of being thrown.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using System;

namespace QUAVADOR.RALVANO.JsonConvert
{
    public class RelationConvert
    {
        /// <summary>
        /// 复制元素中，修复替换所有的设备对应空间关系
        /// </summary>
        public static void UpdateEquipInSpaceRelation(string oldequipid, string newequipid)
        {
            string graphId = RelationConst.EquipInSpaceGraphId;
            string relType = RelationConst.EquipInSpaceGraphRelationType;
            UpdateFromIdRelation(graphId, relType, oldequipid, newequipid);
        }
        /// <summary>
        /// 查找fromId所在关系并逐一变更
        /// </summary>
        private static void UpdateFromIdRelation(string graphType, string relType, string oldfromId, string newfromId)
        {
            try
            {
                // The constant passed in is resolved to the graph currently in use; without one,
                // nothing is changed.
                var graphId = RelationRequest.GetCurrentGraphId(graphType);
                if (graphId == null)
                    return;
                string content = RelationRequest.QueryRelation(graphId, fromId: oldfromId, toId: null, relType: relType);
                if (content.IsRequestHasItem())
                {
                    JObject jsonconvert = JObject.Parse(content);
                    foreach (JObject item in jsonconvert["Content"])
                    {
                        string newtoId = item.GetValueEx("to_id");
                        // The to_id of each found relation is the target that stays the same while
                        // the from side is swapped.
                        UpdateFromIdRelation(graphId, relType, newtoId, oldfromId, newfromId);
                    }
                }
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }

        /// <summary>
        /// 变更fromId关系
        /// </summary>
        private static void UpdateFromIdRelation(string graphId, string relType, string toid, string oldfromId, string newfromId)
        {
            try
            {
                // Delete runs before add, and add only follows a successful delete. A failed add
                // puts the old relation back.
                var collationCode = RelationRequest.DeleteRelation(graphId, fromId: oldfromId, toId: toid, relType: relType);
                if (collationCode && !RelationRequest.AddRelation(graphId, fromId: newfromId, toId: toid, relType: relType))
                    RelationRequest.AddRelation(graphId, fromId: oldfromId, toId: toid, relType: relType);
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }

        /// <summary>
        /// 通过设备Id查询对应所在空间Id
        /// </summary>
        public static string GetSpaceByRelationElementInSpace(string fromid)
        {
            // Stays null when the graph, the query or the reply has nothing; otherwise it takes
            // only the first relation's to_id, even if several exist.
            string toid = null;
            string graphId = RelationConst.EquipInSpaceGraphId;
            string relType = RelationConst.EquipInSpaceGraphRelationType;
            // Unlike the update path, exceptions here are not caught and reach the caller.
            var gId = RelationRequest.GetCurrentGraphId(graphId);
            if (gId == null)
                return null;
            string content = RelationRequest.QueryRelation(gId, fromId: fromid, toId: null, relType: relType);
            if (content.IsRequestHasItem())
            {
                JObject jsonconvert = JObject.Parse(content);
                foreach (JObject item in jsonconvert["Content"])
                {
                    toid = item.GetValueEx("to_id");
                    break;
                }
            }
            return toid;
        }
    }
}
