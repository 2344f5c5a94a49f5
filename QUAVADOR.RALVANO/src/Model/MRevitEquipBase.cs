/*
 * Base model for equipment records that exist both as Revit elements and as cloud records, holding
 * their shared identity, location, class, attachment images and raw cloud json. Data arrives from
 * the cloud through SetPropertyValue, which keeps the json and turns its Pic entries into a sorted
 * image list, and from the model through ReadRevitParamter. Between BeginWatch and StopWatch,
 * change notifications for properties tagged with a Description are written back both to the Revit
 * parameter and to the cloud record. AddorUpdateObject dispatches on Operator to add, update,
 * delete or clear the BIM id, and resolves the cloud Id from BimID when it needs one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.RequestData;
using Component = WPG.Data.Component;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils;
using Logger = QUAVADOR.DotNetUtils.Logger;
using System.ComponentModel.Design;
using QUAVADOR.RALVANO.Tools;
using WPG.Data;

namespace QUAVADOR.RALVANO.Model
{

    public class MRevitEquipBase : CloudDataBase
    {
        private bool m_HasFM;
        private bool m_HasFMChecked;
        private MISpace m_MSpace;
        private string m_EquipClassName;
        private string m_CloudInfos;
        private ObservableCollection<MServiceAttachment> m_ServirceImages;
        private MServiceAttachment m_ServirceImageCur;
        private string m_FMID;
        private string m_BimID;
        private string m_Location;
        #region Property

        public bool HasFM
        {
            get
            {
                return m_HasFM;
            }
            set
            {
                m_HasFM = value;
                NotifyPropertyChanged("HasFM");
            }
        }

        public bool HasFMChecked
        {
            get
            {
                return m_HasFMChecked;
            }
            set
            {
                m_HasFMChecked = value;
                NotifyPropertyChanged("HasFMChecked");
            }
        }

        /// <summary>
        /// Loaded once from DalSpace by Id and then cached. A null result is looked up again on the
        /// next read, and a later change of Id does not refresh a space already cached.
        /// </summary>
        public MISpace MSpace
        {
            get
            {
                if (m_MSpace == null)
                    m_MSpace = DalSpace.GetMSpace(Id);

                return m_MSpace;
            }
        }

        public bool HasUpload { get; set; }

        public string EquipClassCode { get; set; }

        /// <summary>
        /// Cached after the first non-empty lookup; Family must be set before the first read that
        /// finds no cached name.
        /// </summary>
        public string EquipClassName
        {
            get
            {
                if (m_EquipClassName.IsNullOrEmpty())
                    m_EquipClassName = Family.GetEquipClassName(EquipClassCode);
                return m_EquipClassName;
            }
        }

        public string FloorId { get; set; }

        public MEquipmentFamily Family { get; set; }

        public CompositeItem CompositeItem { get; set; }


        // 从WPF侧的接收过来的复合信息
        public string CloudInfos
        {
            get
            {
                return m_CloudInfos;
            }
            // The raw string is kept even when it is not valid json; a parse failure is swallowed
            // and CloundJObject keeps whatever it held before.
            set
            {
                m_CloudInfos = value;
                try
                {
                    // 解析成JObject，并专门存储
                    CloundJObject = JObject.Parse(value);
                }
                catch (Exception e)
                {
                    // m_CloudInfos不是有效的json字符串
                }
            }
        }

        /// <summary>
        /// Set only through CloudInfos, so it reflects the last string that parsed successfully.
        /// </summary>
        public JObject CloundJObject { get; private set; }

        public ObservableCollection<MServiceAttachment> ServirceImages
        {
            get
            {
                return m_ServirceImages;
            }
            set
            {
                m_ServirceImages = value;
                NotifyPropertyChanged("ServirceImages");
            }
        }

        public MServiceAttachment ServirceImageCur
        {
            get
            {
                return m_ServirceImageCur;
            }
            // The notification goes out before the preview is shown, and clearing the selection
            // with null shows nothing.
            set
            {
                m_ServirceImageCur = value;
                NotifyPropertyChanged("ServirceImageCur");

                if (value == null) return;
                H5PageExtend.ShowImage(value);

            }
        }

        public Bitmap PreviewImage { get; set; }

        
        /// <summary>
        /// Setting this raises no change notification, so bindings and the property watch are not
        /// told.
        /// </summary>
        public string FMID
        {
            get
            {
                return m_FMID;
            }

            set
            {
                m_FMID = value;
            }
        }

        [Description("BIMID")]
        public string BimID
        {
            get
            {
                return m_BimID;
            }

            set
            {
                m_BimID = value;
                NotifyPropertyChanged("BimID");
            }
        }


        /// <summary>
        /// Although this property has a Description, its setter raises no notification, so
        /// BeginWatch never writes Location back to Revit or the cloud.
        /// </summary>
        [Description("BIMLocation")]
        public string Location
        {
            get
            {
                return m_Location;
            }

            set
            {
                m_Location = value;
            }
        }

        #endregion

        public override void SetPropertyValue(string json)
        {
            // The raw json is stored first, so CloundJObject is already filled when the base
            // implementation runs.
            CloudInfos = json;

            base.SetPropertyValue(json);

            // The json is parsed again here without a guard, so invalid json, which CloudInfos
            // tolerates, throws at this point.
            var jsonObj = JObject.Parse(json);
            // Without a Pic key, the existing image collection is left as it is.
            if (jsonObj.IsContainKeyEx("Pic"))
            {
                List<MServiceAttachment> list = new List<MServiceAttachment>();
                foreach (JObject item in jsonObj["Pic"])
                {
                    //转换类型
                    var imageType =
                        StringExtend.ConvertToServiceImageType(item.GetValueEx("type"));
                    // Video attachments are left out of the list.
                    if (imageType == ServiceImageType.video) continue;

                    list.Add(new MServiceAttachment(item.GetValueEx("key"),
                        item.GetValueEx("name"), imageType));
                }

                // ServiceImageComparer sets the order: named image kinds by their enum value,
                // unrecognised names next, and file attachments last.
                list.Sort(new ServiceImageComparer());

                // A new collection instance is assigned so the setter raises its notification and
                // bindings pick up the whole list.
                ServirceImages = new ObservableCollection<MServiceAttachment>(list);
            }
        }





        /// <summary>
        /// Starts pushing property changes to Revit and the cloud; StopWatch ends it.
        /// </summary>
        public void BeginWatch()
        {
            // Removing the handler before adding it keeps a single subscription, so calling
            // BeginWatch twice still writes each change once.
            PropertyChanged -= MEquipment_PropertyChanged;
            PropertyChanged += MEquipment_PropertyChanged;
        }

        /// <summary>
        /// Builds the property grid's items for this record and fills in their values.
        /// </summary>
        public void SetPropertyGridValue()
        {
            // GetItems runs before InitValues, and the items it builds are kept in CompositeItem.
            CompositeItem = WinView.ModeInfoMaintenance.PWGInstace.GetItems(this);
            WinView.ModeInfoMaintenance.PWGInstace.InitValues(this);
        }

        public void StopWatch()
        {
            try
            {
                // Removing a handler that was never added does nothing, so StopWatch can be called
                // without a prior BeginWatch.
                PropertyChanged -= MEquipment_PropertyChanged;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        private void MEquipment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // The property is looked up by name on the runtime type of the sender, so tags
            // declared on subclasses, such as EquipLocalID, are found too.
            var pro = sender.GetType().GetProperty(e.PropertyName);
            var def=pro?.GetCustomAttributes(typeof(DescriptionAttribute));
            var scrb =def?.FirstOrDefault();
            // Properties without a Description are not synchronised.
            if (scrb == null) return;

            if (scrb is DescriptionAttribute attribute)
            {
                // The Description text serves as both the Revit parameter name and the cloud info
                // code; for example, a LocalId change on a part yields the code EquipLocalID.
                var desc = attribute.Description;
                if (desc.IsNotNullEmpty())
                {
                    var value = pro.GetValue(this);
                    // A null value is not pushed, so clearing a property leaves Revit and the
                    // cloud unchanged.
                    if (value != null)
                    {
                        // Ints are turned into strings so the string cast in the cloud update
                        // below also works for them.
                        if (pro.PropertyType == typeof(int))
                            value = ((int)value).ToString();
                        // Revit is updated first, addressed by BimID; the cloud update then uses
                        // Id.
                        RevitParameterUpdate.UpdateRevitParameter(BimID, desc, value.ToString());
                        UpdateSingleProperty(desc, (string)value);
                    }




                }
            }
        }

        public void UpdateSingleProperty(string code, string value)
        {
            // Sends a one-key object to CommonConvert.UpdateInfosSigle for this Id. The key is the
            // code, and its value is the string wrapped by CommonTool.GetPropertyJArray. The
            // request's result is not returned.
            JObject infos = new JObject();
            var valueJArray = CommonTool.GetPropertyJArray(value);
            infos.Add(code, valueJArray);
            CommonConvert.UpdateInfosSigle(Id, infos);
        }

        /// <summary>
        /// 删除或清除bimID
        /// 
        ///         当楼层切换时，将逐一设备的BimID进行清除，然后进行保存
        ///         当对设备进行了删除操作时，将进行BimID清除保存。
        /// </summary>
        /// <returns></returns>
        public bool DelOrClearBIMIDSave()
        {
            // With ClearBIMID the record survives and only its BIM id is reset for FloorId; any
            // other operator deletes it.
            if (Operator == Logger.DocumentChangedOperator.ClearBIMID)
            {
                return DalCommon.UpdateBimId(Id, FloorId);
            }
            else
            {
                return DelObject();
            }
        }


        public string GetColudId()
        {
            // An empty Id is looked up from BimID and cached; if the lookup also yields nothing,
            // it is tried again on the next call.
            if (Id.IsNullOrEmpty())
            {
                Id = DalCommon.QueryDutyIdByBIMID(BimID);
            }
            return Id;
        }

        public virtual CompositeItem SetFixedProperty()
        {
            // The base returns an empty collection; subclasses such as MEquipmentPart supply their
            // own fixed properties.
            CompositeItem tempPropertys = new PropertyCollection();
            return tempPropertys;
        }

        public override bool AddorUpdateObject()
        {
            // The result starts as true, so an operator with nothing to do, or a case skipped for
            // lack of an Id, reports success.
            var res = true;
            switch (Operator)
            {
                case Logger.DocumentChangedOperator.Add:
                    // A record that already has an Id is not added again.
                    if (Id.IsNullOrEmpty())
                    {
                        res = AddObject();
                    }
                    break;
                case Logger.DocumentChangedOperator.Update:
                    // The Id is resolved from BimID first; if it is still empty, nothing is sent.
                    Id = GetColudId();
                    if (Id.IsNotNullEmpty())
                    {
                        // The whole info set from GetInfosJObject is sent, not only the changed
                        // field.
                        var infos = GetInfosJObject();
                        res = CommonConvert.UpdateInfosSigle(Id, infos);
                    }
                    break;
                case Logger.DocumentChangedOperator.Delete:
                    if (!Id.IsNullOrEmpty())
                        res = DelObject();
                    break;
                case Logger.DocumentChangedOperator.ClearBIMID:
                    if (!Id.IsNullOrEmpty())
                        res = DalCommon.UpdateBimId(this.Id, FloorId);
                    break;
            }
            return res;
        }

        /// <summary>
        /// 读取Revit参数，在此方法中读取的参数应与较少其他类耦合，如无必要，不应在此方法中新增可能会影响其他模块的功能。例如，必要、通过继承可完成的。
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="isSubjectToMode">参数是否以模型为准。在默认情况下，在单个类的某些模块中以云平台为准，b但是在参数覆盖的时候，也存在模型为准的情况，是否，isSubjectToElement=true</param>
        public virtual void ReadRevitParamter(Element elem, bool isSubjectToMode = false)
        {
            
            // The base reads only the element's location and does not use isSubjectToMode;
            // subclasses read their own parameters after calling it.
            Location = elem.GetLocationPointRALVANO();
        }
        
    }
}
