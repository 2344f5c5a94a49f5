/*
 * View models inherit change notices, a nested edit counter and a type descriptor that WPF binding
 * consults when it looks up properties. When the view binds "XCommand", the descriptor supplies a
 * CommandPropertyDescriptor for each public [Command] method X. Reading it yields a MethodCommand
 * that runs X by reflection and asks an optional CanX whether it may run. Derived setters call
 * BeginInEdit and EndInEdit in pairs and read InEdit to tell a cascaded update from a direct one.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;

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
    public class BaseViewModelStub : INotifyPropertyChanged, ICustomTypeDescriptor
    {
        /// <summary>
        /// A counter, not a flag, so scopes nest: Begin, Begin, End leaves it at 1, and InEdit
        /// stays true until the second End.
        /// </summary>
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
            // Only a plain member access names a property: () => Name notifies "Name", while a
            // lambda such as () => Name + x notifies nothing.
            if (property.Body is MemberExpression member)
                NotifyPropertyChanged(member.Member.Name);
        }

        protected void BeginInEdit()
        {
            m_EditDepth++;
        }

        protected void EndInEdit()
        {
            // An End without a matching Begin leaves the counter at zero instead of making it
            // negative, where a later Begin would bring it only to zero and not open the scope.
            if (m_EditDepth > 0) m_EditDepth--;
        }

        /// <summary>
        /// True between BeginInEdit and the matching EndInEdit.
        /// </summary>
        protected bool InEdit => m_EditDepth > 0;

        // The view binds each [Command] method X (with its optional bool CanX(object)) as the
        // property "XCommand"; the other members describe the object as reflection does.
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() => ((ICustomTypeDescriptor)this).GetProperties(null);
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            var commands = GetType().GetMethods().Where(m => m.IsDefined(typeof(CommandAttribute), true))
                .Select(m => (PropertyDescriptor)new CommandPropertyDescriptor(m));
            // Passing true for noCustomTypeDesc makes TypeDescriptor describe the type by
            // reflection instead of calling back into this method, which would recurse. Command
            // descriptors are appended after the ordinary properties and are added whatever the
            // attribute filter.
            return new PropertyDescriptorCollection(TypeDescriptor.GetProperties(this, attributes, true).Cast<PropertyDescriptor>().Concat(commands).ToArray());
        }
        AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(this, true);
        string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(this, true);
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => TypeDescriptor.GetEvents(this, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => this;

        class CommandPropertyDescriptor : PropertyDescriptor
        {
            readonly MethodInfo m_Method;

            /// <summary>
            /// The property name is the method name plus "Command", so a method Save binds as
            /// SaveCommand.
            /// </summary>
            public CommandPropertyDescriptor(MethodInfo method) : base(method.Name + "Command", null)
            {
                m_Method = method;
            }

            public override Type ComponentType => m_Method.DeclaringType;
            public override bool IsReadOnly => true;
            public override Type PropertyType => typeof(ICommand);
            /// <summary>
            /// Each read builds a new command bound to the component being read.
            /// </summary>
            public override object GetValue(object component) => new MethodCommand(component, m_Method);
            public override bool CanResetValue(object component) => false;
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { }
            public override bool ShouldSerializeValue(object component) => false;
        }

        class MethodCommand : ICommand
        {
            readonly object m_Target;
            readonly MethodInfo m_Execute;
            readonly MethodInfo m_CanExecute;

            public MethodCommand(object target, MethodInfo execute)
            {
                m_Target = target;
                m_Execute = execute;
                // Looked up on the runtime type among public methods with exactly one object
                // parameter; when none matches, the command can always run.
                m_CanExecute = target.GetType().GetMethod("Can" + execute.Name, new[] { typeof(object) });
            }

            /// <summary>
            /// Tied to CommandManager.RequerySuggested, so WPF rechecks CanX on its own requery
            /// cycle rather than when the view model changes.
            /// </summary>
            public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }
            public bool CanExecute(object parameter) => m_CanExecute == null || (bool)m_CanExecute.Invoke(m_Target, new[] { parameter });
            public void Execute(object parameter) => m_Execute.Invoke(m_Target, new[] { parameter });
        }
    }
}
