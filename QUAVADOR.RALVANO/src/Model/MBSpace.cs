/*
 * Room model for one floor: it carries the room name, code and number, raises a change
 * notification on each set, and renders itself by its best available label.
 */
using System.ComponentModel;
using QUAVADOR.DotNetUtils;

namespace QUAVADOR.RALVANO.Model
{
    public class MBSpace : MRevitEquipBase
    {
        private string m_Name;
        private string m_LocalId;
        private string m_LocalName;

        /// <summary>
        /// Floor and model ids are stored in the inherited FloorId and BimID; the three labels
        /// start null until set.
        /// </summary>
        public MBSpace(string floorId,string bimMId) 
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
            get
            {
                return m_Name;
            }
            set
            {
                 m_Name = value;
                 NotifyPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// 房间Code
        /// </summary>
        [Description("RoomLocalID")]
        public string LocalId
        {
            get
            {
                return m_LocalId;
            }
            set
            {
                 m_LocalId = value;
                 NotifyPropertyChanged(nameof(LocalId));
            }
        }

        /// <summary>
        /// 房间号
        /// </summary>
        [Description("RoomLocalName")]
        public string LocalName
        {
            get
            {
                return m_LocalName;
            }
            set
            {
                 m_LocalName = value;
                 NotifyPropertyChanged(nameof(LocalName));
            }
        }

        /// <summary>
        /// Prefers LocalName, then Name, taking whichever first passes IsNotNullEmpty; if neither
        /// does, it returns the fixed text 未知.
        /// </summary>
        public override string ToString()
        {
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
