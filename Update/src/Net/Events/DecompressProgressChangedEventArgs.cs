/*
 * Progress payload for decompression that passes the percentage and user state unchanged to
 * ProgressChangedEventArgs.
 */
using System.ComponentModel;

namespace Update.Net.Events
{
    public class DecompressProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public DecompressProgressChangedEventArgs(int progressPercentage, object userState): base(progressPercentage, userState)
        { }
    }
}
