/*
 * Reads and writes the entire content of one file as a string, returning an empty string when the
 * file doesn't exist yet.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;

namespace WelraTec.Data
{
    public class FileDataStore : IDataStore
    {
        private readonly string m_FileName;

        public FileDataStore(string fileName)
        {
            m_FileName = fileName;
        }

        public string FileName
        {
            get { return m_FileName; }
        }

        public string GetString()
        {
            if (!File.Exists(m_FileName))
                return "";

            var fileInfo = new FileInfo(m_FileName);
            var str = new StringBuilder();
            using (var sr = fileInfo.OpenText())
            {
                str.Append(sr.ReadToEnd());
            }

            return str.ToString();
        }

        public bool SaveString(string strData)
        {
            var dirName = Path.GetDirectoryName(m_FileName);
            // GetDirectoryName gives null for a root path, which can't name a file, so the save is
            // refused.
            if (dirName == null)
            {
                return false;
            }
            // An empty directory part means a bare file name, written relative to the current
            // directory with nothing to create.
            if (dirName.Length > 0 && !Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }

            var texstBody = Encoding.UTF8.GetBytes(strData);

            // File.Create truncates an existing file, so the old content is fully replaced; the
            // text goes out as UTF-8 without a byte order mark.
            using (var fs = File.Create(m_FileName, texstBody.Count()))
            {
                fs.Position = 0;
                fs.Write(texstBody, 0, texstBody.Count());
            }

            return true;
        }
    }
}
