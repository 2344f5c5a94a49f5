/*
 * Shows and hides an overlay over any UIElement through attached properties: setting IsShow true
 * builds a MaskAdorner from the element's MaskTemplate, caches it in the MaskAdorner attached
 * property and adds it to the element's adorner layer, and setting it false removes and clears it.
 * When the mouse leaves an overlay, IsShow is set back to false unless IsManualHide is true on the
 * element. MaskTemplate must be set before IsShow turns true, and the element needs an adorner
 * layer, or no overlay appears.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// Eudemon应用程序的遮罩层,用于屏蔽一切操作
    /// </summary>
    public class MaskOptions
    {
        #region 遮罩相关

        /// <summary>
        /// 附加属性，主要用来显示或关闭装饰器
        /// </summary>
        public static readonly DependencyProperty IsShowProperty =
            DependencyProperty.RegisterAttached(
            "IsShow", typeof(bool), typeof(MaskOptions),
            new PropertyMetadata(false, PropertyChanged));

        /// <summary>
        /// 附加属性,显示鼠标移开时是否隐藏
        /// </summary>
        public static readonly DependencyProperty IsManualHideProperty =
            DependencyProperty.RegisterAttached(
            "IsManualHide", typeof(bool), typeof(MaskOptions),
            new PropertyMetadata(false, PropertyChanged));

        /// <summary>
        /// 遮罩层显示的模板
        /// </summary>
        public static readonly DependencyProperty MaskTemplateProperty =
            DependencyProperty.RegisterAttached(
            "MaskTemplate", typeof(ControlTemplate),
            typeof(MaskOptions));

        /// <summary>
        /// 装饰器的附加属性
        /// </summary>
        public static readonly DependencyProperty MaskAdornerProperty =
             DependencyProperty.RegisterAttached(
             " MaskAdorner", typeof(MaskAdorner),
             typeof(MaskOptions));

        #endregion

        #region Public methods

        public static bool GetIsShow(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsShowProperty);
        }

        /// <summary>
        /// The value is typed object, so a non-bool fails in the property system's type check
        /// instead of at compile time; the same holds for SetIsManualHide.
        /// </summary>
        public static void SetIsShow(DependencyObject obj, object value)
        {
            obj.SetValue(IsShowProperty, value);
        }

        public static bool GetIsManualHide(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsManualHideProperty);
        }

        public static void SetIsManualHide(DependencyObject obj, object value)
        {
            obj.SetValue(IsManualHideProperty, value);
        }

        public static ControlTemplate GetMaskTemplate(DependencyObject obj)
        {
            return obj.GetValue(MaskTemplateProperty) as ControlTemplate;
        }

        public static void SetMaskTemplate(DependencyObject obj, ControlTemplate value)
        {
            obj.SetValue(MaskTemplateProperty, value);
        }

        public static MaskAdorner GetMaskAdorner(DependencyObject obj)
        {
            return obj.GetValue(MaskAdornerProperty) as MaskAdorner;
        }

        public static void SetMaskAdorner(DependencyObject obj, MaskAdorner value)
        {
            obj.SetValue(MaskAdornerProperty, value);
        }

        #endregion

        #region Static
        /// <summary>
        /// 属性变化时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            UIElement element = sender as UIElement;
            if (element == null)
                return;

            if (args.Property == IsShowProperty)
            {
                // ReadLocalValue returns DependencyProperty.UnsetValue when no adorner was stored,
                // which the as cast turns into null.
                MaskAdorner adorner = element.ReadLocalValue(MaskAdornerProperty) as MaskAdorner;
                bool isadd = (bool)args.NewValue;
                // Without an adorner layer the change is ignored; because this callback runs only
                // when IsShow changes, setting it true again does nothing until it has first been
                // set false.
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
                if (layer == null) return;
                if (isadd)
                {
                    // 当添加一个装饰器时
                    if (adorner == null)
                    {
                        // 当装饰器为空时
                        // 判断模板是否为空,由于是直接调用的资源,模板不存在时也不会抛出异常
                        ControlTemplate template = GetMaskTemplate(element);
                        // Without a template no adorner is made, and IsShow stays true with no
                        // overlay shown.
                        if (template == null)
                            return;
                        // The adorner is cached on the element before it is added, so a later
                        // IsShow false can find and remove this same instance.
                        adorner = new MaskAdorner(element, template);
                        SetMaskAdorner(element, adorner);
                        adorner.MouseLeave += Adorner_MouseLeave;
                        layer.Add(adorner);
                    }
                    else
                    {
                        // Reuses the adorner already cached on the element instead of building a
                        // new one.
                        layer.Add(adorner);
                    }
                }
                else
                {
                    // 当移除一个装饰器时
                    if (!isadd && adorner != null)
                    {
                        // The handler is detached, the adorner removed from the layer and the
                        // cache cleared, so the next IsShow true builds a fresh adorner from the
                        // current template.
                        adorner.MouseLeave -= Adorner_MouseLeave;
                        layer.Remove(adorner);
                        SetMaskAdorner(element, null);
                    }
                }
            }
        }
        /// <summary>
        /// 当遮罩层鼠标离开时发生
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private static void Adorner_MouseLeave(object sender, MouseEventArgs e)
        {
            MaskAdorner adorner = sender as MaskAdorner;
            if (adorner == null)
                return;

            // With IsManualHide true the overlay stays until other code sets IsShow false.
            if (GetIsManualHide(adorner.AdornedElement))
                return;

            // Setting IsShow false on the adorned element reenters PropertyChanged, which removes
            // this adorner.
            SetIsShow(adorner.AdornedElement, false);
        }
        #endregion
    }
}
