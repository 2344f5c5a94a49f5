using WelraTec.Wpf.History;
using System.Windows;
using System.Windows.Controls;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// 历史记录控制器
    /// 控制器在保存数据时获得相应值的规则
    /// 控制器加载数据时设置相应值的规则
    /// WPF支持自定义基础规则：
    ///     1.可以设置特定的base对象值获取和设置
    ///     2.可以区分对Adater的类型值获取和设置
    ///     3.绑定转换器
    /// </summary>
    public class HistoryControl
    {
        /// <summary>
        /// Defaults to false, so a control is stored only once IsSave is true and it has a
        /// non-blank Uid. The property is not inherited, so setting it on a container does not mark
        /// its children.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static bool GetIsSave(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSaveProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static void SetIsSave(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSaveProperty, value);
        }

        // Using a DependencyProperty as the backing store for IsSave.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsSaveProperty =
            DependencyProperty.RegisterAttached("IsSave", typeof(bool), typeof(HistoryControl), new PropertyMetadata(false));




        /// <summary>
        /// An adapter set here wins over the registered providers for that control. It is cloned
        /// before use, so one instance can be shared from a style or resource.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static ElementValueProvider GetValueAdapter(DependencyObject obj)
        {
            return (ElementValueProvider)obj.GetValue(ValueAdapterProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static void SetValueAdapter(DependencyObject obj, ElementValueProvider value)
        {
            obj.SetValue(ValueAdapterProperty, value);
        }

        // Using a DependencyProperty as the backing store for ValueAdapter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ValueAdapterProperty =
            DependencyProperty.RegisterAttached("ValueAdapter", typeof(ElementValueProvider), typeof(HistoryControl), new PropertyMetadata(null));
    }
}
