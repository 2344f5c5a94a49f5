namespace WelraTec.Handle
{
    /// <summary>
    /// 转换接口
    /// </summary>
    /// <typeparam name="T">目标类型</typeparam>
    /// <typeparam name="U">源数据类型</typeparam>
    public interface IParse<in T,in U>
    {
        /// <summary>
        /// 转换方法
        /// </summary>
        /// <param name="target">目标对象</param>
        /// <param name="source">源数据对象</param>
        bool Parse(T target, U source);
    }
}
