/*
 * Checks that ModifyResponseFilter throws away the original response body and writes
 * ConstData.ResponseData, serialized under a "Content" key, in its place. Replace drives Filter
 * through one filter instance: the body goes in on the first call only, then each call gets a
 * fresh output buffer of a fixed size until Done. ResponseData is static, so each test sets it
 * before calling Replace.
 */
using System.IO;
using System.Linq;
using System.Text;
using CEFSharpWPF;
using CefSharp;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RALVANO.Tests.CEFSharpWPF
{
    public class ModifyResponseFilterTests
    {
        // Calls Filter the way the browser does: the original body first, then a fresh output buffer of
        // `room` bytes per call until Done.
        static string Replace(string body, int room, out long bodyRead)
        {
            var filter = new ModifyResponseFilter();
            Assert.True(filter.InitFilter());
            var result = new MemoryStream();
            bodyRead = 0;
            // The 100-call cap makes a filter that never returns Done fail the test instead of
            // hanging; with 256-byte buffers it allows up to 25,600 bytes of output.
            for (int call = 0; call < 100; call++)
            {
                var buffer = new byte[room];
                // Later calls pass null input, so any output left over must come from state held
                // in the same filter instance.
                var dataIn = call == 0 ? new MemoryStream(Encoding.UTF8.GetBytes(body)) : null;
                var status = filter.Filter(dataIn, out long read, new MemoryStream(buffer), out long written);
                bodyRead += read;
                // Only the first `written` bytes of the buffer are output; the rest of the buffer
                // is dropped.
                result.Write(buffer, 0, (int)written);
                if (status == FilterStatus.Done)
                    return Encoding.UTF8.GetString(result.ToArray());
            }
            throw new Xunit.Sdk.XunitException("Filter never returned Done");
        }

        [Fact]
        public void ResponseBodyIsReplacedByResponseDataInContent()
        {
            ConstData.ResponseData = new { FloorId = "F1", Count = 2 };
            var output = Replace("{\"original\":true}", 1024, out long read);
            Assert.Equal("{\"Content\":{\"FloorId\":\"F1\",\"Count\":2}}", output);
            // 17 is the UTF-8 length of {"original":true}: the whole body is reported as read even
            // though none of it is written.
            Assert.Equal(17, read);
        }

        [Fact]
        public void ResponseDataLargerThanTheOutputBufferArrivesWhole()
        {
            var data = new JObject { ["Points"] = new JArray(Enumerable.Range(0, 200).Select(i => "point-" + i)) };
            ConstData.ResponseData = data;
            var output = Replace("{}", 256, out _);
            Assert.True(JToken.DeepEquals(data, JObject.Parse(output)["Content"]));
        }
    }
}
