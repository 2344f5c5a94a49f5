/*
 * Gzips a byte array in memory and returns the compressed bytes.
 */
using System.IO;
using System.IO.Compression;

namespace QUAVADOR.DotNetUtils
{
    public static class CompressUtil
    {
        public static byte[] GZipCompress(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                // ToArray runs only after the GZipStream is disposed, which flushes its last block
                // and trailer into output.
                return output.ToArray();
            }
        }
    }
}
