using System;

namespace WelraTec.Data.Builder
{
    /// <summary>
    /// 生成Guid对象
    /// </summary>
    public class GuidKeyBuilder : KeyBuilder
    {
        /// <summary>
        /// Guid的格式（如：b0d647c56dfb44c6ad7441f11e3c5d6b）
        /// 常见格式：D、N
        /// </summary>
        string m_Format = "N";
        /// <summary>
        /// 将以字符串为依据的Guid格式
        /// </summary>
        public GuidKeyBuilder() : base()
        {
        }
        /// <summary>
        /// 将以字符串为依据的Guid格式
        /// </summary>
        /// <param name="format">字符串显示格式</param>
        public GuidKeyBuilder(string format) : this()
        {
            this.m_Format = format;
        }
        /// <summary>
        /// 创建关键字
        /// </summary>
        /// <returns>关键字</returns>
        public virtual string CreateKey()
        {
            // An invalid format string makes Guid.ToString throw a FormatException here.
            return Guid.NewGuid().ToString(this.m_Format);
        }
    }
}
