// Stands in for Behavior<T> of the Blend behaviours library (System.Windows.Interactivity), which is
// not served here. Attach sets AssociatedObject and calls OnAttached; Detach calls OnDetaching and
// clears it.
namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }
}
