/*
 * Gives a type its file key; DataServer.GetFileKey reads it from a type or from its first generic
 * argument.
 */
using System;

namespace WelraTec.Data
{
    /// <summary>
    /// 文件特性
    /// </summary>
    public class FileKeyAttribute : Attribute
    {
        public string FileKey { get; set; }

        /// <param name="fileKey">作为文件夹保存在根目录下</param>
        public FileKeyAttribute(string fileKey)
        {
            FileKey = fileKey;
        }
    }
}
