namespace WelraTec.Data
{
    /// <summary>
    /// 上下文基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BaseContext<T> : InitObejct where T : new()
    {
        /// <summary>
        /// 获取或设置该上下文的状态
        /// </summary>
        public bool HasSuccess { get; set; }
    }
}
