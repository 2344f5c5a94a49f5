/*
 * Models a building node whose Description-tagged properties are filled from platform info points.
 */
using System.ComponentModel;
using QUAVADOR.DotNetUtils.Extend;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 楼栋
    /// </summary>
    public class MBuilding : MFileBase
    {
        /// <summary>
        /// Each Description text is the info-point key whose value the base class writes into this
        /// property.
        /// </summary>
        [Description("BuildName")]
        public string Name { get; set; }

        [Description("BuildLocalID")]
        public string LocalId { get; set; }

        [Description("BuildLocalName")]
        public string LocalName { get; set; }

        public override string ToString()
        {
            // Display order is local name, then name, then the platform Id.
            if (LocalName.IsNotNullEmpty()) return LocalName;
            return Name.IsNotNullEmpty() ? Name : Id;
        }
    }
}
