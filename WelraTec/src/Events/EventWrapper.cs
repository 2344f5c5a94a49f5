using System;
using System.Reflection;

namespace WelraTec.Events
{
    /// <summary>
    /// 事件包装器
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EventWrapper<T> : IEventWrapper where T : EventArgs
    {
        /// <summary>
        /// PHandler属性的事件信息
        /// </summary>
        public static EventInfo PHandlerEvent { get; private set; }

        /// <summary>
        /// Execute方法
        /// </summary>
        public static MethodInfo ExecuteMethod { get; private set; }

        /// <summary>
        /// Runs once per closed type T, so every EventWrapper&lt;T&gt; shares one reflected
        /// PHandler event and Execute method. Renaming either member leaves these lookups null.
        /// </summary>
        static EventWrapper()
        {
            var type = typeof(EventWrapper<T>);
            PHandlerEvent = type.GetEvent("PHandler");
            ExecuteMethod = type.GetMethod("Execute");
        }

        /// <summary>
        /// 事件
        /// </summary>
        public event EventHandler<T> PHandler;

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public virtual void Execute(object sender, T args)
        {
            // Raising with no subscribers does nothing.
            PHandler?.Invoke(sender, args);
        }

        /// <summary>
        /// 创建事件委托
        /// </summary>
        /// <param name="delegateType">事件委托类型</param>
        /// <returns>事件委托</returns>
        public Delegate CreateDelegate(Type delegateType)
        {
            // Binds Execute to this instance. delegateType must accept (object, T), or
            // CreateDelegate throws ArgumentException.
            var ret = Delegate.CreateDelegate(delegateType, this, ExecuteMethod);
            return ret;
        }

        /// <summary>
        /// 添加事件处理
        /// </summary>
        /// <param name="value">要添加的事件委托</param>
        public void AddEventHandler(Delegate value)
        {
            PHandlerEvent.AddEventHandler(this, value);
        }

        /// <summary>
        /// 移除事件处理
        /// </summary>
        /// <param name="value">要移除的事件委托</param>
        public void RemoveEventHandler(Delegate value)
        {
            PHandlerEvent.RemoveEventHandler(this, value);
        }
    }
}
