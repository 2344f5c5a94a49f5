using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace QUAVADOR.DotNetUtils.WPF
{
    /// <summary>
    /// Marks a method of a view model, void X(object param), as a command of the view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    /// <summary>
    /// Base of the view models: change notices, and an edit scope in which setters that update
    /// other fields know that they are set as part of such an update.
    /// </summary>
    public class BaseViewModelStub : INotifyPropertyChanged
    {
        int m_EditDepth;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Notifies the property named in the lambda: RaisePropertyChanged(() => Name).
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            if (property.Body is MemberExpression member)
                NotifyPropertyChanged(member.Member.Name);
        }

        protected void BeginInEdit()
        {
            m_EditDepth++;
        }

        protected void EndInEdit()
        {
            if (m_EditDepth > 0) m_EditDepth--;
        }

        /// <summary>
        /// True between BeginInEdit and the matching EndInEdit.
        /// </summary>
        protected bool InEdit => m_EditDepth > 0;
    }
}
