using System;
using System.Linq.Expressions;
namespace WelraTec.Data
{
    /// <summary>
    /// 实现的具有“名称---数值对”的类
    /// </summary>
    public class NameValueItem<T> : BasePropertyChanged
    {
        /// <summary>
        /// 名称
        /// </summary>
        private string m_Name;

        /// <summary>
        /// 获取或设置名称
        /// </summary>
        public virtual string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                // The event is raised on every set, even when the new value equals the old one.
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// 值
        /// </summary>
        private T m_Value;

        /// <summary>
        /// 获取或设置值
        /// </summary>
        public virtual T Value
        {
            get { return m_Value; }
            set
            {
                m_Value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        /// <summary>
        /// 重写ToString(),要求输出Name的信息
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // List controls that display items by ToString show Name. It is null until Name is
            // set.
            return this.Name;
        }

        /// <summary>
        /// 存储的任意对象
        /// </summary>
        public Object Tag { get; set; }
    }

    /// <summary>
    /// 实现的具有“名称---数值对”的类
    /// </summary>
    public class NameValueItem : NameValueItem<Object>
    {
    }
}
