/*
 * Holds one saved control value, keyed by the control's Uid in ControlId. The DataContract and
 * DataMember attributes make all four string properties serializable by data-contract serializers.
 * HWindow hands this type and its list type to its StorageManager.
 */
using System.Runtime.Serialization;

namespace WelraTec.Wpf.History
{
    /// <summary>
    /// 控件保存项
    /// </summary>
    [DataContract]
    public sealed class ControlSaveItem
    {
        public ControlSaveItem()
        {
        }
        public ControlSaveItem(string name, string type, string controlId, string value)
        {
            ControlName = name;
            ControlType = type;
            ControlId = controlId;
            ControlValue = value;
        }

        [DataMember]
        public string ControlName { get; set; }

        [DataMember]
        public string ControlId { get; set; }

        [DataMember]
        public string ControlType { get; set; }

        [DataMember]
        public string ControlValue { get; set; }
    }
}
