using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QUAVADOR.DotNetUtils.Utilities
{
    /// <summary>
    /// Reads and writes an INI file ([section] lines, then key=value lines; ';' or '#' starts a comment).
    /// Section and key names match in any case. Every call reads the file, and every write saves it
    /// at once, keeping its other lines as they are.
    /// </summary>
    public class IniOperator
    {
        static readonly Dictionary<string, IniOperator> m_Instances = new Dictionary<string, IniOperator>(StringComparer.OrdinalIgnoreCase);
        readonly string m_Path;

        IniOperator(string path)
        {
            m_Path = path;
        }

        /// <summary>
        /// The program's own settings: RALVANO\Setting.ini in the user's folder of the program.
        /// </summary>
        public static IniOperator Instance()
        {
            return Instance(Path.Combine(AppBaseInfo.AppTempFilePath, "RALVANO", "Setting.ini"));
        }

        public static IniOperator Instance(string iniPath)
        {
            lock (m_Instances)
            {
                if (!m_Instances.TryGetValue(iniPath, out IniOperator ini))
                    m_Instances[iniPath] = ini = new IniOperator(iniPath);
                return ini;
            }
        }

        List<string> ReadLines()
        {
            return File.Exists(m_Path) ? new List<string>(File.ReadAllLines(m_Path, Encoding.UTF8)) : new List<string>();
        }

        static string SectionOf(string line)
        {
            var text = line.Trim();
            return text.StartsWith("[") && text.EndsWith("]") ? text.Substring(1, text.Length - 2).Trim() : null;
        }

        static bool TryKeyValue(string line, out string key, out string value)
        {
            key = value = null;
            var text = line.Trim();
            var index = text.IndexOf('=');
            if (text.StartsWith(";") || text.StartsWith("#") || index <= 0) return false;
            key = text.Substring(0, index).Trim();
            value = text.Substring(index + 1).Trim();
            return true;
        }

        /// <summary>
        /// All keys of the section with their values; empty when the section is missing.
        /// </summary>
        public Dictionary<string, string> GetData(string section)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            lock (this)
            {
                string current = null;
                foreach (var line in ReadLines())
                {
                    current = SectionOf(line) ?? current;
                    if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && TryKeyValue(line, out string key, out string value))
                        result[key] = value;
                }
            }
            return result;
        }

        /// <summary>
        /// The value of the key; null when it is missing.
        /// </summary>
        public string GetData(string section, string key)
        {
            return GetData(section).TryGetValue(key, out string value) ? value : null;
        }

        /// <summary>
        /// Sets the value of the key, adding the key or the section when missing.
        /// </summary>
        public void SetData(string section, string key, string value)
        {
            lock (this)
            {
                var lines = ReadLines();
                string current = null;
                int sectionEnd = -1;
                for (int i = 0; i < lines.Count; i++)
                {
                    current = SectionOf(lines[i]) ?? current;
                    if (!string.Equals(current, section, StringComparison.OrdinalIgnoreCase)) continue;
                    if (TryKeyValue(lines[i], out string k, out string _) && string.Equals(k, key, StringComparison.OrdinalIgnoreCase))
                    {
                        lines[i] = $"{key}={value}";
                        Save(lines);
                        return;
                    }
                    if (lines[i].Trim().Length > 0) sectionEnd = i;
                }
                if (sectionEnd >= 0)
                {
                    lines.Insert(sectionEnd + 1, $"{key}={value}");
                }
                else
                {
                    lines.Add($"[{section}]");
                    lines.Add($"{key}={value}");
                }
                Save(lines);
            }
        }

        void Save(List<string> lines)
        {
            var dir = Path.GetDirectoryName(m_Path);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllLines(m_Path, lines, new UTF8Encoding(false));
        }
    }
}
