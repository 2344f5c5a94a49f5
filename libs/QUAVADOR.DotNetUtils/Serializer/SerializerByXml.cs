using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace QUAVADOR.DotNetUtils.Serializer
{
    /// <summary>
    /// Objects kept as XML files: the folder and the file name (used as given) name the file.
    /// </summary>
    public static class SerializerByXml
    {
        public static void SerializeAndSave<T>(this string dir, string fileName, T obj)
        {
            Directory.CreateDirectory(dir);
            using (var stream = new FileStream(Path.Combine(dir, fileName), FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
            }
        }

        /// <summary>
        /// The object in the file; the default when the file is missing or can't be read.
        /// </summary>
        public static T Deserialize<T>(this string dir, string fileName)
        {
            var path = Path.Combine(dir, fileName);
            if (!File.Exists(path)) return default(T);
            try
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// The list in the file; an empty list when the file is missing or can't be read.
        /// </summary>
        public static List<T> DeserializeList<T>(this string dir, string fileName)
        {
            return Deserialize<List<T>>(dir, fileName) ?? new List<T>();
        }
    }
}
