/*
 * Builds a message map that pairs code fragments (service path names and front-end port routes)
 * with Chinese descriptions, then saves it. Every entry uses Contain matching.
 */
using QUAVADOR.DotNetUtils.Data;


namespace QUAVADOR.RALVANO.Common
{
	public class MessageManager
	{
		public static void InitMessageMap()
		{
			// A text holding "venders-dp" also contains "venders", so it fits both entries. The
			// two port fragments share the same front-end description.
			var mm = new MessageMap()
			{
				new MessageMapItem(){ MessageCode = "godhand",             MessageDescription = "上帝之手后台"  ,MatchType= CodeMatchType.Contain},
				new MessageMapItem(){ MessageCode = "ScanBuilding",        MessageDescription = "扫楼后台",     MatchType = CodeMatchType.Contain},
				new MessageMapItem(){ MessageCode = "data-platform-3",     MessageDescription = "数据平台",     MatchType = CodeMatchType.Contain},
                new MessageMapItem(){ MessageCode = "venders-dp",          MessageDescription = "厂商库辅助",   MatchType = CodeMatchType.Contain},
                new MessageMapItem(){ MessageCode = "venders",             MessageDescription = "厂商库",   MatchType = CodeMatchType.Contain},
                new MessageMapItem(){ MessageCode = "image-service",       MessageDescription = "文件服务器",   MatchType = CodeMatchType.Contain},
				new MessageMapItem(){ MessageCode = ":8888/#/",            MessageDescription = "前端页面",   MatchType = CodeMatchType.Contain},
                new MessageMapItem(){ MessageCode = ":8889/#/",            MessageDescription = "前端页面",   MatchType = CodeMatchType.Contain},
            };
			mm.Save();
		}
	}
}
