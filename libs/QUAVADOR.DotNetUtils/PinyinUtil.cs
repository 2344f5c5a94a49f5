using System.Text;

namespace QUAVADOR.DotNetUtils
{
    /// <summary>
    /// Pinyin initials of Chinese text, from the GB2312 code order of the common characters.
    /// </summary>
    public static class PinyinUtil
    {
        // First GB2312 code (high byte * 256 + low byte) of each initial; the level-1 characters are ordered by pinyin.
        static readonly int[] m_Starts = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
            0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA };
        const string m_Letters = "abcdefghjklmnopqrstwxyz";

        /// <summary>
        /// "上海abc" gives "shabc". Characters outside the common set are kept as they are.
        /// </summary>
        public static string GetFirstPinyin(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            var gb = Encoding.GetEncoding(936);
            var sb = new StringBuilder();
            foreach (var c in text)
            {
                if (c < 0x80)
                {
                    sb.Append(c);
                    continue;
                }
                var bytes = gb.GetBytes(c.ToString());
                var code = bytes.Length == 2 ? bytes[0] * 256 + bytes[1] : 0;
                var letter = c;
                for (int i = 0; i < m_Letters.Length; i++)
                {
                    if (code >= m_Starts[i] && code < m_Starts[i + 1])
                    {
                        letter = m_Letters[i];
                        break;
                    }
                }
                sb.Append(letter);
            }
            return sb.ToString();
        }
    }
}
