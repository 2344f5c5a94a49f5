/*
 * Outcome of matching two items: no match, same direction or opposite direction.
 */
using System.ComponentModel;

namespace WelraTec.Data
{
    /// <summary>
    /// 二元匹配结果
    /// </summary>
    public enum BinaryMatchResult
    {
        [Description("未匹配")]
        None = 0,
        [Description("同向")]
        Syntropy = 1,
        [Description("反向")]
        Opposite = 2,
    }
}
