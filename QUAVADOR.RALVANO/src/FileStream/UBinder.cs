/*
 * Deserialization binder that resolves a type by its full name in the executing assembly only and
 * ignores the recorded assembly name. Types not found there bind to null.
 */
using System;
using System.IO;
using System.Windows.Forms;
using QUAVADOR.RALVANO.RequestData;
using System.Reflection;
using System.Runtime.Serialization;
using QUAVADOR.RALVANO.WinView;

namespace QUAVADOR.RALVANO.FileStream
{
    public class UBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Assembly sb = Assembly.GetExecutingAssembly();
            return sb.GetType(typeName);
        }
    }
}
