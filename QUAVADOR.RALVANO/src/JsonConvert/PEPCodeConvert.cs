/*
 * Looks up property definition tables by code. A table is served from
 * RALVANOControl.PropertyDefineTbs when present; otherwise one is built from
 * PEPCodeRequest.InfoCodeQuery and added to that shared list. Each Content element is mapped onto
 * a PropertyDefineItem by reflection, and its input type is translated into a component code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using System;
using System.Linq;

namespace QUAVADOR.RALVANO.JsonConvert
{
    /// <summary>
    /// Property definition tables cached per code in the shared RALVANOControl list.
    /// </summary>
    public class PEPCodeConvert
    {
        public static PropertyDefineTb GetPropertyDefineTb(string code)
        {
            var list = RALVANOControl.PropertyDefineTbs;
            var tb = list.FirstOrDefault(t => t.Code == code);
            // A table built from an unsuccessful request has no items but is still added, so that
            // code is not queried again while the list holds it.
            if (tb == null)
            {
                tb = QueryInfosDefineByCode(code);
                if (tb != null)
                    list.Add(tb);
            }
            return tb;
        }

        private static PropertyDefineTb QueryInfosDefineByCode(string code)
        {
            var taskTb = new PropertyDefineTb(code);
            try
            {
                var responseJson = PEPCodeRequest.InfoCodeQuery(code);
                if (responseJson.IsSuccessRequest())
                {
                    var jsonConvert = JObject.Parse(responseJson);
                    foreach (JObject item in jsonConvert["Content"])
                    {
                        var unitProperty = new PropertyDefineItem();
                        // ReflectSetPropertyValue is given a lookup that reads each key from the
                        // item with GetValueEx.
                        unitProperty.ReflectSetPropertyValue(item, (values, key) => { var jObject = values as JObject; return jObject.GetValueEx(key); });
                        unitProperty.CollectionCmptCode = DalInfoCode.GetInputType(unitProperty.InputType);
                        taskTb.PropertyDefineItems.Add(unitProperty);
                    }
                }
            }
            catch (Exception)
            {
                taskTb = null;
                // Errors are rethrown, so GetPropertyDefineTb caches nothing when the request or
                // the mapping throws.
                throw;
            }
            return taskTb;
        }
    }
}
