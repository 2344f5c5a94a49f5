/*
 * Gives data objects change notification and attribute-based validation. Setters call
 * RaisePropertyChanged with a name or a property lambda, and binding code reads the IDataErrorInfo
 * indexer to check one property at a time. Each indexer read runs the DataAnnotations validators
 * on that property's current value, then adds or removes the name in a private list.
 * ErrorProperties exposes that list read-only, and IsValidated tests it. The set of failing
 * properties therefore reflects only the most recent indexer check of each property, not a full
 * pass over the object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace WelraTec.Data
{
    /// <summary>
    /// 基础属性改变类，此类可以进行属性改变后触发事件并进行错误属性判断
    /// </summary>
    [DataContract]
    public class BasePropertyChanged : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// 自定义事件 当前属性已经被修改 当set时后则触发该事件
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        /// <summary>
        /// 错误属性集合
        /// </summary>
        private List<string> m_ErrorProperties = new List<string>();

        /// <summary>
        /// 构造基础属性改变类
        /// </summary>
        public BasePropertyChanged()
        {
            // ErrorProperties wraps the same list instance, so later AddErrorProperty and
            // RemoveErrorProperty calls show through it without rebuilding the wrapper.
            ErrorProperties = new ReadOnlyCollection<string>(m_ErrorProperties);
        }

        /// <summary>
        /// 反序列化时初始化错误属性集合
        /// </summary>
        /// <param name="context">流上下文</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // DataContractSerializer does not run constructors or field initializers, so without
            // these two lines both fields would be null after deserialization and AddErrorProperty
            // would throw.
            m_ErrorProperties = new List<string>();
            ErrorProperties = new ReadOnlyCollection<string>(m_ErrorProperties);
        }

        /// <summary>
        /// 触发属性改变事件
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        protected void RaisePropertyChanged(string propertyName = "")
        {
            // After DataContract deserialization the event's empty-handler initializer has not
            // run, so PropertyChanged can be null here; this check keeps raising from throwing.
            if (PropertyChanged != null)
            {
                // An empty propertyName, the default, is the INotifyPropertyChanged convention for
                // "all properties changed".
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 触发属性改变事件
        /// </summary>
        /// <param name="propertyExpression">属性的名称对应的Lambda</param>
        /// <example>如：this.RaisePropertyChanged(() => Id);</example>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression != null)
            {
                // Only a plain member access such as () => Id yields a MemberExpression; a body
                // like () => Id + 1 leaves body null, and then no event is raised and nothing is
                // thrown.
                var body = propertyExpression.Body as MemberExpression;
                if (body != null)
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(body.Member.Name));
                    }
            }
            else
            {
                throw new ArgumentNullException("propertyExpression");
            }
        }

        /// <summary>
        /// 获取 错误属性
        /// </summary>
        public ReadOnlyCollection<string> ErrorProperties { get; private set; }

        /// <summary>
        /// 添加错误属性
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        public void AddErrorProperty(string propertyName)
        {
            // The Contains check keeps each name at most once, so repeated failing checks of one
            // property leave the count at 1.
            if (!m_ErrorProperties.Contains(propertyName))
            {
                m_ErrorProperties.Add(propertyName);
            }
        }

        /// <summary>
        /// 移除错误属性
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        public void RemoveErrorProperty(string propertyName)
        {
            // Removing an absent name does nothing, which lets the indexer call this after every
            // passing check.
            m_ErrorProperties.Remove(propertyName);
        }

        /// <summary>
        /// 当前对象是否验证通过
        /// </summary>
        public virtual bool IsValidated
        {
            get
            {
                // A null list counts as valid. The list is set both by the constructor and when
                // DataContractSerializer builds the object. Only properties already checked through
                // the indexer count here.
                if (ErrorProperties != null && ErrorProperties.Count > 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 默认继承了该类的子类 属性验证
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string this[string propertyName]
        {
            get
            {
                if (string.IsNullOrEmpty(propertyName))
                    throw new ArgumentNullException("propertyName");
                var context = new ValidationContext(this, null, null)
                {
                    MemberName = propertyName
                };
                var validationResults = new List<ValidationResult>();
                // The value is read by reflection and checked only against the attributes on this
                // one property. A propertyName with no matching public instance property makes
                // GetProperty return null and the GetValue call throw.
                var isVerified = Validator.TryValidateProperty(GetType().GetProperty(propertyName).GetValue(this, null), context, validationResults);
                if (validationResults.Count > 0)
                {
                    //wrong
                    AddErrorProperty(propertyName);
                    // Several failures are joined into one string with one message per line; for
                    // example, Required and StringLength failures give two lines.
                    return string.Join(Environment.NewLine, validationResults.Select(r => r.ErrorMessage).ToArray());
                }
                else
                {
                    //right
                    RemoveErrorProperty(propertyName);
                    // Returning null tells IDataErrorInfo consumers that the property has no
                    // error.
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取错误
        /// </summary>
        public string Error
        {
            // The object-level error is always null; errors are reported only per property through
            // the indexer.
            get { return null; }
        }
    }
}
