/*
 * CheckType separates model checks from junk-data checks, and DCElementType names the kind of
 * element a check covers. Each member carries a Chinese Description label. None, labelled unknown,
 * is value 0 and so the default.
 */
using System.ComponentModel;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.ToolsData.CheckBase
{
    public enum CheckType
    {
        [Description("模型")] ModeCheck,
        [Description("垃圾数据")] DataCheck
    }
    
    /// <summary>
    /// 检查的构件类型
    /// </summary>
    public enum DCElementType
    {
        [Description("未知")]
        None,
        [Description("墙")]
        Wall,
        [Description("柱")]
        Column,
        [Description("空间")]
        Space,
        [Description("设备")]
        Equipment,
        [Description("部件")]
        EuipmentPart,
        [Description("信标")]
        Beacon
    }
    

}
