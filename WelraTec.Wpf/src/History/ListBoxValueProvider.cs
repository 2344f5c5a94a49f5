/*
 * Adapts a ListBox to the ElementValueProvider contract by exposing its selected index as a string
 * and restoring a selection from any value whose text parses as an integer.
 */
using System;
using System.Windows.Controls;

namespace WelraTec.Wpf.History
{
    public class ListBoxValueProvider : ElementValueProvider
    {
        #region Public override methods

        /// <summary>
        /// 获取当前选择的Value,值使用字符串,模式下使用Int32
        /// </summary>
        /// <returns></returns>
        public override object GetValue()
        {
            ListBox lb = RefControl as ListBox;
            string rvObj = "0";
            if (lb != null)
            {
                // With no selection SelectedIndex is -1, so "-1" is returned; when RefControl is
                // not a ListBox the result is "0".
                rvObj = lb.SelectedIndex.ToString();
            }

            return rvObj;
        }

        /// <summary>
        /// 设置当前Value
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            ListBox lb = RefControl as ListBox;
            object valObj = value ?? string.Empty;
            if (lb != null)
            {
                int i_val = 0;
                if (int.TryParse(valObj.ToString(),out i_val))
                {
                    // Only indexes below the item count are applied; e.g. "-1" clears the
                    // selection, while "5" with three items is ignored.
                    if (lb.Items.Count>i_val)
                    {
                        lb.SelectedIndex = i_val;
                    }
                }
            }
        }

       

        #endregion

        protected override Type GetControlType()
        {
            return typeof(ListBox);
        }
    }
}
