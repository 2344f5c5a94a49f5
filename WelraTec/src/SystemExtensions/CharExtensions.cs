/*
 * Tests whether a character can appear in numeric text.
 */
namespace WelraTec.SystemExtensions
{
    public static class CharExtensions
    {
        /// <summary>
        /// 是否为数字类型
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsNumeric(this char c)
        {
            // Digits, the decimal point, a minus sign and both exponent letters return true;
            // anything else, including '+', ',' and whitespace, returns false.
            switch (c)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                case '.':
                case '-':
                case 'E':
                case 'e':
                    return true;
                default:
                    return false;
            }
        }
    }
}
