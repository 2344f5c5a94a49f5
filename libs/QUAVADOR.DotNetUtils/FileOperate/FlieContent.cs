using System;
using System.IO;
using System.Net;
using System.Text;

namespace QUAVADOR.DotNetUtils.FileOperate
{
    public class StreamProgressArgs : EventArgs
    {
        public StreamProgressArgs(long transferredBytes, long totalBytes)
        {
            TransferredBytes = transferredBytes;
            TotalBytes = totalBytes;
        }

        public long TransferredBytes { get; }
        public long TotalBytes { get; }
    }

    /// <summary>
    /// Downloads a file from the file service, telling the progress after each block.
    /// </summary>
    public class GetFlieContent
    {
        /// <summary>
        /// 40960 bytes is 40 KiB per block.
        /// </summary>
        const int BlockSize = 40960;
        readonly string m_Url;

        public GetFlieContent(string url)
        {
            m_Url = url;
        }

        public event EventHandler<StreamProgressArgs> TransferProgress;

        public byte[] GetContent()
        {
            var request = WebRequest.Create(m_Url);
            request.Method = "GET";
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var memory = new MemoryStream())
            {
                // This is -1 when the answer gives no length.
                var total = response.ContentLength;
                var buffer = new byte[BlockSize];
                int read;
                // Read may return less than a full block. Only 0 ends the stream.
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    memory.Write(buffer, 0, read);
                    // TransferredBytes is the running total. Without a known length the total
                    // equals the bytes so far, so every event looks complete.
                    TransferProgress?.Invoke(this, new StreamProgressArgs(memory.Length, total < 0 ? memory.Length : total));
                }
                return memory.ToArray();
            }
        }
    }

    /// <summary>
    /// Uploads a file to the file service, telling the progress after each block.
    /// </summary>
    public class PutFlieContent
    {
        const int BlockSize = 40960;
        readonly string m_Url;
        readonly MemoryStream m_Stream;

        public PutFlieContent(string url, MemoryStream stream)
        {
            m_Url = url;
            m_Stream = stream;
        }

        public event EventHandler<StreamProgressArgs> TransferProgress;

        /// <summary>
        /// Posts the bytes and returns the answer (JSON with Result and ResultMsg).
        /// </summary>
        public string PutContent()
        {
            var data = m_Stream.ToArray();
            var request = (HttpWebRequest)WebRequest.Create(m_Url);
            request.Method = "POST";
            request.ContentType = "application/octet-stream";
            request.ContentLength = data.Length;
            // Without buffering, each block goes out as it is written, so progress follows the
            // real sending. This needs ContentLength set before the request stream is opened.
            request.AllowWriteStreamBuffering = false;
            using (var stream = request.GetRequestStream())
            {
                // For example, 100000 bytes go as 40960, 40960 and 18080, reporting 40960, 81920
                // and 100000. Empty data raises no event.
                for (int sent = 0; sent < data.Length;)
                {
                    var count = Math.Min(BlockSize, data.Length - sent);
                    stream.Write(data, sent, count);
                    sent += count;
                    TransferProgress?.Invoke(this, new StreamProgressArgs(sent, data.Length));
                }
            }
            // The request stream must be closed before the answer is asked for.
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
