/*
 * Hands out per-flag sequence numbers from one static dictionary shared across the process. The
 * first CreateId for a flag returns 1, and each later call returns one more, until the flag is
 * cleared.
 */
using System.Collections.Generic;

namespace WelraTec.Data
{
    /// <summary>
    /// 数字编号构建器
    /// </summary>
    public class DigitNumberBuilder
    {
        /// <summary>
        /// 标记和Id的关系
        /// </summary>
        private static Dictionary<string, int> m_IdRelations;

        /// <summary>
        /// 数字编号构建器
        /// </summary>
        static DigitNumberBuilder()
        {
            m_IdRelations = new Dictionary<string, int>();
        }

        /// <summary>
        /// 创建一个Id标记
        /// </summary>
        /// <param name="flag">创建标记</param>
        /// <returns></returns>
        public static int CreateId(string flag)
        {
            int lastId = 0;
            // Example: calls with "A", "A", "B", "A" return 1, 2, 1, 3.
            if (m_IdRelations.TryGetValue(flag, out lastId))
            {
                lastId++;
                m_IdRelations[flag] = lastId;
            }
            else
            {
                lastId = 1;
                m_IdRelations.Add(flag, lastId);
            }
            return lastId;
        }

        /// <summary>
        /// 清除flag标记
        /// </summary>
        /// <param name="flag">标记</param>
        public static void ClearIdFlag(string flag)
        {
            // After removal, the next CreateId for that flag starts again at 1; an unknown flag is
            // ignored.
            m_IdRelations.Remove(flag);
        }

        /// <summary>
        /// 清除所有标记
        /// </summary>
        public static void ClearAllFlags()
        {
            m_IdRelations.Clear();
        }
    }
}
