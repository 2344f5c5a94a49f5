/*
 * Keeps one logical file per key in RepertoryPath, named "<key>.<version>.vf", where
 * WriteFileContent uses a yyyyMMddHHmmss local time stamp as the version. Every lookup searches
 * the folder with the pattern "<key>.*.vf" instead of remembering a name, so the version lives
 * only in the file name. WriteFileContent always adds a new stamped file and leaves older ones in
 * place, while Delete removes all matches.
 */
using System;
using System.Linq;
using System.IO;

namespace WelraTec.Data
{
    public class TimeVersionFile : IVersionFile
    {

        public TimeVersionFile(string basePath, string fileKey)
        {
            if (string.IsNullOrWhiteSpace(fileKey)) throw new ArgumentNullException("FileKey");
            RepertoryPath = basePath;
            FileKey = fileKey;
        }

        public string RepertoryPath { get; private set; }


        #region Static

        /// <summary>
        /// 根据文件名创建文件格式名称和新版本
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string NewVersionFileName(string fileName)
        {
            // Stamps have one-second resolution, so two writes in the same second produce the same
            // name and the second overwrites the first.
            return $"{fileName}.{DateTime.Now.ToString("yyyyMMddHHmmss")}.vf";
        }
        public static string ReadFileVersion(string vFileName)
        {
            // The stamp is the part before ".vf", so a key may hold dots: "a.b.<stamp>.vf" gives
            // the stamp.
            string[] names = vFileName.Split('.');
            // A name with no dot has no version and yields an empty string.
            if (names.Length > 1)
            {
                return names[names.Length - 2];
            }
            return string.Empty;
        }

        #endregion

        #region 方法

        private string GetFileName(string fileKey)
        {
            return fileKey;
        }

        private string CreateNewPath(string filekey)
        {
            string fileKey = GetFileName(filekey);
            return Path.Combine(RepertoryPath, NewVersionFileName(fileKey));
        }

        private string GetCurrentDirectory(string filekey)
        {
            string fileKey = GetFileName(filekey);
            string file = Path.Combine(RepertoryPath, fileKey);
            // A key holding directory separators points into a subfolder of RepertoryPath; the
            // existence of that folder decides whether a search happens.
            return Path.GetDirectoryName(file);
        }

        public string FileKey
        {
            get; private set;
        }

        public string GetFilePath()
        {
            //检查文件是否存在
            string dir = GetCurrentDirectory(this.FileKey);
            string fileKey = GetFileName(this.FileKey);
            if (Directory.Exists(dir))
            {
                // The wildcard also matches keys that extend this one after a dot, e.g. key "a"
                // matches "a.b.123.vf". Enumeration order isn't specified, so with several
                // versions the one returned is arbitrary; DataServer.SaveData clears old versions
                // first so that only one remains.
                var files = Directory.EnumerateFiles(RepertoryPath, fileKey + ".*.vf");
                return files.FirstOrDefault();
            }
            return null;
        }
        public string ReadVersion()
        {
            var file = GetFilePath();
            if (!string.IsNullOrWhiteSpace(file))
                return ReadFileVersion(Path.GetFileName(file));
            else
                return string.Empty;
        }
        /// <summary>
        /// The file is copied under the new version name and the old one is removed, so one
        /// version exists afterward.
        /// </summary>
        public bool WriteVersion(string version)
        {
            string file = GetFilePath();
            if (File.Exists(file))
            {
                string fileName = Path.GetFileName(file);
                string[] names = fileName.Split('.');
                if (names.Length > 1)
                {
                    // E.g. "cfg.123.vf" with version "45" becomes "cfg.45.vf". A version
                    // containing dots adds segments, and ReadFileVersion then returns only the
                    // last one, so "1.2" reads back as "2".
                    names[names.Length - 2] = version;
                }
                string newName = string.Join(".", names);
                File.Copy(file, Path.Combine(Path.GetDirectoryName(file), newName), true);
                if (newName != fileName) File.Delete(file);
                return true;
            }
            else
            {
                // With no existing version there is nothing to rename, so false is returned.
                return false;
            }
        }
        public string ReadFileContent()
        {
            var file = GetFilePath();
            if (File.Exists(file))
            {
                return File.ReadAllText(file);
            }
            return string.Empty;
        }
        public bool WriteFileContent(string fileContent)
        {
            string newFileName = CreateNewPath(this.FileKey);
            string dir = Path.GetDirectoryName(newFileName);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(newFileName, fileContent);
            return true;
        }
        public bool Exists()
        {
            var fileKey = GetFilePath();
            return File.Exists(fileKey);
        }
        public bool Delete()
        {
            string dir = GetCurrentDirectory(this.FileKey);
            string fileKey = GetFileName(this.FileKey);
            if (Directory.Exists(dir))
            {
                var files = Directory.EnumerateFiles(RepertoryPath, fileKey + ".*.vf");
                files.ToList().ForEach(f => File.Delete(f));
                // True whenever the folder exists, even if no file matched.
                return true;
            }
            return false; ;
        }

        #endregion
    }
}
