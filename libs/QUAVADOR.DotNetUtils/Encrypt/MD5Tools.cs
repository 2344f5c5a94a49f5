using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace QUAVADOR.DotNetUtils.Encrypt
{
    public static class MD5Tools
    {
        static byte[] Hash(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return md5.ComputeHash(stream);
            }
        }

        /// <summary>
        /// MD5 of the file as 32 lower-case hex digits; empty when the file can't be read.
        /// </summary>
        public static string GetMD5HashFromFile(string path)
        {
            try
            {
                var sb = new StringBuilder();
                foreach (var b in Hash(path)) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// MD5 of the file in Base64, as the storage service gives it; empty when the file can't be read.
        /// </summary>
        public static string GetMD5HashFromFileByBase64(string path)
        {
            try
            {
                return Convert.ToBase64String(Hash(path));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
