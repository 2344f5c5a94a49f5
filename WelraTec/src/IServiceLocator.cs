using System;

namespace WelraTec
{
    /// <summary>
    /// 服务接口定位器 
    /// </summary>
    public interface IServiceLocator
    {
        /// <summary>
        /// 从服务提供程序获取服务,key_serviceType作为服务名
        /// </summary>
        /// <typeparam name="T">服务类型</typeparam>
        T GetService<T>() where T : class;
        /// <summary>
        /// Looks up a service by an explicit name rather than by its type.
        /// </summary>
        object GetService(string serviceName);
        T GetService<T>(string serviceName) where T : class;

        /// <summary>
        ///  从服务提供程序移除服务.服务类型作为服务名
        /// </summary>
        /// <typeparam name="T">服务类型</typeparam>
        void RemoveService<T>() where T : class;
        /// <summary>
        /// 移除注册的服务
        /// </summary>
        void Remove(string serviceName);
        void Remove<T>(string serviceName) where T : class;

        /// <summary>
        /// 将服务对象添加
        /// </summary>
        /// <returns>服务名称</returns>
        string Register<T>(T service) where T : class;
        /// <summary>
        /// Registers a service under an explicit name and does not return a generated name.
        /// </summary>
        void Register(string serviceName, object service);
        void Register<T>(string serviceName, T service) where T : class;


        /// <summary>
        /// 加载服务组件,只需配置类型名称
        /// </summary>
        /// <param name="configFile">服务配置文件</param>
        void LoadServices(string configFile);
        /// <summary>
        /// 加载服务组件，配置dll名称和类型名称
        /// </summary>
        /// <param name="configFile">服务配置文件</param>
        /// <param name="dllPathSelector">dll路径选择器</param>
        void LoadServices(string configFile, Func<string, string> dllPathSelector);
    }
}
