/*
 * Converts between strings and Revit parameter values, choosing the getter or setter by
 * StorageType. The element overloads resolve the parameter through a ParameterDefinition and then
 * delegate. Unlike ParameterDefinition.SetParameter, they skip the unchanged-value check and
 * CanUpdate. Null and read-only parameters are ignored on set and read as null on get.
 */
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils;

namespace QUAVADOR.RALVANO.RevitModelHandle
{
    public class ParameterUtil
    {
        /// <summary>
        /// 设置参数值
        /// </summary>
        public static void SetParameterValue(Parameter parameter, string value)
        {
            if (parameter == null || parameter.IsReadOnly) return;

            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    parameter.Set(value.ToDouble());
                    break;
                case StorageType.String:
                    parameter.Set(value);
                    break;
                case StorageType.Integer:
                    parameter.Set(value.ToInt());
                    break;
                case StorageType.ElementId:
                    // The ElementId is built from the integer form of the text.
                    parameter.Set(new ElementId(value.ToInt()));
                    break;
                case StorageType.None:
                    parameter.SetValueString(value);
                    break;
            }
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        public static string GetParameterValue(Parameter parameter)
        {
            string result = string.Empty;

            // A read-only parameter returns null even when it holds a value, so callers cannot
            // tell it from a missing one.
            if (parameter == null || parameter.IsReadOnly) return null;

            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    // Interpolation formats with the current culture, so 2.5 can read as "2,5"
                    // under a comma-decimal culture.
                    result = $"{parameter.AsDouble()}";
                    break;
                case StorageType.String:
                    // An unset string parameter stays null rather than becoming empty.
                    result = parameter.AsString() == null ? null : $"{parameter.AsString()}";
                    break;
                case StorageType.Integer:
                    result = $"{parameter.AsInteger()}";
                    break;
                case StorageType.ElementId:
                    result = parameter.AsElementId()?.ToString();
                    break;
                case StorageType.None:
                    result = parameter.AsValueString() == null ? null : $"{parameter.AsValueString()}";
                    break;
            }

            return result;
        }

        /// <summary>
        /// 设置参数值
        /// </summary>
        /// <param name="element">revit构件</param>
        /// <param name="definition">参数定义</param>
        /// <param name="value">值</param>
        public static void SetParameterValue(Element element, ParameterDefinition definition, string value)
        {
            var parameter = definition.LookupParameter(element);
            SetParameterValue(parameter, value);
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="element"></param>
        /// <param name="definition"></param>
        /// <returns></returns>
        public static string GetParameterValue(Element element, ParameterDefinition definition)
        {
            var parameter = definition.LookupParameter(element);
            return GetParameterValue(parameter);
        }
    }
}
