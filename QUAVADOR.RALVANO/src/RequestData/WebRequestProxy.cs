/*
 * Reads a proxy host and port from the project configuration. If both are set and the host answers
 * a ping, it returns an Aliyun OSS ClientConfiguration that uses that proxy. Otherwise it reports
 * false with a null configuration.
 */
using Aliyun.OSS.Common;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.FileStream;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace QUAVADOR.RALVANO.RequestData
{
    /// <summary>
    /// 处理代理配置
    /// </summary>
    class WebRequestProxy
    {
        /// <summary>
        /// 检查代理是否可用
        /// </summary>
        /// <returns></returns>
        public static bool IsOnline(out ClientConfiguration config)
        {
            bool isAvillable = false;
            var host = GetProxyAddress();
            var port = GetProxyPort();
            config = null;

            // A missing host or a port of 0 counts as no proxy: false is returned without pinging.
            if (host.IsNullOrEmpty() || port == 0)
                return isAvillable;

            var pingSender = new Ping();
            // Only a Success reply marks the proxy available. An exception thrown by Ping.Send,
            // such as for an unresolvable host, reaches the caller.
            var replyResult = pingSender.Send(host);
            if (replyResult.Status == IPStatus.Success)
            {
                isAvillable = true;
                config = new ClientConfiguration();
                config.ProxyHost = host;
                config.ProxyPort = (int)port;//暂不使用用户名和密码的登陆模式
            }
            else {
                isAvillable = false;
                config = null;
            }
            return isAvillable;
        }

        /// <summary>
        /// 获取设置的代理地址
        /// </summary>
        /// <returns></returns>
        private static string GetProxyAddress()
        {
            return ProjectDirOperate.GetConfigureInfo("ProxyHost");
        }

        /// <summary>
        /// 获取设置的代理端口
        /// </summary>
        /// <returns></returns>
        private static int GetProxyPort()
        {
            // The port comes from the configured text via ToInt; a result of 0 is treated by
            // IsOnline as "no port set".
            return ProjectDirOperate.GetConfigureInfo("ProxyPort").ToInt();
        }
    }
}
