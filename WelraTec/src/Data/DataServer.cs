/*
 * Stores whole objects as JSON text in versioned files and loads them back, using a factory that
 * turns a file name into an IVersionFile. The typed overloads take the file name from a
 * FileKeyAttribute on T, or on T's first generic argument, and then call the named overloads. Each
 * operation builds a fresh IVersionFile through CreateVersionFile, so the factory is the only
 * state kept.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;

namespace WelraTec.Data
{
    /// <summary>
    /// 数据存储支持器
    /// </summary>
    public class DataServer
    {
        protected Func<string, IVersionFile> m_BuilderVersionFile;

        public DataServer()
        {

        }
        /// <param name="versionFileBuilder">订阅文件创建方法</param>
        public DataServer(Func<string, IVersionFile> versionFileBuilder)
        {
            m_BuilderVersionFile = versionFileBuilder;
        }

        /// <summary>
        /// 请调用此类实现相关操作
        /// </summary>
        public virtual IVersionFile CreateVersionFile(string fileName)
        {
            // Returns null when no factory was supplied, as with the parameterless constructor.
            return m_BuilderVersionFile?.Invoke(fileName);
        }

        /// <summary>
        /// 清楚文件原有数据缓存
        /// </summary>
        /// <param name="fileName"></param>
        public void ClearData(string fileName)
        {
            var formatter = CreateVersionFile(fileName);
            // Without a version file there is nothing to delete, so the call does nothing.
            if (formatter == null)
                return;
            formatter.Delete();
        }
        /// <summary>
        /// 清楚文件原有数据缓存
        /// </summary>
        public void ClearData<T>()
        {
            var key = GetFileKey<T>();
            if (!string.IsNullOrWhiteSpace(key))
            {
                ClearData(key);
            }
        }



        public bool SaveData<T>(string fileName, T data)
        {

            var formatter = CreateVersionFile(fileName);
            var setting = new JsonSerializerSettings() { };
            var jsonStr = JsonConvert.SerializeObject(data, setting);
            // Existing versions are deleted before the new one is written, so a later load finds
            // the new content as the only match.
            ClearData(fileName);
            return formatter.WriteFileContent(jsonStr);
        }

        public bool SaveData<T>(T data)
        {
            var key = GetFileKey<T>();
            if (!string.IsNullOrWhiteSpace(key))
            {
                return SaveData(key, data);
            }
            // LoadData<T>() and ClearData<T>() do nothing when T carries no key, but saving
            // without one throws.
            throw new ArgumentException("未解析到fileKey,请显示传入参数fileKey");
        }

        public T LoadData<T>(string fileName)
        {
            var formatter = CreateVersionFile(fileName);
            var jsonStr = formatter.ReadFileContent();
            if (!string.IsNullOrWhiteSpace(jsonStr))
            {
                return JsonConvert.DeserializeObject<T>(jsonStr);
            }
            // Empty or whitespace-only content counts as no data and yields default(T), e.g. null
            // for a class.
            return default(T);
        }

        public T LoadData<T>()
        {
            var key = GetFileKey<T>();
            if (!string.IsNullOrWhiteSpace(key))
            {
                return LoadData<T>(key);
            }
            return default(T);
        }

        public IVersionFile GetFile(string fileKey) {
            return CreateVersionFile(fileKey);
        }
        public IVersionFile GetFile<T>() {
            string fileKey = GetFileKey<T>();
            return GetFile(fileKey);
        }

        public static string GetFileKey<T>()
        {
            Type type = typeof(T);
            FileKeyAttribute attr = null;
            attr = type.GetCustomAttribute<FileKeyAttribute>();
            // The generic fallback lets a collection type use its element's key: List<Foo> with
            // [FileKey("foo")] on Foo gives "foo".
            if (type.IsGenericType && attr == null)
            {
                //尝试获取传入的实际类型特性
                var innerType = type.GetGenericArguments()?.FirstOrDefault();
                attr = innerType?.GetCustomAttribute<FileKeyAttribute>();
            }
            // Null when neither type carries the attribute.
            return attr?.FileKey;
        }

    }
}
