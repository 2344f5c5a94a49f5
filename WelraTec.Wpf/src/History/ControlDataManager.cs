/*
 * Copies values between a WPF visual tree and a flat list of ControlSaveItem records.
 * GetControlData and SetControlData walk the tree recursively. A Control with
 * HistoryControl.IsSave true and a non-blank Uid is handled as one unit, and its Uid links a saved
 * item back to that control. A control that implements IValueProvider serves as its own provider.
 * Otherwise the attached ValueAdapter is used, or else the first registered provider whose type
 * matches the control's type or one of its base types. Providers are cloned and bound once per
 * control, so the registered ones act as templates.
 */
using WelraTec.Data;
using WelraTec.Wpf.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelraTec.Wpf.History
{
    /// <summary>
    /// 控件数据的获取与设置
    /// </summary>
    public class ControlDataManager
    {
        private List<ElementValueProvider> m_ValueProviders;
        public ControlDataManager()
        {
            m_ValueProviders = new List<ElementValueProvider>();
            // The read-only view wraps the same list, so later Insert and AddRange calls show
            // through ValueProviders.
            ValueProviders = new ReadOnlyCollection<ElementValueProvider>(m_ValueProviders);
        }
        public ControlDataManager(List<ElementValueProvider> providers) : this()
        {
            // Runs after this(), so the list and its read-only view already exist.
            m_ValueProviders.AddRange(providers);
        }

        public ReadOnlyCollection<ElementValueProvider> ValueProviders { get; private set; }

        public void RegistValueProvider(ElementValueProvider provider)
        {
            // Inserting at index 0 puts the new provider ahead of earlier ones, so the
            // FirstOrDefault lookup finds it first for the same control type.
            m_ValueProviders.Insert(0, provider);
        }

        public static List<ElementValueProvider> GetDefaultProvider()
        {
            List<ElementValueProvider> providers = new List<ElementValueProvider>();
            providers.Add(new TextBoxValueProvider());
            providers.Add(new CheckBoxValueProvider());
            providers.Add(new ComBoxValueProvider());
            providers.Add(new ListBoxValueProvider());
            providers.Add(new RadioValueProvider());
            return providers;
        }

        private ElementValueProvider GetElementValueProvider(Control control)
        {
            // An adapter attached through HistoryControl.ValueAdapter takes precedence over the
            // type-based lookup.
            ElementValueProvider provider = HistoryControl.GetValueAdapter(control);
            Type controlType = control.GetType();
            if (provider == null)
            {
                Type objectType = typeof(object);
                // Walks up the inheritance chain and stops before object. For a class derived from
                // TextBox, the first step finds no exact match and the next step matches
                // TextBoxValueProvider.
                for (Type tempType = controlType; tempType != objectType && tempType != null; tempType = tempType.BaseType)
                {
                    provider = ValueProviders.FirstOrDefault(c => c.IsAdapterType(tempType));
                    if (provider != null)
                        break;
                }
            }
            if (provider != null)
            {
                // Cloning leaves the registered or attached instance unbound; only the copy is
                // pointed at this control.
                provider = provider.Clone();
                provider.SetAdapterControl(control);
            }
            return provider;
        }

        private IValueProvider GetValueProvider(Control control)
        {
            IValueProvider provider = null;
            if (control is IValueProvider)
            {
                provider = (IValueProvider)control;
            }
            else
            {
                provider = GetElementValueProvider(control);
            }
            return provider;
        }

        public List<ControlSaveItem> GetControlData(Visual visual)
        {
            List<ControlSaveItem> items = new List<ControlSaveItem>();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(visual, i);
                if (child == null) continue;
                Control control = child as Control;
                // An element that is not a Control, is not marked, or has a blank Uid is never
                // saved itself, but its descendants are still searched.
                if (control != null && HistoryControl.GetIsSave(control) && !string.IsNullOrWhiteSpace(control.Uid))
                {
                    IValueProvider provider = GetValueProvider(control);
                    if (provider != null)
                    {
                        ControlSaveItem item = new ControlSaveItem();
                        item.ControlId = control.Uid;
                        item.ControlName = control.Name;
                        item.ControlType = control.GetType().Name;
                        // Values are stored as their ToString text, so SetValue later receives a
                        // string.
                        item.ControlValue = provider.GetValue().ToString();
                        items.Add(item);
                    }
                    else
                    {
                        // A marked control with no provider is treated as a container and searched
                        // inside. A control that is saved is not descended into.
                        items.AddRange(GetControlData(control));
                    }
                }
                else
                {
                    items.AddRange(GetControlData(child));
                }
            }
            return items;
        }

        public void SetControlData(Visual visual, List<ControlSaveItem> datas)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(visual, i);
                if (child == null) continue;
                Control control = child as Control;
                if (control != null && HistoryControl.GetIsSave(control) && !string.IsNullOrWhiteSpace(control.Uid))
                {
                    // Items are matched by Uid; with duplicate ControlIds the first item wins.
                    // datas must not be null.
                    ControlSaveItem item = datas.FirstOrDefault(s => s.ControlId == control.Uid);
                    IValueProvider provider = GetValueProvider(control);
                    if (provider != null && item != null)
                    {
                        provider.SetValue(item.ControlValue);
                    }
                    else
                    {
                        // When there is no provider or no matching saved item, the marked
                        // control's children are tried instead.
                        SetControlData(child, datas);
                    }
                }
                else
                {
                    SetControlData(child, datas);
                }
            }
        }
    }
}
