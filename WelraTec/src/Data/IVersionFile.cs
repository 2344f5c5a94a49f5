namespace WelraTec.Data
{
    /// <summary>
    /// 渲染模型文件接口
    /// </summary>
    public interface IVersionFile
    {
        /// <summary>
        /// Identifier of this versioned file.
        /// </summary>
        string FileKey
        {
            get;
        }
        /// <summary>
        /// 读取模型最新版本
        /// </summary>
        string ReadVersion();
        /// <summary>
        /// 写入模型版本
        /// </summary>
        bool WriteVersion(string version);
        /// <summary>
        /// 获取文件路径
        /// </summary>
        string GetFilePath();

        /// <summary>
        /// 读取文件内容
        /// </summary>
        string ReadFileContent();
        /// <summary>
        /// 写入文件内容
        /// </summary>
        bool WriteFileContent(string fileContent);

        /// <summary>
        /// 是否存在
        /// </summary>
        bool Exists();
        /// <summary>
        /// 删除文件
        /// </summary>
        bool Delete();
    }

}
