/*
 * Control relation in the graph and relation type named by RelationConst, using the from and to
 * ids as passed in.
 */
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.Model
{
    public class RltControlRelation : MGraphRelationBase
    {
        public RltControlRelation(string fromData, string toData) : base(fromData, toData)
        {
            GraphId = RelationConst.ControlRelationGraphId;
            RelationType = RelationConst.ControlRelationGraphRelationType;
        }

    }
}
