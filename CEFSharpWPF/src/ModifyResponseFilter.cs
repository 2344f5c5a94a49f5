/*
 * Replaces the body of a filtered response with JSON built from ConstData.ResponseData, wrapped as
 * {"Content": ...}. The incoming bytes are reported as consumed and then discarded. A reader kept
 * across calls hands out the replacement bytes in chunks, each sized to that call's output buffer.
 */
using CefSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVADOR.RevitUtils;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace CEFSharpWPF
{
    public class ModifyResponseFilter : IResponseFilter
    { 
        //缓冲区长度
        private int bufferLength = 1024 * 100;

        /// <summary>
        /// Reader over the UTF-8 replacement bytes. While it is null, the next Filter call rebuilds
        /// the bytes from the current ResponseData.
        /// </summary>
        private BinaryReader r;
        #region IResponseFilter 成员

        public void Dispose()
        {
            
        }

        public FilterStatus Filter(Stream dataIn, out long dataInRead, Stream dataOut, out long dataOutWritten)
        {
            dataInRead = 0;
            dataOutWritten = 0;

            if (dataIn != null)
            {
                // Claiming the whole input as read drops the original body.
                dataInRead = dataIn.Length;
            }
            try
            {
                if (r == null)
                {
                    var obj = new JObject();
                    if(ConstData.ResponseData is JObject jo)
                    {
                        obj["Content"] = jo;
                    }
                    else
                    {
                        obj["Content"] = JObject.FromObject(ConstData.ResponseData);
                    }
                    var objstr = JsonConvert.SerializeObject(obj);
                    var msgdata = Encoding.UTF8.GetBytes(objstr);
                    r = new BinaryReader(new MemoryStream(msgdata));
                }

                var ret = 0;
                long bufferSize = dataOut.Length;
                //缓冲区
                var buffer = new byte[bufferSize];
                //ret用来判断是否读取完毕
                ret = r.Read(buffer, 0, (int)bufferSize);//读数据

                dataOut.Write(buffer, 0, ret);

                dataOutWritten = ret;

                // NeedMoreData is returned while replacement bytes remain; Done after the last chunk.
                if (ret > 0)
                {
                    // Example: 150 replacement bytes and a 64-byte output buffer give chunks of
                    // 64, 64 and 22. Done is returned only after the third chunk, when Position
                    // reaches Length.
                    return r.BaseStream.Position < r.BaseStream.Length ? FilterStatus.NeedMoreData : FilterStatus.Done;
                }
            }
            catch (Exception)
            {
                dataInRead = 0;
                dataOutWritten = 0;
            }
            // Reached when nothing was read or when building the JSON threw. Clearing the reader
            // makes the next call start over.
            r = null;
            Thread.Sleep(200);
            return FilterStatus.NeedMoreData;
        }

        public bool InitFilter()
        {
           return true;
        }

        #endregion
    }
}
