/*
 * View-model state of a floor lock: its state plus a user name and phone tied to it, each raising
 * a change notification for data binding.
 */
using QUAVADOR.DotNetUtils.WPF;

namespace QUAVADOR.RALVANO.Model
{
    public class MFloorLock : BaseViewModelStub 
    {
        private MFloorLockState m_LockState;
        private string m_UserName;
        private string m_UserPhone;

    
        public MFloorLockState LockState
        {
            get
            {
                return m_LockState;
            }
            // Notifies on every assignment, even when the new value equals the old; the other two
            // setters behave the same.
            set
            {
                 m_LockState = value; NotifyPropertyChanged(nameof(LockState));
            }
        }

        public string UserName
        {
            get
            {
                return m_UserName;
            }
            set
            {
                 m_UserName = value; NotifyPropertyChanged(nameof(UserName));
            }
        }

        public string UserPhone
        {
            get
            {
                return m_UserPhone;
            }
            set
            {
                 m_UserPhone = value; NotifyPropertyChanged(nameof(UserPhone));
            }
        }
    }
}
