/*
 * Maps equipment codes to group numbers, using an XML list of code groups kept in the data
 * dictionary folder. Init writes a default file with two groups. Read deserializes the file once,
 * numbers the groups from 1 and keeps the resulting code-to-number dictionary in a static field.
 * GetOriginCode looks up a code in that dictionary.
 */
using QUAVADOR.DotNetUtils.Serializer;
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.Common
{
	public class EquipmentCodeMap
	{
		const string FileName = "GroupEquipmentCodes.xml";

		private static Dictionary<string, string> m_CacheData;

		public static void Init()
		{
			var equipmentCodes = new List<GroupCodes>();
			equipmentCodes.Add(new GroupCodes(new List<string> { "CAD1", "CAD2" }));

			equipmentCodes.Add(new GroupCodes(new List<string> { "BAD1", "BAD2" }));
			SerializerByXml.SerializeAndSave(Common.RALVANOConst.RALVANODataDictionaryPath, FileName, equipmentCodes);
		}

		public static Dictionary<string, string> Read()
		{
			// Later calls return the first result, so changes made to the file after the first
			// read are not picked up.
			if (m_CacheData != null) return m_CacheData;
			var relation = new Dictionary<string, string>();
			//获取数据
			var equipmentFamilyCodes = SerializerByXml.DeserializeList<GroupCodes>(Common.RALVANOConst.RALVANODataDictionaryPath, FileName);
			for (int i = 0; i < equipmentFamilyCodes.Count; i++)
			{
				foreach (var item in equipmentFamilyCodes[i])
				{
					// Groups are numbered by position starting at 1. With groups {CAD1, CAD2} and
					// {BAD1, BAD2}, CAD2 maps to "1" and BAD1 maps to "2". A code that appears in
					// several groups keeps the last group's number.
					relation[item] = (i + 1).ToString();
				}
			}
			return m_CacheData = relation;
		}

		public static string GetOriginCode(string equipmentCode)
        {
			if (equipmentCode == null)
				return equipmentCode;
			var dic = EquipmentCodeMap.Read();
			// Null and unknown codes come back unchanged.
			if (dic != null && dic.TryGetValue(equipmentCode, out string equipmentFamily))
			{
				return equipmentFamily;
			}
			else
			{
				return equipmentCode;
			}
        }
	}



	/// <summary>
	/// 分组编码
	/// </summary>
	[System.Xml.Serialization.XmlType(TypeName = "GroupCodes")]
	public class GroupCodes : List<string>
	{
		/// <summary>
		/// XmlSerializer needs a parameterless constructor to rebuild each group.
		/// </summary>
		public GroupCodes() { }

		public GroupCodes(IEnumerable<string> source)
			: base(source)
		{
		}
	}
}
