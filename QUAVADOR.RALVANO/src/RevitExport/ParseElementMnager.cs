using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QUAVADOR.RALVANO.RevitExport
{
    /// <summary>
    /// 特性，添加到子类型，让系统加载(启动)
    /// 解析项
    /// </summary>
    public class LoadParseAttribute : Attribute
    {
        
    }

    /// <summary>
    /// 解析元素管理
    /// </summary>
    public class ParseElementManager
    {
        /// <summary>
        /// 获取使用的解析
        /// </summary>
        /// <returns></returns>
        public static List<IParseRevitElement> GetUseParses()
        {
            // A type is used only if it implements IParseRevitElement, is concrete and not an open
            // generic, carries LoadParse and has a public parameterless constructor; others are
            // skipped silently. Each call creates new parser instances.
            var useTypes = new List<IParseRevitElement>();

            //查找已实现接口的类型
            var assembly = Assembly.GetCallingAssembly();
            Type[] types;
            try { types = assembly.GetTypes(); }
            // Types whose base types can't load here (WPF windows where WPF is absent) are no parsers.
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var type in types)
            {
                //已实现
                if (type.GetInterface(typeof(IParseRevitElement).FullName)!=null)
                {
                    //可实例化
                    if (type.IsAbstract || type.IsGenericTypeDefinition) continue;

                    //标记加载
                    var loadAttr = type.GetCustomAttribute<LoadParseAttribute>();
                    if (loadAttr == null) continue;

                    //无参构造
                    var constructor = type.GetConstructor(Type.EmptyTypes);
                    if (constructor == null) continue;

                    //实例化
                    if (!(constructor.Invoke(null) is IParseRevitElement parse)) continue;

                    //加入使用集合
                    useTypes.Add(parse);
                }
            }

            return useTypes;
        }
    }
}
