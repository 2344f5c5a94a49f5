/*
 * Models the link from a piece of equipment or a part (FromId) to the space containing it (ToId).
 * The relation is stored under the fixed graph and relation type for equipment in space.
 */
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// Relation from a piece of equipment or a part (FromId) to the space containing it (ToId).
    /// </summary>
    public class RltEquipInSpace : MGraphRelationBase
    {
        /// <summary>
        /// Takes the ids from the objects; a null space or equipment gives a null id on that side.
        /// </summary>
        public RltEquipInSpace(MISpace mSpace, MRevitEquipBase equipment) : this(equipment?.Id, mSpace?.Id)
        {
            MSpace = mSpace;
            MEquipment = equipment;
        }

        /// <summary>
        /// Sets the graph and relation type every instance shares; the id-only form leaves MSpace
        /// and MEquipment null.
        /// </summary>
        public RltEquipInSpace(string fromId, string toId) : base(fromId, toId)
        {
            GraphId = RelationConst.EquipInSpaceGraphId;
            RelationType = RelationConst.EquipInSpaceGraphRelationType;
        }

        public override string GetFromId()
        {
            // Reads the cloud id from the equipment object, so it is null when the relation was
            // built from ids alone.
            return MEquipment?.GetColudId();
        }

        public override string GetToId()
        {
            // Null when MSpace is not set, as with the id-only constructor.
            return MSpace?.GetColudId();
        }

        public MISpace MSpace { get; set; }

        public MRevitEquipBase MEquipment { get; set; }
    }
}
