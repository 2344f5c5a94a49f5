/*
 * Builds a URL query string from string key-value pairs held in a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WelraTec.Net.Http
{
    /// <summary>
    /// 查询条件类
    /// </summary>
    public class QueryParameters : Dictionary<string, string>
    {
        #region 构造方法...
        /// <summary>
        /// 查询条件类
        /// </summary>
        public QueryParameters()
        {
        }

        /// <summary>
        /// 查询条件类
        /// </summary>
        /// <param name="dicParameters"></param>
        public QueryParameters(Dictionary<string, string> dicParameters)
        {
            // Copies the entries once; later changes to the source dictionary are not seen.
            foreach (KeyValuePair<string, string> pair in dicParameters)
                Add(pair.Key, pair.Value);
        }
        #endregion

        #region 将查询参数转变为字符串

        /// <summary>
        /// 将查询参数转变为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (KeyValuePair<string, string> keyValuePair in this)
                stringBuilder.AppendFormat("&{0}={1}", Uri.EscapeDataString(keyValuePair.Key), Uri.EscapeDataString(keyValuePair.Value ?? string.Empty));

            // Each pair is escaped with Uri.EscapeDataString and prefixed by '&', with null values
            // written as empty, and '?' goes in front. For example, {a=1, b="x y"} gives
            // "?&a=1&b=x%20y", and no entries give "?".
            return '?' + stringBuilder.ToString();
        }
        #endregion
    }
}
