
/*
 * Plain data holder for a component relation, made of a relation id and two component codes, with
 * no change notification and no cloud operations of its own.
 */
namespace QUAVADOR.RALVANO.Model
{

    public class RltComponentRel 
    {
        /// <summary>
        /// Each field backs exactly one property; the properties add no checks, so null and empty
        /// values are kept as given.
        /// </summary>
        private string cmpt_relation_id;
        private string base_cmpt_code;
        private string god_hand_cmpt_code ;

        /// <summary>
        /// 神手构建id
        /// </summary>
        public string CmptRelationId
        {
            get
            {
                return cmpt_relation_id;
            }
            set
            {
                cmpt_relation_id = value;
            }
        }

        /// <summary>
        /// 基础构建code
        /// </summary>
        public string BaseCmptCode
        {
            get
            {
                return base_cmpt_code;
            }
            set
            {
                base_cmpt_code = value;
            }
        }

        /// <summary>
        /// 神手构建code
        /// </summary>
        public string GodHandCmptCode
        {
            get
            {
                return god_hand_cmpt_code;
            }
            set
            {
                god_hand_cmpt_code = value;
            }
        }
    }
}
