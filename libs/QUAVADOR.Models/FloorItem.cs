using System.ComponentModel;

namespace QUAVADOR.Models
{
    /// <summary>
    /// 平台楼层对象
    /// </summary>
    public class FloorItem
    {
        /// <summary>
        /// 楼层平面图文件名
        /// </summary>
        [Description("FloorMap")]
        public string FloorMap { get; set; }
    }
}
