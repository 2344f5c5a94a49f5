/*
 * Base for update items that turn their own properties into the JSON info object sent to the
 * server. Derived classes mark properties with UseJson and fill RelationMap with pairs mapping C#
 * names to JSON names in InitRelationMap. They read server replies in PraseJsonObject and may
 * override GetValueTime to attach a time to a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using System.Windows.Forms;
using WPG.Data;
using Autodesk.Revit.DB;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Tools;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Data;
using QUAVADOR.DotNetUtils.Utilities;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.RequestData;
using WelraTec.Wpf;
using QUAVADOR.DotNetUtils.Others;
using System.Drawing.Imaging;
using WelraTec;

namespace QUAVADOR.RALVANO.WinView
{
    /// <summary>
    /// 用于设备更新的基类
    /// </summary>
    public class BaseUpdateItem
    {
        /// <summary>
        /// Filled from the base constructor through InitRelationMap, so overrides run before the
        /// bodies of derived constructors and should only add entries here.
        /// </summary>
        protected readonly Dictionary<string, string> RelationMap = new Dictionary<string, string>();

        public BaseUpdateItem()
        {
            IgnoreProperties = new List<string>();
            InitRelationMap();
        }

        public List<string> IgnoreProperties { get; private set; }

        protected virtual void InitRelationMap()
        {
        }

        public virtual void PraseJsonObject(JObject jobject)
        {
        }

        /// <summary>
        /// Each public property marked UseJson becomes a key whose value comes from
        /// CommonTool.GetPropertyJArray. IgnoreProperties is checked against the C# property name,
        /// and the key is the mapped name, or the property name when unmapped. A null value is sent
        /// as an empty string, and when GetValueTime returns text that time is passed along with
        /// the value. For example, ContractNo on InsureContractUpdateItem becomes InsuranceNum.
        /// </summary>
        public virtual JObject CreateJsonObject()
        {
            JObject jobject = new JObject();
            Type type = GetType();
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                object[] customs = property.GetCustomAttributes(typeof(UseJsonAttribute), false);
                if (customs.Any())
                {
                    string jsonName = property.Name;
                    if (IgnoreProperties.Contains(jsonName))
                    {
                        continue;
                    }
                    // TryGetValue sets jsonName to null on a miss, so it is reset to the property
                    // name.
                    if (!RelationMap.TryGetValue(property.Name, out jsonName))
                    {
                        jsonName = property.Name;
                    }
                    string propertyValue = property.GetValue(this)?.ToString() ?? string.Empty;
                    JArray propertyJArray = null;
                    string dt= GetValueTime(property.Name);
                    if (dt == null || string.IsNullOrEmpty(dt))
                    {
                        propertyJArray = CommonTool.GetPropertyJArray(propertyValue);
                    }
                    else
                    {
                        propertyJArray = CommonTool.GetPropertyJArray(dt, propertyValue);
                    }
                    jobject.Add(jsonName, propertyJArray);
                }
            }
            return jobject;
        }

        /// <summary>
        /// Null means no time is attached to the value.
        /// </summary>
        public virtual string GetValueTime(string propertyName)
        {
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class UseJsonAttribute : Attribute
    {
    }
}
