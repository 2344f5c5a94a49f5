/*
 * Pairs a platform input-type code with the edit control that handles it.
 */
namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 平台输入方式编码到编辑控件的对应，存于数据字典的XML
    /// </summary>
    public class ComponentCodeToInputType
    {
        public string ComponentCode { get; set; }

        public string InputType { get; set; }
    }
}
