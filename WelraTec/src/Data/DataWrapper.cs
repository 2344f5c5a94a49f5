/*
 * Carries one main Parameter plus any number of named values in a dictionary, with typed getters
 * that cast on read.
 */
using System.Collections.Generic;

namespace WelraTec.Data
{
    /// <summary>
    /// 辅助数据处理的装饰类
    /// </summary>
    public class DataWrapper
    {
        readonly Dictionary<string, object> m_ParameterSource = new Dictionary<string, object>();
        public DataWrapper() { }
        public DataWrapper(object parameter)
        {
            this.Parameter = parameter;
        }

        public object Parameter { get; set; }

        public object this[string parameterName]
        {
            get
            {
                // An unknown name reads as null instead of throwing; setting a name again replaces
                // its value.
                m_ParameterSource.TryGetValue(parameterName, out object data);
                return data;
            }
            set
            {
                m_ParameterSource[parameterName] = value;
            }
        }

        public T GetValue<T>(string parameterName)
        {
            // The cast throws for a missing name when T is a value type, since null can't be
            // unboxed, and for a stored value of another type.
            return (T)this[parameterName];
        }
        public T GetValue<T>()
        {
            if (this.Parameter == null)
                return default(T);
            return (T)this.Parameter;
        }

    }
}
