/*
 * Keeps named event relays and hooks them to an object's events through reflection. AddBindings
 * scans the object's public instance events and picks each one whose handler takes exactly two
 * parameters, the second assignable to EventArgs. For each it builds an EventWrapper<TArgs>,
 * subscribes the delegate that wrapper creates to the event, and stores the wrapper under the
 * event name. Callers then reach a relay through the indexer by event name. RemoveBindings walks
 * the same event list, unsubscribes a delegate made by each stored wrapper and drops the entry.
 * Entries are keyed by event name alone, so one name holds at most one wrapper whatever object it
 * came from.
 */
using System;
using System.Collections.Generic;
using WelraTec.SystemExtensions;

namespace WelraTec.Events
{
    /// <summary>
    /// 事件容器类型
    /// </summary>
    public class EventsWrapper
    {
        /// <summary>
        /// 所有的事件
        /// </summary>
        private Dictionary<string, IEventWrapper> m_Events = new Dictionary<string, IEventWrapper>();

        /// <summary>
        /// 添加事件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="eventWrapper"></param>
        public void AddEvent(string name, IEventWrapper eventWrapper)
        {
            // Assigning through the indexer replaces any wrapper already stored under the name
            // instead of throwing.
            m_Events[name] = eventWrapper;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="name"></param>
        public void RemoveEvent(string name)
        {
            // A name that is not present is ignored.
            m_Events.Remove(name);
        }

        /// <summary>
        /// 获取事件索引器
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IEventWrapper this [string key]
        {
            get 
            {
                IEventWrapper eventWrapper;
                // TryGetValue leaves the out value null on a miss, so an unknown name yields null,
                // which both binding methods use as their not-added test.
                m_Events.TryGetValue(key, out eventWrapper);
                return eventWrapper;
            }
        }

        /// <summary>
        /// 提取扩展对象中的事件
        /// </summary>
        /// <param name="extend"></param>
        public void AddBindings(object extend)
        {
            var eventInfos = extend.GetType().GetEvents(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var info in eventInfos)
            {
                var eventHandlerType = info.EventHandlerType;
                var eventMethodInfo = eventHandlerType.GetMethod("Invoke");
                var eventMethodParameters = eventMethodInfo.GetParameters();
                if (eventMethodParameters.Length != 2 || !eventMethodParameters[1].ParameterType.IsBaseType(typeof(EventArgs))) //基于EventArgs的参数
                    continue;
                // A name already present, whether from this object or an earlier one, is skipped,
                // so the first binding of a name wins.
                if (this[info.Name] != null) //已经添加
                    continue;

                //创建泛型类型，实际类型为EventWrapper<事件参数>
                var genericType = typeof (EventWrapper<>).MakeGenericType(new Type[] {eventMethodParameters[1].ParameterType});
                // Activator.CreateInstance(Type) needs EventWrapper<TArgs> to have a public
                // parameterless constructor.
                IEventWrapper refEventWrapper = (IEventWrapper)Activator.CreateInstance(genericType);
                var eventInstance = refEventWrapper.CreateDelegate(eventHandlerType);
                info.AddEventHandler(extend, eventInstance);
                AddEvent(info.Name, refEventWrapper);
            }
        }

        /// <summary>
        /// 移除事件中的扩展对象的事件
        /// </summary>
        /// <param name="extend"></param>
        public void RemoveBindings(object extend)
        {
            var eventInfos = extend.GetType().GetEvents(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var info in eventInfos)
            {
                var eventHandlerType = info.EventHandlerType;
                var refEventWrapper = this[info.Name];
                // Unlike AddBindings, no handler-signature check is made here; matching is by
                // event name only.
                if (refEventWrapper == null) //没有添加
                    continue;
                // The delegate passed to RemoveEventHandler comes from a new CreateDelegate call
                // on the stored wrapper, not from one kept by AddBindings.
                var deleEventObj = refEventWrapper.CreateDelegate(eventHandlerType);
                info.RemoveEventHandler(extend, deleEventObj);
                RemoveEvent(info.Name);
            }
        }
    }
}
