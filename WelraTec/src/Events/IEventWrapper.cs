/*
 * Builds delegates of a given type and adds or removes event handlers.
 */
using System;

namespace WelraTec.Events
{
    public interface IEventWrapper
    {
        Delegate CreateDelegate(Type delegateType);
        void AddEventHandler(Delegate value);
        void RemoveEventHandler(Delegate value);
    }
}
