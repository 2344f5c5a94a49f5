/*
 * Generic string-keyed dictionary that persists itself as a JSON object in a UTF-8 file. Load
 * merges the file into memory on the caller's thread. Save serializes the whole dictionary and
 * writes it on a thread-pool thread, discarding any error. Setting a value through the indexer
 * saves immediately, so each assignment rewrites the whole file.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace QUAVADOR.RALVANO
{
    public class JsonConfig<T>
    {
        public JsonConfig(String filePath)
        {
            DefaultLocation = filePath;
            Items = new Dictionary<String, T>();
        }

        public String DefaultLocation { get; private set; }

        public JsonSerializerSettings CustomJsonSettings { get; set; }

        private Dictionary<String, T> Items { get; set; }

        public void Save()
        {
            Save(DefaultLocation);
        }

        public void Load()
        {
            Load(DefaultLocation);
        }

        public void Save(String filePath)
        {

            // The work is queued, so Save returns before the file is written, and a failure inside
            // it is caught and dropped.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    var settings = GetCurrentJsonSetting();
                    var serializeObject = Newtonsoft.Json.JsonConvert.SerializeObject(Items, settings);

                    var path = filePath;
                    var folder = Path.GetDirectoryName(path);
                    // GetDirectoryName yields null for a root path, which skips the folder check;
                    // otherwise missing folders are created before the write.
                    if (folder != null && !Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    File.WriteAllText(path, serializeObject, System.Text.Encoding.UTF8);
                }
                catch (Exception)
                {
                }
            });
        }

        public void Load(String filePath)
        {
            var path = filePath;

            if (File.Exists(path))
            {
                var content = File.ReadAllText(path, System.Text.Encoding.UTF8);
                var settings = GetCurrentJsonSetting();

                var dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<String, T>>(content, settings);
                // A file holding JSON null deserializes to null, and Items is then left unchanged.
                if (dict == null)
                    return;

                foreach (var item in dict)
                {
                    // Entries are merged, not replaced. Keys already in memory but absent from the
                    // file survive, and file values overwrite keys that match.
                    Items[item.Key] = item.Value;
                }
            }
        }

        private JsonSerializerSettings GetCurrentJsonSetting()
        {
            return CustomJsonSettings
                   ?? new JsonSerializerSettings
                   {
                       ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                   };
        }

        public T this[string key]
        {
            get
            {
                T v;
                // A missing key returns default(T), which is null for class types such as
                // GplotFileItem.
                Items.TryGetValue(key, out v);
                return v;
            }
            set
            {
                this.Items[key] = value;
                Save();
            }
        }

        public bool ContainKey(string key)
        {
            return Items.ContainsKey(key);
        }
    }
}
