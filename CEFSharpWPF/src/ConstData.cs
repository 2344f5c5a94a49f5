/*
 * Process-wide object that the response filter serializes as the replacement response body.
 */
namespace CEFSharpWPF
{
    public class ConstData
    {
        /// <summary>
        /// 全局的响应数据(为了修改成功请求的响应结果)
        /// </summary>
        public static object ResponseData;
    }
}
