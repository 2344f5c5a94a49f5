using System.Collections.Generic;
using System.Data;

namespace WelraTec.Data
{
    /// <summary>
    /// 数量表数据层接口
    /// </summary>
    public interface ITableDal<T> where T : new()
    {
        /// <summary>
        /// Dal层DataRow生成逻辑实体
        /// </summary>
        /// <param name="row">物料行信息</param>
        /// <returns>逻辑实体</returns>
        T Reader(DataRow row);
        /// <summary>
        /// Dal层逻辑实体生成DataRow
        /// </summary>
        /// <param name="data">逻辑实体</param>
        /// <returns>列名与值的集合</returns>
        Dictionary<string, object> Writer(T data);
        /// <summary>
        /// 数据表结构
        /// </summary>
        DataTable TableStructure { get; }
    }
}
