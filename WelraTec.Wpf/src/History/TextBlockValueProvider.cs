/*
 * Adapts a TextBlock to the ElementValueProvider contract by reading and writing its Text as the
 * saved value.
 */
using System;
using System.Windows.Controls;

namespace WelraTec.Wpf.History
{
    public class TextBlockValueProvider : ElementValueProvider
    {
        #region Public override methods

        /// <summary>
        /// 获取当前的Value,值使用字符串
        /// </summary>
        /// <returns></returns>
        public override object GetValue()
        {
            TextBlock lb = RefControl as TextBlock;
            // Returns an empty string when RefControl is not a TextBlock.
            string rvObj = string.Empty;
            if (lb != null)
            {
                rvObj = lb.Text;
            }

            return rvObj;
        }

        /// <summary>
        /// 设置当前Value
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            TextBlock lb = RefControl as TextBlock;
            // A null value clears the text and any other value is stored as its ToString result;
            // nothing happens when RefControl is not a TextBlock.
            object valObj = value ?? string.Empty;
            if (lb != null)
            {
                lb.Text = valObj.ToString();
            }
        }

       

        #endregion

        protected override Type GetControlType()
        {
            return typeof(TextBlock);
        }

       
    }
}
