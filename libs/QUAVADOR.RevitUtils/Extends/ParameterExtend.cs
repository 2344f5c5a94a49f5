using System;
using Autodesk.Revit.DB;

namespace QUAVADOR.RevitUtils.Extends
{
    /// <summary>
    /// Reading and writing element parameters by name or built-in id.
    /// </summary>
    public static class ParameterExtend
    {
        /// <summary>
        /// The parameter of that name, or null.
        /// </summary>
        public static Parameter GetParameter(this Element element, string name)
        {
            return element.LookupParameter(name);
        }

        /// <summary>
        /// The value as text (a text parameter's string, the shown value of others); null when the element has no such parameter.
        /// </summary>
        public static string GetParameterString(this Element element, string name)
        {
            return AsText(element.LookupParameter(name));
        }

        public static string GetParameterString(this Element element, BuiltInParameter parameter)
        {
            return AsText(element.get_Parameter(parameter));
        }

        /// <summary>
        /// 0 when the element has no such parameter.
        /// </summary>
        public static int GetParameterInteger(this Element element, BuiltInParameter parameter)
        {
            return element.get_Parameter(parameter)?.AsInteger() ?? 0;
        }

        /// <summary>
        /// Null when the element has no such parameter.
        /// </summary>
        public static ElementId GetParameterElementId(this Element element, BuiltInParameter parameter)
        {
            return element.get_Parameter(parameter)?.AsElementId();
        }

        /// <summary>
        /// The element the parameter of that name refers to, or null.
        /// </summary>
        public static Element GetParameterElement(this Element element, string name)
        {
            var id = element.LookupParameter(name)?.AsElementId();
            return id == null ? null : element.Document.GetElement(id);
        }

        /// <summary>
        /// Sets the parameter from text (converted for number and id parameters); false when the element has no
        /// such writable parameter or the text does not fit it.
        /// </summary>
        public static bool SetParameterValue(this Element element, string name, string value)
        {
            return SetText(element.LookupParameter(name), value);
        }

        public static bool SetParameter(this Element element, BuiltInParameter parameter, string value)
        {
            return SetText(element.get_Parameter(parameter), value);
        }

        /// <summary>
        /// Sets the instance parameter of that name. The parameter must be bound to the element's category in the
        /// document (a shared parameter bound as an instance parameter).
        /// </summary>
        public static void BindSharedParameter(this Element element, string name, string value)
        {
            var parameter = element.LookupParameter(name)
                ?? throw new InvalidOperationException($"参数“{name}”未绑定到{element.Category?.Name}");
            if (!SetText(parameter, value)) throw new InvalidOperationException($"参数“{name}”不能设为“{value}”");
        }

        private static string AsText(Parameter parameter)
        {
            if (parameter == null) return null;
            return parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString();
        }

        private static bool SetText(Parameter parameter, string value)
        {
            if (parameter == null || parameter.IsReadOnly) return false;
            return parameter.StorageType == StorageType.String ? parameter.Set(value) : parameter.SetValueString(value);
        }
    }
}
