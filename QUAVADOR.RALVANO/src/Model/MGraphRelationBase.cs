/*
 * Base for graph relations between two cloud records, each given by a from id and a to id inside a
 * graph and relation type that subclasses set. The ids can be passed in directly or resolved
 * lazily on first read through the virtual GetFromId and GetToId, which subclasses override to
 * look up related objects. Adding and deleting both translate GraphId into the current graph
 * through RelationRequest before sending the relation. AddorUpdateObject dispatches on Operator to
 * one of them.
 */
using QUAVADOR.DotNetUtils;
using Logger = QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.RequestData;

namespace QUAVADOR.RALVANO.Model
{
    public abstract class MGraphRelationBase : CloudDataBase
    {
        private string m_FromId;
        private string m_ToId;
        public string GraphId { get; set; }
        public string RelationType { get; set; }


        public MGraphRelationBase(string fromId, string toId)
        {
            FromId = fromId;
            ToId = toId;
        }

        /// <summary>
        /// The base resolvers return an empty string, so a relation built with empty ids and no
        /// override stays empty.
        /// </summary>
        public virtual string GetFromId()
        {
            return "";
        }
        public virtual string GetToId()
        {
            return "";
        }

        public string FromId
        {
            get
            {
                // Resolution happens on read rather than in the constructor, so subclasses can
                // assign their related objects after base construction. An empty result is not
                // cached and is retried on each read.
                if (m_FromId.IsNullOrEmpty())
                {
                    m_FromId = GetFromId();
                }
                return m_FromId;
            }
            set
            {
                m_FromId = value;
            }
        }

        public string ToId
        {
            get
            {
                if (m_ToId.IsNullOrEmpty())
                {
                    m_ToId = GetToId();
                }
                return m_ToId;
            }
            set
            {
                m_ToId = value;
            }
        }

        public override bool AddObject()
        {
            // Both values come from subclass constructors; without them no request is made.
            if (GraphId.IsNullOrEmpty() || RelationType.IsNullOrEmpty()) return false;

            string currentGraphId = RelationRequest.GetCurrentGraphId(GraphId);
            // Null means the graph could not be resolved, and the add fails.
            if (currentGraphId == null) return false;
            return RelationRequest.AddRelation(currentGraphId, FromId, ToId, RelationType);
        }

        public override bool AddorUpdateObject()
        {
            // Only Add and Delete do anything. Other operators are ignored, and true is returned
            // whatever the request returned.
            switch (Operator)
            {
                case Logger.DocumentChangedOperator.Add:
                    AddObject();
                    break;
                case Logger.DocumentChangedOperator.Delete:
                    DelObject();
                    break;
            }
            return true;
        }

        public override bool DelObject()
        {
            if (GraphId.IsNullOrEmpty() || RelationType.IsNullOrEmpty()) return false;

            string currentGraphId = RelationRequest.GetCurrentGraphId(GraphId);
            if (currentGraphId == null) return false;
            return RelationRequest.DeleteRelation(currentGraphId, FromId, ToId, RelationType);
        }
    }
}
