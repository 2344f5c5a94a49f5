/*
 * Models a positioning beacon placed on a floor: its name and installation photo notify bound
 * views when they change, and creating and deleting the beacon are passed on to BeaconConvert.
 */
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.JsonConvert;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 定位信标（平台Id以VOBc开头）
    /// </summary>
    public class MBeacon : MRevitEquipBase
    {
        private string m_Name;
        private MServiceAttachment m_InstalllPic;

        /// <summary>
        /// Only the floor and BIM id are set here; Id stays empty until the beacon is created on
        /// the platform.
        /// </summary>
        public MBeacon(string floorId, string bimMId)
        {
            FloorId = floorId;
            BimID = bimMId;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; NotifyPropertyChanged(nameof(Name)); }
        }

        /// <summary>
        /// 安装位置照片
        /// </summary>
        public MServiceAttachment InstalllPic
        {
            get { return m_InstalllPic; }
            set { m_InstalllPic = value; NotifyPropertyChanged(nameof(InstalllPic)); }
        }

        public override bool AddObject()
        {
            return BeaconConvert.CreateBeacon(this);
        }

        public override bool DelObject()
        {
            // A beacon without a platform Id was never created, so there is nothing to delete and
            // false is returned.
            if (Id.IsNullOrEmpty()) return false;
            return BeaconConvert.Delete(Id);
        }

        public override string ToString()
        {
            // Falls back to the fixed label "信标" when the beacon has no name.
            return Name.IsNotNullEmpty() ? Name : "信标";
        }
    }
}
