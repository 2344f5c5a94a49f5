/*
 * Plain pair of settable string properties, Name and Value.
 */
namespace QUAVADOR.RALVANO.Test
{
    public class PropertyItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
