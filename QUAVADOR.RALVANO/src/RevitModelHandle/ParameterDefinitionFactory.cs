/*
 * Maps RALVANO parameter names to ParameterDefinition objects that locate a parameter on a Revit
 * element and write a string value to it. The static constructor fills the map once with three
 * entries: equipment local ID, equipment local name, and room name. Room name is bound to
 * BuiltInParameter.ROOM_NAME with an update guard. SetParameter finds the parameter and skips the
 * write when the stored string already matches. It then asks CanUpdate and hands the value to
 * ParameterUtil.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.Models;

namespace QUAVADOR.RALVANO.RevitModelHandle
{
    /// <summary>
    /// 建模参数信息接口
    /// </summary>
    public class ParameterDefinitionFactory
    {
        /// <summary>
        /// Keys use the default string comparer, so lookups are exact and case-sensitive.
        /// </summary>
        private static Dictionary<string, ParameterDefinition> m_InnerMap;
        static ParameterDefinitionFactory()
        {
            m_InnerMap =new Dictionary<string, ParameterDefinition>();
            //设备内码
            m_InnerMap[RALVANOBuiltInParameter.EquipLocalID] = new ParameterDefinition(Common.RevitBuiltInParameter.EquipLocalID);
            //设备内部名称
            m_InnerMap[RALVANOBuiltInParameter.EquipLocalName] = new ParameterDefinition(Common.RevitBuiltInParameter.EquipLocalName);

            //房间名称
            m_InnerMap[RALVANOBuiltInParameter.RoomLocalName] = new ParameterDefinition(BuiltInParameter.ROOM_NAME)
            {
                //特殊处理一下，如果是Space，导入时不做操作
                CanUpdate = (e, value) =>
                {
                    // For a Space the name is written only when it differs from Space.Name; any
                    // other element may always be updated.
                    if (e is Space space)
                    {
                        return space.Name != value;
                    }

                    return true;
                }
            };
        }
        /// <summary>
        /// 是否包含参数
        /// </summary>
        /// <param name="ralvanoParameterName"></param>
        /// <returns></returns>
        public static bool ContainParameter(string ralvanoParameterName)
        {
            return m_InnerMap.ContainsKey(ralvanoParameterName);
        }

        /// <summary>
        /// 获取参数定义
        /// </summary>
        /// <param name="ralvanoParameterName"></param>
        /// <returns></returns>
        public static ParameterDefinition GetParameterDefinition(string ralvanoParameterName)
        {
            // Returns null for an unknown name rather than throwing.
            m_InnerMap.TryGetValue(ralvanoParameterName,out var result);
            return result;
        }
    }

    /// <summary>
    /// 参数定义
    /// </summary>
    public class ParameterDefinition
    {
        public ParameterDefinition(string parameterName)
        {
            // INVALID marks a definition that is looked up by Name instead of by the built-in
            // enum.
            this.BuiltInParameter=BuiltInParameter.INVALID;
            Name = parameterName;
        }
        /// <summary>
        /// Name stays null here, since lookups go through the enum.
        /// </summary>
        public ParameterDefinition(BuiltInParameter builtInParameter)
        {
            this.BuiltInParameter = builtInParameter;
        }

        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 参数枚举
        /// </summary>
        public BuiltInParameter BuiltInParameter { get; private set; }
        /// <summary>
        /// 能否
        /// </summary>
        public Func<Element, string, bool> CanUpdate { get; set; }

        /// <summary>
        /// 查找参数
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public Parameter LookupParameter(Element element)
        {
            if (BuiltInParameter.INVALID != BuiltInParameter)
            {
                return element.get_Parameter(BuiltInParameter);
            }
            else
            {
                return element.LookupParameter(Name);
            }
        }


        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public void SetParameter(Element element, string value)
        {
            var parameter = LookupParameter(element);
            if (parameter == null) return;

            // The check compares strings, so a Double holding 3.5 formats as "3.5" and an input of
            // "3.50" still counts as changed and is written. Read-only parameters read as null, so
            // any non-null value passes on to a setter that ignores them.
            var oldValue = ParameterUtil.GetParameterValue(parameter);
            //值不一样的时候更新
            if (oldValue == value) return;

            //看看需不需要特殊处理一下
            if (CanUpdate != null)
            {
                //如果不能更新，就不让更新了
                if (!CanUpdate(element, value)) return;
            }
                
            ParameterUtil.SetParameterValue(parameter, value);
        }
    }
}
