using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace QUAVADOR.DotNetUtils.Extend
{
    public static class EnumExtends
    {
        static ModuleBuilder m_Module;
        static readonly Dictionary<string, Type> m_Types = new Dictionary<string, Type>();

        /// <summary>
        /// An enum type made at run time whose members are the texts of the items with their numbers as
        /// values: {1:"A", 2:"B"} gives A = 1, B = 2. The same name and items give the same type.
        /// </summary>
        public static Type CreateEnum(string name, Dictionary<int, string> items)
        {
            var key = name + "|" + string.Join("|", items.Select(t => t.Key + "=" + t.Value));
            lock (m_Types)
            {
                if (m_Types.TryGetValue(key, out Type type)) return type;
                if (m_Module == null)
                {
                    var assemblyName = new AssemblyName("QUAVADOR.DotNetUtils.DynamicEnums");
                    m_Module = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run)
                        .DefineDynamicModule(assemblyName.Name);
                }
                var builder = m_Module.DefineEnum(name + "_" + m_Types.Count, TypeAttributes.Public, typeof(int));
                foreach (var item in items)
                    builder.DefineLiteral(item.Value, item.Key);
                type = builder.CreateTypeInfo().AsType();
                m_Types[key] = type;
                return type;
            }
        }
    }
}
