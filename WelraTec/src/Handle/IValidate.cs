namespace WelraTec.Handle
{
    /// <summary>
    /// 验证接口
    /// </summary>
    /// <typeparam name="T">验证对象类型</typeparam>
    public interface IValidate<in T>
    {
        /// <summary>
        /// 验证方法
        /// </summary>
        /// <param name="element">被验证对象</param>
        bool Validate(T element);
    }
}
