/*
 * Wraps an object for a check list, taking its display Name once at construction from the property
 * at namePath, and raises IsChecked change notices through an overridable hook.
 */
namespace WelraTec.Wpf
{
    using WelraTec.Data;
    using WelraTec.Tools;

    // 可勾选的包装项：Item 为被包装的对象，Name 为按 namePath 取得的显示文字
    internal class InnerCheckItem : BasePropertyChanged
    {
        private bool m_IsChecked;

        public InnerCheckItem(object o, string namePath)
        {
            Item = o;
            // If the value read is null, Convert.ToString gives an empty Name.
            Name = System.Convert.ToString(ObjectUtil.GetPropertyValue(o, namePath));
        }

        public object Item { get; private set; }

        public string Name { get; private set; }

        public InnerCheckItemCollection Prarent { get; set; }

        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                // Setting the same value returns early, so CheckedChanged and its notice run only
                // on a real change.
                if (m_IsChecked == value)
                    return;
                m_IsChecked = value;
                CheckedChanged();
            }
        }

        public virtual void CheckedChanged()
        {
            RaisePropertyChanged(() => IsChecked);
        }
    }
}
