/*
 * Holds the add-in's shared names, file paths, service identifiers and host addresses. The data
 * dictionary and empty-project paths are nested under the resource folder, which sits under the
 * run path. The host properties and OssClientFileKey go through ProjectDirOperate on each read.
 * ProjectSecret and OssGplotFilePrefix read RALVANOControl.ProjectCur on each get, so they follow
 * whichever project is current.
 */
using System.IO;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.FileStream;

namespace QUAVADOR.RALVANO.Common
{
	/// <summary>
	/// The readonly paths are computed once, when RALVANOConst is first used, from AppBaseInfo at that
	/// moment. Each host property rereads the project configuration on every get; when the value is
	/// empty, the default is saved back, so later reads and the configuration file hold it.
	/// </summary>
	public class RALVANOConst
	{
		/// <summary>
		/// This is a bare file name; no folder is joined to it here.
		/// </summary>
		public static readonly string ManageCur = "ManageCurLocalize.json";
		//数据库名称与版本
		public static readonly string RALVANOAssistDBName = "RALVANOAssistData.db";
		/// <summary>
		/// RALVANOAssistHelper.SetDBPath joins this file name with the BaseDB folder under the
		/// resource path and hands it to SQLiteUpdateUtil.
		/// </summary>
		public static readonly string RALVANOAssistDBVersion = "SqliteVersion.xml";
		//本地配置文件
		public static readonly string RALVANOTempSettingPath = Path.Combine(AppBaseInfo.AppTempFilePath, @"RALVANO\SettingsTemp");
		//项目备注文件存储路径
		public static readonly string RALVANOImagePath = AppBaseInfo.ImagePath;
		//资源文件存储目录
		public static readonly string RALVANOResourcePath = Path.Combine(AppBaseInfo.AppRunPath, "RALVANOResource");
		//数据字典
		public static readonly string RALVANODataDictionaryPath = Path.Combine(RALVANOResourcePath, @"DataDictionary");
		//空文件路径
		public static readonly string EmptyFilePath = Path.Combine(RALVANOResourcePath, @"EmptyFile\EmptyProject.rvt");
		//信标族文件路径
		public static readonly string BeaconFamilyFilePath = Path.Combine(AppBaseInfo.FamilyPath, @"Beacon.rfa");
		//空间标签族文件路径
		public static readonly string SpaceTagFamilyFilePath = Path.Combine(AppBaseInfo.FamilyPath, @"空间标记.rfa");
		//幕墙设备族编码
		public static readonly string CurtainWallCode = "CWPN";
		/// <summary>
		/// 管理密钥，用于项目升级添加用户
		/// </summary>
		public static readonly string ProjectManageSecret = "<PROJECT_MANAGE_SECRET>";

		/// <summary>
		/// saasLocalHost
		/// </summary>
		public static string SaasLocalHost
		{
			get
			{
				// The configuration key is the property name. Renaming the property therefore
				// changes the key and leaves any previously saved value unread.
				var key = nameof(SaasLocalHost);
				var result = ProjectDirOperate.GetConfigureInfo(key);
				// Both null and an empty string count as missing and trigger the default.
				if (StringExt.IsNullOrEmpty(result))
				{
					result = "http://app.example:8080/";
					ProjectDirOperate.SaveConfigureInfo(key, result);
				}
				return result;
			}
		}

		/// <summary>
		/// 数据平台revit服务信息
		/// </summary>
		public static readonly string RevitServiceId = "revit";

		public static readonly string RevitServiceSecret = "<REVIT_SERVICE_SECRET>";


		/// <summary>
		/// 数据平台dataPlatform服务信息
		/// </summary>
		public static readonly string DevServiceId = "dataPlatform";

		public static readonly string DevServiceSecret = "<DEV_SERVICE_SECRET>";

		/// <summary>
		/// 数据平台dataPlatformLocalHost
		/// </summary>
		public static string DataPlatformLocalHost
		{
			get
			{
				// Same read-or-default pattern as SaasLocalHost, under its own key.
				var key = nameof(DataPlatformLocalHost);
				var result = ProjectDirOperate.GetConfigureInfo(key);
				if (StringExt.IsNullOrEmpty(result))
				{
					result = "http://api.example:28888/";
					ProjectDirOperate.SaveConfigureInfo(key, result);
				}
				return result;
			}
		}

