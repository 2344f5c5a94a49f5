/*
 * Empty event payload that carries nothing beyond the fact that the event was raised.
 */
using System;

namespace Update.Core.Events
{
    public class CheckStartedEventArgs : EventArgs
    {
    }
}
