/*
 * Exposes three ComponentResourceKey values keyed on this type. They are created once in the
 * static constructor, so resources declared under those keys can be looked up through these
 * properties.
 */
using System.Windows;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 资源key
    /// </summary>
    public class ResourceKeys
    {
        static ResourceKeys()
        {
            ErrorTemplateKey = new ComponentResourceKey(typeof(ResourceKeys), "TErrorTemplate");
            ErrorTemplateKey2 = new ComponentResourceKey(typeof(ResourceKeys), "TErrorTemplate2");
            EmptyErrorTemplateKey = new ComponentResourceKey(typeof(ResourceKeys), "TEmptyErrorTemplateKey");
        }
        public static ResourceKey ErrorTemplateKey { get; private set; }

        public static ResourceKey ErrorTemplateKey2 { get; private set; }

        public static ResourceKey EmptyErrorTemplateKey { get; private set; }
    }
}
