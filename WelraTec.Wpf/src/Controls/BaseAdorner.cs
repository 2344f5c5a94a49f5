/*
 * Provides an adorner base whose visual children live in a protected VisualCollection, so derived
 * adorners only add to m_Children and the visual tree walk finds them through the overridden child
 * count and indexer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace WelraTec.Wpf.Controls
{
    public class BaseAdorner : Adorner
    {
        #region 变量
        /// <summary>
        /// 子元素集合
        /// </summary>
        protected VisualCollection m_Children;
        #endregion

        #region 构造函数

        public BaseAdorner(UIElement uiElement)
            :base(uiElement)
        {
            // Passing this as the collection's parent makes every visual added to it a child of
            // this adorner in the visual tree.
            m_Children = new VisualCollection(this);
        }
        #endregion


        #region 重写父类方法
        protected override Visual GetVisualChild(int index)
        {
            return m_Children[index];
        }
        protected override int VisualChildrenCount
        {
            get
            {
                return m_Children.Count;
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return base.ArrangeOverride(finalSize);
        }
        
        #endregion
    }
}
