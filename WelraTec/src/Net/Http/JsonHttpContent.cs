using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace WelraTec.Net.Http
{
    /// <summary>
    /// http请求内容
    /// </summary>
    public class JsonHttpContent : StringContent
    {
        /// <summary>
        /// 默认Mime类型
        /// </summary>
        private const string m_DefaultMediaType = "application/json";

        /// <summary>
        /// 构造实例
        /// </summary>
        /// <param name="content">内容</param>
        public JsonHttpContent(string content) : this(content, null, null)
        {
        }

        /// <summary>
        /// 构造实例
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="encoding">编码</param>
        public JsonHttpContent(string content, Encoding encoding) : this(content, encoding, null)
        {
        }

        /// <summary>
        /// 构造实例
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="encoding">编码</param>
        /// <param name="mediaType">mime类型</param>
        public JsonHttpContent(string content, Encoding encoding, string mediaType) : base(content, encoding, mediaType)
        {
            // The ContentType header set by the base constructor is replaced so that an explicit
            // charset can be set; a null mediaType falls back to application/json.
            var mediaTypeHeaderValue = new MediaTypeHeaderValue(mediaType == null ? m_DefaultMediaType : mediaType);
            // A null encoding gives charset "utf-8", the name of the UTF-8 encoding that
            // StringContent uses when none is given.
            mediaTypeHeaderValue.CharSet = encoding == null ? Encoding.UTF8.WebName : encoding.WebName;
            Headers.ContentType = mediaTypeHeaderValue;
        }
    }
}
