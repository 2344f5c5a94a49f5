using QUAVADOR.DotNetUtils.Data;

namespace QUAVADOR.RALVANO.Common
{
	/// <summary>
	/// Patterns without ^ or $ match anywhere in the text.
	/// </summary>
	internal class RegexConstPattern
	{
		/// <summary>
		/// 空间编号判定规则（"Si"开头）
		/// </summary>
		public const string IsSpaceId = @"^Si\S*";
		/// <summary>
		/// 设备编号判定规则（"Eq"） 过时
		/// </summary>
		public const string IsEquipId = @"^Eq\S*";
		/// <summary>
		/// 设备部件编号判定规则（"Ec"） 过时
		/// </summary>
		public const string IsEquipPartId = @"^Ec\S*";

		/// <summary>
		/// Ids beginning with "VOBc", followed by any non-whitespace characters.
		/// </summary>
		public const string IsBeaconId = @"^VOBc\S*";

		/// <summary>
		/// Unanchored: matches any text holding a hyphen with optional spaces around it, e.g. "CADE
		/// - 设备" or "a-b"; \S* may be empty, so "X -" matches as well.
		/// </summary>
		public const string IsFamilyCode = @"\s*-\s*\S*";
		/// <summary>
		/// 设备判定规则(形如“CADE - 设备”)
		/// </summary>
		public const string IsEquip = @"^[A-Z]{4}\s*-\s*\S*";
		/// <summary>
		/// 设备部件判定规则(形如“CADEC - 设备部件”)
		/// </summary>
		public const string IsEquipPart =@"^[A-Z]{6}\s*-\s*\S*";
		/// <summary>
		/// 信标判定规则("Beacon","beacon"....)
		/// </summary>
		public const string IsBeacon = @"^Beacon$";
		/// <summary>
		/// 楼层判定规则("Level")
		/// </summary>
		public const string IsRALVANOLevel = @"^([BF][1-9]\d*M?\d?|RFM?\d?)$";
		/// <summary>
		/// 视图判定规则("Level")
		/// </summary>
		public const string IsRALVANOView = @"^([BF][1-9]\d*M?\d?|RFM?\d?)-quavador$";
		/// <summary>
		/// 夹层判定规则("Level")
		/// </summary>
		public const string IsSandwich = @"^([BF][1-9]\d*M\d?|RFM\d?)$";
		/// <summary>
		/// RF层判定规则
		/// </summary>
		public const string IsRF = @"^RF(-quavador)?$";
		/// <summary>
		/// RF层判定规则
		/// </summary>
		public const string IsRFM = @"^RFM\d*$";
		/// <summary>
		/// on-ground判定规则
		/// </summary>
		public const string IsOnground = @"^F\s*";
		/// <summary>
		/// under-ground判定规则
		/// </summary>
		public const string IsUnderground = @"^B\s*";


		/// <summary>
		/// 手机号判断
		/// </summary>
		public const string IsPhoneNumber = "^1[3|4|5|7|8][0-9]\\d{8}$";
	}
}
