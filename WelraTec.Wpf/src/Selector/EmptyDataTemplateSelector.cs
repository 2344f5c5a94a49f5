/*
 * Chooses the Empty template for items the Checker calls empty, and the Use template for all other
 * items.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelraTec.Wpf.Selector
{
    /// <summary>
    /// 选择空数据和使用数据的模版
    /// </summary>
    public class EmptyDataTemplateSelector : DataTemplateSelector
    {
        public EmptyDataTemplateSelector() {
            Checker = new DefaultEmptyTemplateChecker();
        }
        public DataTemplate Empty { get; set; }
        public DataTemplate Use { get; set; }

        public IEmptyTemplateChecker Checker { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // With Checker set to null, every item gets the Empty template.
            if (Checker == null) return Empty;
            DataTemplate temp = Checker.IsEmpty(item) ? Empty : Use;
            return temp;
        }
    }
}
