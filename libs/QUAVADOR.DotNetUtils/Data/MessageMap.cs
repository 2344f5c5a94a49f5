using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace QUAVADOR.DotNetUtils.Data
{
    public enum CodeMatchType
    {
        Contain
    }

    public class MessageMapItem
    {
        public string MessageCode { get; set; }
        public string MessageDescription { get; set; }
        public CodeMatchType MatchType { get; set; }

        internal bool IsMatch(string message)
        {
            return !string.IsNullOrEmpty(MessageCode) && message != null && message.Contains(MessageCode);
        }
    }

    /// <summary>
    /// Names for technical texts in error messages (a service's address part gives the service's name).
    /// Saved in the user's folder, so that error boxes can name the service that failed.
    /// </summary>
    public class MessageMap : List<MessageMapItem>
    {
        static MessageMap m_Current;

        static string FilePath => Path.Combine(AppBaseInfo.AppTempFilePath, "MessageMap.json");

        public void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this));
            m_Current = this;
        }

        /// <summary>
        /// The saved map; empty when none was saved.
        /// </summary>
        public static MessageMap Current
        {
            get
            {
                if (m_Current == null)
                {
                    try
                    {
                        m_Current = File.Exists(FilePath) ? JsonConvert.DeserializeObject<MessageMap>(File.ReadAllText(FilePath)) : null;
                    }
                    catch (Exception)
                    {
                    }
                    m_Current = m_Current ?? new MessageMap();
                }
                return m_Current;
            }
        }

        /// <summary>
        /// The message with the description of the first matching item before it, or the message alone.
        /// </summary>
        internal string Translate(string message)
        {
            var item = this.FirstOrDefault(t => t.IsMatch(message));
            return item == null ? message : item.MessageDescription + "：\r\n" + message;
        }
    }
}