		/// <summary>
		/// 图片上传服务信息
		/// </summary>
		public static string ImageServiceLocalHost
		{
			get
			{
				var key = nameof(ImageServiceLocalHost);
				var result = ProjectDirOperate.GetConfigureInfo(key);
				if (StringExt.IsNullOrEmpty(result))
				{
					// Unlike the other host defaults, this one has no scheme prefix.
					result = "203.0.113.10:28888/";
					ProjectDirOperate.SaveConfigureInfo(key, result);
				}
				return result;
			}
		}
		/// <summary>
		/// 上帝之手图片上传服务信息
		/// </summary>
		public static string GoodHandLocalHost
		{
			get
			{
				var key = nameof(GoodHandLocalHost);
				var result = ProjectDirOperate.GetConfigureInfo(key);
				if (StringExt.IsNullOrEmpty(result))
				{
					// The default is the data platform default with a path appended. The two are
					// stored under separate keys, so changing one leaves the other as it is.
					result = "http://api.example:28888/godhand/";
					ProjectDirOperate.SaveConfigureInfo(key, result);
				}
				return result;
			}
		}
		/// <summary>
		/// 扫楼网站服务地址
		/// </summary>
		public static string ScanBuildingLocalHost
		{
			get
			{
				var key = nameof(ScanBuildingLocalHost);
				var result = ProjectDirOperate.GetConfigureInfo(key);
				if (StringExt.IsNullOrEmpty(result))
				{
					// The default is the SaaS default with a path appended. It is stored under its
					// own key, so it does not follow changes to SaasLocalHost.
					result = "http://app.example:8080/ScanBuilding/";
					ProjectDirOperate.SaveConfigureInfo(key, result);
				}
				return result;
			}
		}
		/// <summary>
		/// html5 详细信息网页拼接
		/// </summary>
		public static string Html5DetailLocalHost
		{
			get
			{
				var key = nameof(Html5DetailLocalHost);
				var result = ProjectDirOperate.GetConfigureInfo(key);
				if (StringExt.IsNullOrEmpty(result))
				{
					// The default ends in a "#/" fragment, so anything appended to it comes after
					// the hash.
					result = "http://app.example:8889/#/";
					ProjectDirOperate.SaveConfigureInfo(key, result);
				}
				return result;
			}
		}
		/// <summary>
		/// html5 图片展示网页拼接
		/// </summary>
		public static string Html5ImageLocalHost
		{
			get
			{
				var key = nameof(Html5ImageLocalHost);
				var result = ProjectDirOperate.GetConfigureInfo(key);
				if (StringExt.IsNullOrEmpty(result))
				{
					result = "http://app.example:8890/";
					ProjectDirOperate.SaveConfigureInfo(key, result);
				}
				return result;
			}
		}
		/// <summary>
		/// 扫楼网站服务地址
		/// </summary>
		public static string Html5ScanLocalHost
		{
			get
			{
				var key = nameof(Html5ScanLocalHost);
				var result = ProjectDirOperate.GetConfigureInfo(key);
				if (StringExt.IsNullOrEmpty(result))
				{
					// Html5ScanLocalHost and GplotViewHost share the same default but use separate
					// keys, so each can be changed on its own.
					result = "http://app.example:8888/#/";
					ProjectDirOperate.SaveConfigureInfo(key, result);
				}
				return result;
			}
		}
		/// <summary>
		/// 管线综合. 网站服务地址
		/// </summary>
		public static string GplotViewHost
		{
			get
			{
				var key = nameof(GplotViewHost);
				var result = ProjectDirOperate.GetConfigureInfo(key);
				if (StringExt.IsNullOrEmpty(result))
				{
					result = "http://app.example:8888/#/";
					ProjectDirOperate.SaveConfigureInfo(key, result);
				}
				return result;
			}
		}

		/// <summary>
		/// OSS开放存储服务 accessKeyId
		/// </summary>
		public static string AccessKeyId = "<OSS_ACCESS_KEY_ID>";

		/// <summary>
		/// OSS开放存储服务 accessKeySecret
		/// </summary>
		public static string AccessKeySecret = "<OSS_ACCESS_KEY_SECRET>";

		/// <summary>
		/// OSS开放存储服务 endpoint
		/// </summary>
		public static string Endpoint = "oss-cn-beijing.aliyuncs.com";

		/// <summary>
		/// OSS开放存储服务 bucketName
		/// </summary>
		public static string BucketName = "project-bucket";

		/// <summary>
		/// Reads the current project's password on every get, so the value changes whenever
		/// ProjectCur is replaced.
		/// </summary>
		public static string ProjectSecret => RALVANOControl.ProjectCur.Password;

		/// <summary>
		/// 开放存储服务文件保存路径
		/// </summary>
		public static string OssClientFileKey
		{
			get
			{
				var key = nameof(OssClientFileKey);
				var result = ProjectDirOperate.GetConfigureInfo(key);
				if (StringExt.IsNullOrEmpty(result))
				{
					// This is a relative key prefix rather than a host, but it is stored and
					// defaulted the same way as the hosts.
					result = "files/revit/";
					ProjectDirOperate.SaveConfigureInfo(key, result);
				}
				return result;
			}
		}

		/// <summary>
		/// Built on every get from the current project id. For project id 42 it ends in
		/// "GplotData/42".
		/// </summary>
		public static string OssGplotFilePrefix => $"test/files/revit/GplotData/{RALVANOControl.ProjectCur.Id}";

		/// <summary>
		/// 点位编码前缀
		/// </summary>
		public static string SpaceCode = "ispace";
	}
}
