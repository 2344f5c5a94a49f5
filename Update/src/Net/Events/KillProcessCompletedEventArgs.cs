/*
 * Completion payload for the kill-process step that passes the error, the cancellation flag and
 * the user state unchanged to AsyncCompletedEventArgs.
 */
using System.ComponentModel;
using System;

namespace Update.Net.Events
{
    public class KillProcessCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>  
        /// AsyncCompletedEventArgs for kill process  
        /// </summary>  
        public KillProcessCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        { }
    }
}
