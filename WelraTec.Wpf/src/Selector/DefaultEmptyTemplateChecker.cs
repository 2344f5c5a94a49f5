/*
 * Treats an item as empty only when it is null; EmptyDataTemplateSelector uses this checker by
 * default.
 */
namespace WelraTec.Wpf.Selector
{
    /// <summary>
    /// 默认检查为null的
    /// </summary>
    public class DefaultEmptyTemplateChecker : IEmptyTemplateChecker
    {
        public bool IsEmpty(object item) {
            return item == null;
        }
    }
}
