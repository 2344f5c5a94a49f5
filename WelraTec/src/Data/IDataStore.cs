namespace WelraTec.Data
{
    /// <summary>
    /// Persists and loads a store's contents as a single string, and SaveString reports success.
    /// </summary>
    public interface IDataStore
    {
        /// <summary>
        /// 获取字符集
        /// </summary>
        string GetString();

        /// <summary>
        /// 保存字符集
        /// </summary>
        /// <param name="strData">字符集字符串</param>
        bool SaveString(string strData);
    }
}
