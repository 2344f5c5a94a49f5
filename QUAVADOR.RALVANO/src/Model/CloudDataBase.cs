/*
 * Gives cloud-synced model objects a shared base: an Id and an operator value that raise
 * property-change notices, and add, add-or-update and delete methods that report success without
 * doing anything. Two reflection helpers move data between JSON and the public properties that
 * carry a DescriptionAttribute, whose Description text is the JSON key: SetPropertyValue fills
 * such properties from a JSON string, and GetInfosJObject builds a JSON object from them.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using Autodesk.Revit.DB;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 云端数据接口
    /// </summary>
    public abstract class CloudDataBase : BaseViewModelStub, ICloudDataOperate
    {

        #region Property
        /// <summary>
        /// Id carries no DescriptionAttribute, so the two reflection helpers below neither read nor
        /// write it.
        /// </summary>
        private string m_Id;
        public string Id
        {
            get { return m_Id; }
            set { m_Id = value; NotifyPropertyChanged("Id"); }
        }

        private DocumentChangedOperator m_Operator;

        public DocumentChangedOperator Operator
        {
            get { return m_Operator; }
            set { m_Operator = value; NotifyPropertyChanged("Operator"); }
        } 
        #endregion

        /// <summary>
        /// Subclasses override these to reach the cloud; a subclass that does not override one gets
        /// true with no work done.
        /// </summary>
        public virtual bool AddObject()
        {
            return true;
        }
        public virtual bool AddorUpdateObject()
        {
            return true;
        }   

        public virtual bool DelObject()
        {
            return true;
        }

        /// <summary>
        /// 通过共有的反射类来获取数类实体
        /// </summary>
        /// <param name="json"></param>
        public virtual void SetPropertyValue(string json)
        {
            JObject jobject = JObject.Parse(json);
            foreach (var item in GetType().GetProperties())
            {
                var attributes = item.GetCustomAttributes(typeof(DescriptionAttribute));
                var attribute = attributes.FirstOrDefault();
                if (attribute is DescriptionAttribute)
                {
                    var descriptionAttr = attribute as DescriptionAttribute;
                    var keyStr = descriptionAttr.Description;
                    string val = "";
                    try
                    {
                        // A failed lookup for this key skips just this property instead of
                        // stopping the loop.
                        val = JObjectExt.GetValueEx(jobject, keyStr);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    // Empty values and properties without a setter are skipped, so a get-only
                    // property is never written.
                    if (val.IsNotNullEmpty() && item.CanWrite)
                    {
                        // Only the lookup is inside the try, so a value that Convert.ChangeType
                        // cannot turn into the property type, such as "abc" for an int property,
                        // throws out of this method.
                        object obj = Convert.ChangeType(val, item.PropertyType);
                        item.SetValue(this, obj);
                    }
                }
            }
        }
        /// <summary>
        /// 通过反射自动获取Json对象
        /// </summary>
        /// <returns></returns>
        public JObject GetInfosJObject()
        {
            JObject jsonObject = new JObject();
            foreach (var prop in GetType().GetProperties())
            {
                var attributes = prop.GetCustomAttributes(typeof(DescriptionAttribute));
                var attribute = attributes.FirstOrDefault();
                if (attribute is DescriptionAttribute)
                {
                    var descriptionAttr = attribute as DescriptionAttribute;
                    var keyStr = descriptionAttr.Description;
                    if (keyStr.IsNotNullEmpty())
                    {
                        var val = prop.GetValue(this);
                        // Int values become text first, so an int of 0 becomes "0" and is still
                        // written, while a null or empty string property is left out.
                        if (prop.PropertyType == typeof(int))
                            val = ((int)val).ToString();
                        if (val != null && ((string)val) != "")
                        {
                            // Each value is turned into a JArray by CommonTool.GetPropertyJArray
                            // and stored under its Description key.
                            JArray propArray = CommonTool.GetPropertyJArray((string)val);
                            jsonObject.Add(keyStr, propArray);
                        }
                    }
                }

            }
            return jsonObject;
        }
       
    }
}
