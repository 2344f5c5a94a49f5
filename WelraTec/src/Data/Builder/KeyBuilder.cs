namespace WelraTec.Data.Builder
{
    /// <summary>
    /// 关键字生成接口
    /// </summary>
    public interface KeyBuilder
    {
        /// <summary>
        /// 创建关键字
        /// </summary>
        /// <returns>关键字</returns>
        string CreateKey();
    }
}
