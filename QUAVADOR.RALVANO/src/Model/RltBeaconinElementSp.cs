/*
 * Graph relation from a beacon to the space containing it, in the graph and relation type named by
 * RelationConst.
 */
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.Model
{

    public class RltBeaconinElementSp : MGraphRelationBase
    {
        /// <summary>
        /// Ids taken from the objects may still be empty; the relation then resolves them on first
        /// read through GetColudId of the beacon and the space.
        /// </summary>
        public RltBeaconinElementSp(MISpace mSpace, MRevitEquipBase beacon) : this(beacon?.Id, mSpace?.Id)
        {
            MSpace = mSpace;
            MBeacon = beacon;
        }
        public RltBeaconinElementSp(string fromId, string toId) : base(fromId, toId)
        {
            GraphId = RelationConst.BeaconinElementSpGraphId;
            RelationType = RelationConst.BeaconinElementSpRelationType;
        }
        public override string GetFromId()
        {
            return MBeacon?.GetColudId();
        }
        public override string GetToId()
        {
            return MSpace?.GetColudId();
        }
        public MISpace MSpace { get; set; }

        public MRevitEquipBase MBeacon { get; set; }
    }
}
