using System.Collections.Generic;
using Newtonsoft.Json;

namespace WelraTec.Data
{
    /// <summary>
    /// Json数据解析类
    /// </summary>
    public interface IJsonDal<T> where T : new()
    {
        /// <summary>
        /// Dal层Json数据生成逻辑实体
        /// </summary>
        /// <param name="strData">Json数据</param>
        /// <returns>逻辑实体</returns>
        List<T> Reader(string strData);
        /// <summary>
        /// Dal层逻辑实体生成Json数据
        /// </summary>
        /// <param name="datas">逻辑实体</param>
        /// <returns>Json数据</returns>
        string Writer(List<T> datas);
    }
}
