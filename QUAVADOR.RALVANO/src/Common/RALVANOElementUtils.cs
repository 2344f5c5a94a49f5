/*
 * Combines an element's code and name into one CADID string.
 */
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils;

namespace QUAVADOR.RALVANO.Common
{
	class RALVANOElementUtils
	{
		/// <summary>
		/// 获取CADID，重空间CADID编号
		/// </summary>
		/// <param name="code"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static string GetCADID(string code, string name)
		{

			string newcad = "";
			// Code "A1" with name "Room" gives "A1:Room". If only one of them is present, that one
			// is returned. If neither is present, the result is an empty string.
			if (code.IsNotNullEmpty())
			{
				if (name.IsNotNullEmpty())
				{
					newcad = code + ":" + name;
				}
				else
				{
					newcad = code;
				}
			}
			else
			{
				if (name.IsNotNullEmpty())
				{
					newcad = name;
				}
			}
			return newcad;
		}
	}
}
