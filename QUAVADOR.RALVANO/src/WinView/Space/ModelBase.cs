using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace QUAVADOR.RALVANO.WinView.Space
{
    /// <summary>
    /// 绑定模型基类：属性变更通知
    /// </summary>
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the field and notifies the calling property; false, with no notice, when the value is unchanged.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
