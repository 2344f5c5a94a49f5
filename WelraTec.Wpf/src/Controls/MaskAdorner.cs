/*
 * Hosts one templated Control as an adorner over an element, with the adorned element as that
 * control's DataContext so the template can bind to it; the child is arranged to cover the
 * adorner's full size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// 这个需要跟 <see cref="MaskOptions"/> 进行配合使用,你应该明白为什么
    /// </summary>
    public sealed class MaskAdorner : Adorner
    {
        private Control m_Child;
        public MaskAdorner(UIElement uiElement, ControlTemplate template)
            : base(uiElement)
        {
            // IsTabStop false keeps keyboard focus from stopping on the overlay.
            m_Child = new Control() {
                DataContext = uiElement,
                IsTabStop = false,
                Template = template
            };
            // AddVisualChild links the child into the visual tree, and the count and indexer
            // overrides below report it so it is rendered and hit-tested.
            this.AddVisualChild(m_Child);
        }

        protected override Visual GetVisualChild(int index)
        {
            return m_Child ?? null;
        }
        protected override int VisualChildrenCount
        {
            get
            {
                if (m_Child == null) return 0;
                return 1;
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            m_Child.Arrange(new Rect(new Point(0, 0),finalSize));
            return base.ArrangeOverride(finalSize);
        }
    }
}
