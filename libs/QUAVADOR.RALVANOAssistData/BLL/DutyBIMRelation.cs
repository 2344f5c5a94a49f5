/*
 * Reads, adds and deletes rows of the DutyBIMRelation table through SQLiteHelper. GetModel and
 * Delete share a WHERE clause built from whichever of a query model's three fields are non-empty.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QUAVADOR.DotNetUtils.DB;

namespace QUAVADOR.RALVANOAssistData.BLL
{
    /// <summary>
    /// DutyBIMRelation表的读写，数据库由SQLiteHelper.SetDBPath指定
    /// </summary>
    public class DutyBIMRelation
    {
        /// <summary>
        /// 条件：查询对象中不为空的字段都要相等
        /// </summary>
        static string Where(Model.DutyBIMRelation query, Dictionary<string, object> parameters)
        {
            var conditions = new List<string>();
            // Field names go into the SQL text and values only into parameters; a query with only
            // DutyId "D1" gives " WHERE DutyId = @DutyId" with @DutyId bound to "D1".
            foreach (var field in new[] { "BIMId", "DutyId", "FloorId" })
            {
                var value = (string)typeof(Model.DutyBIMRelation).GetProperty(field).GetValue(query);
                if (string.IsNullOrEmpty(value)) continue;
                conditions.Add(field + " = @" + field);
                parameters["@" + field] = value;
            }
            // With every field empty no WHERE is added, so GetModel returns the table's first row
            // and Delete removes all rows.
            return conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", conditions);
        }

        /// <summary>
        /// 第一条符合条件的记录，没有时为null
        /// </summary>
        public Model.DutyBIMRelation GetModel(Model.DutyBIMRelation query)
        {
            var parameters = new Dictionary<string, object>();
            var table = SQLiteHelper.ExecuteDataTable("SELECT BIMId, DutyId, FloorId FROM DutyBIMRelation" + Where(query, parameters) + " LIMIT 1", parameters);
            // The as string casts turn a DBNull column into null.
            return table.Rows.Cast<DataRow>().Select(r => new Model.DutyBIMRelation
            {
                BIMId = r["BIMId"] as string,
                DutyId = r["DutyId"] as string,
                FloorId = r["FloorId"] as string
            }).FirstOrDefault();
        }

        public bool Add(Model.DutyBIMRelation model)
        {
            // True when at least one row was inserted.
            return SQLiteHelper.ExecuteNonQuery("INSERT INTO DutyBIMRelation (BIMId, DutyId, FloorId) VALUES (@BIMId, @DutyId, @FloorId)",
                new Dictionary<string, object> { { "@BIMId", model.BIMId }, { "@DutyId", model.DutyId }, { "@FloorId", model.FloorId } }) > 0;
        }

        /// <summary>
        /// 删除所有符合条件的记录；有记录被删时为真
        /// </summary>
        public bool Delete(Model.DutyBIMRelation query)
        {
            var parameters = new Dictionary<string, object>();
            return SQLiteHelper.ExecuteNonQuery("DELETE FROM DutyBIMRelation" + Where(query, parameters), parameters) > 0;
        }
    }
}
