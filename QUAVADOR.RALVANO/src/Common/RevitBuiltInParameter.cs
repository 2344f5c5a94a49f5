/*
 * Parameter names for an equipment's local code and local name.
 */
namespace QUAVADOR.RALVANO.Common
{
	class RevitBuiltInParameter
	{
		public static readonly string EquipLocalID = "设备本地编码";
		public static readonly string EquipLocalName = "设备本地名称";
	}
}
