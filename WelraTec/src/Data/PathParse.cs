/*
 * Steps through the dot-separated parts of a path one level at a time: Current gives the part at
 * the index, MoveNext advances the index, and past the end Current is null.
 */
namespace WelraTec.Data
{
    /// <summary>
    /// 以"."分隔的字符串路径的逐级读取器
    /// </summary>
    internal class PathParse
    {
        private readonly string[] m_Parts;
        private int m_Index;

        public PathParse(string path)
        {
            // A null path is treated like an empty one instead of throwing.
            m_Parts = (path ?? string.Empty).Split('.');
        }

        /// <summary>
        /// 路径关联的对象
        /// </summary>
        public object RefObject { get; set; }

        /// <summary>
        /// 当前级的名称，读完后为null
        /// </summary>
        public string Current
        {
            get { return m_Index < m_Parts.Length ? m_Parts[m_Index] : null; }
        }

        /// <summary>
        /// 移到下一级
        /// </summary>
        public void MoveNext()
        {
            m_Index++;
        }
    }
}
