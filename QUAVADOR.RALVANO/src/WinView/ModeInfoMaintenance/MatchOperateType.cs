/*
 * MatchOperateType lists the results of a match step, and MatchFmWay the order used for matching:
 * by recommendation, equipment location or equipment family.
 */
namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    public enum MatchOperateType
    {
        Cancel, Continue,  FMIsGarbage, FMHasDutyNoBim1, FMHasDutyNoBim2, FMHasDutyNoBim3, FMHasDutyHasBim, FMNoDuty
    }

    /// <summary>
    /// 匹配模式,匹配order
    /// </summary>
    public enum   MatchFmWay{
        Recommend,
        EquipLocation,
        EquipFamily
    }
    
    
}
