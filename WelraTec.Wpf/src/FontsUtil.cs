/*
 * Builds the list of installed font family display names once, in the static constructor, which
 * runs on first use of the class. It also creates a ComponentResourceKey for a theme resource
 * named "FontAwesome".
 */
namespace WelraTec.Wpf
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    public class FontsUtil
    {
        public static List<string> FontNames { get; private set; }

        static FontsUtil()
        {
            FontNames = GetAllFontNames();
            AwesomeKey = new ComponentResourceKey(typeof(FontsUtil), "FontAwesome");
        }

        private static List<string> GetAllFontNames()
        {
            List<string> result = new List<string>();
            var fontFamilies = Fonts.SystemFontFamilies;
            foreach (FontFamily font in fontFamilies)
            {
                var names = font.FamilyNames;

                // FamilyNames holds language/name pairs. FirstOrDefault returns a default pair
                // with a null Key when nothing matches, which is what the checks below rely on.
                var pair = names.FirstOrDefault(c => c.Key.IetfLanguageTag == "zh-cn");  // 找中文
                if (pair.Key == null)
                {
                    // 没有中文名的取第一组键值对
                    pair = names.FirstOrDefault();
                }
                // A family with no names at all is skipped.
                if (pair.Key == null)
                {
                    continue;
                }
                result.Add(pair.Value);
            }
            return result;
        }

        public static ResourceKey AwesomeKey { get; private set; }
    }
}
