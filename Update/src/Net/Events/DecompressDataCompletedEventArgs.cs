/*
 * Completion payload for a decompression run that passes the error, the cancellation flag and the
 * caller's user state unchanged to AsyncCompletedEventArgs.
 */
using System.ComponentModel;
using System;

namespace Update.Net.Events
{
    public class DecompressDataCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>  
        /// AsyncCompletedEventArgs for decompress process  
        /// </summary>  
        public DecompressDataCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        { }
    }
}
