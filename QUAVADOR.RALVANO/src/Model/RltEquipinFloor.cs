/*
 * Graph relation from a piece of equipment to the floor it sits on, in the graph and relation type
 * named by RelationConst.
 */
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.Model
{

    public class RltEquipinFloor : MGraphRelationBase
    {
        public RltEquipinFloor(MFloor floor, MRevitEquipBase mEquipment)
            : this(mEquipment?.Id, floor?.Id)
        {
            MFloor = floor;
            MEquipment = mEquipment;
        }
        public RltEquipinFloor(string fromId, string toId) : base(fromId, toId)
        {
            GraphId = RelationConst.EquipinFloorGraphId;
            RelationType = RelationConst.EquipinFloorRelationType;
        }
        public override string GetFromId()
        {
            return MEquipment?.GetColudId();
        }
        public override string GetToId()
        {
            // The floor's Id is used directly, while the equipment side goes through GetColudId,
            // which can look the id up from the BIM id.
            return MFloor?.Id;
        }
        public MFloor MFloor { get; set; }

        public MRevitEquipBase MEquipment { get; set; }
    }
}
