/*
 * Defines when text input is checked (on a timer or on each key press) and the contract for
 * accepting or rejecting the full text. BaseTextInputControl supplies an empty parameter
 * collection; subclasses implement InputControl.
 */
using System.Windows.Controls;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// 指定文本输入触发的类型
    /// </summary>
    public enum InputTextForceType
    { 
        /// <summary>
        /// 按照时间进行触发
        /// </summary>
        Time,
        /// <summary>
        /// 每次按下键，都会触发
        /// </summary>
        KeyDown
    }

    /// <summary>
    /// 文本输入控制接口
    /// </summary>
    public interface ITextInputControl
    {

        /// <summary>
        /// 参数
        /// </summary>
        ItemCollection Parmerters
        {
            get;
        }
        /// <summary>
        /// 控制是否允许输入
        /// </summary>
        /// <param name="fullText"></param>
        /// <returns></returns>
        bool InputControl(string fullText);
    }

    public abstract class BaseTextInputControl : ITextInputControl
    {



        ItemCollection m_Paramters;
        protected BaseTextInputControl()
        {
            // ItemCollection has no public constructor, so one is taken from a new ComboBox and
            // cleared. Creating the ComboBox requires an STA thread, so subclasses must be
            // constructed on one.
            ComboBox box = new ComboBox();
            m_Paramters = box.Items;
            m_Paramters.Clear();
        }
        public ItemCollection Parmerters
        {
            get
            {
                return m_Paramters;
            }
        }
        public abstract bool InputControl(string fullText);
    }
}
