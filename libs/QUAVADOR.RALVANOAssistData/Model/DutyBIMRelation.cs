/*
 * Holds three string ids as plain settable properties; none is checked, and each starts null.
 */
namespace QUAVADOR.RALVANOAssistData.Model
{
    /// <summary>
    /// 台账（派单）与模型构件的对应：一行记下楼层、BIM编码和平台Id
    /// </summary>
    public class DutyBIMRelation
    {
        public string BIMId { get; set; }

        public string DutyId { get; set; }

        public string FloorId { get; set; }
    }
}
