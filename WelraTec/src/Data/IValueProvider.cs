/*
 * Contract for reading and writing a single untyped object value.
 */
namespace WelraTec.Data
{
    public interface IValueProvider
    {
        object GetValue();

        void SetValue(object value);
    }
}
