/*
 * Models a room space on a floor. Its name, local Id and local name notify bound views and carry
 * info-point keys, and adding and deleting go through SpaceConvert. A delete first removes the
 * relations that place equipment in this space.
 */
using System.ComponentModel;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.JsonConvert;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 元空间（平台Id以Si开头）
    /// </summary>
    public class MISpace : MRevitEquipBase
    {
        private string m_Name;
        private string m_LocalId;
        private string m_LocalName;

        /// <summary>
        /// Only the floor and BIM id are set here; Id stays empty until the space is added on the
        /// platform.
        /// </summary>
        public MISpace(string floorId, string bimMId)
        {
            FloorId = floorId;
            BimID = bimMId;
        }

        /// <summary>
        /// 房间名
        /// </summary>
        [Description("RoomName")]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; NotifyPropertyChanged(nameof(Name)); }
        }

        /// <summary>
        /// 房间Code
        /// </summary>
        [Description("RoomLocalID")]
        public string LocalId
        {
            get { return m_LocalId; }
            set { m_LocalId = value; NotifyPropertyChanged(nameof(LocalId)); }
        }

        /// <summary>
        /// 房间号
        /// </summary>
        [Description("RoomLocalName")]
        public string LocalName
        {
            get { return m_LocalName; }
            set { m_LocalName = value; NotifyPropertyChanged(nameof(LocalName)); }
        }

        public override bool AddObject()
        {
            return SpaceConvert.AddSpace(this);
        }

        public override bool DelObject()
        {
            // A space with no platform Id has nothing to delete, so false is returned.
            if (Id.IsNullOrEmpty()) return false;
            // The equipment-in-space links of this space go first.
            new RltEquipInSpace(null, Id).DelObject();
            return SpaceConvert.DelSpace(Id);
        }

        public override string ToString()
        {
            // Display order is room number, then room name, then the fixed "未知".
            var name = LocalName;
            if (name.IsNotNullEmpty())
                return name;
            name = Name;
            if (name.IsNotNullEmpty())
                return name;
            return "未知";
        }
    }
}
