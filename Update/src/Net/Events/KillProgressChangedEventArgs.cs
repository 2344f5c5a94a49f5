/*
 * Progress payload for the kill step that passes the percentage and user state unchanged to
 * ProgressChangedEventArgs.
 */
using System.ComponentModel;

namespace Update.Net.Events
{
    public class KillProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public KillProgressChangedEventArgs(int progressPercentage, object userState): base(progressPercentage, userState)
        { }
    }
}
