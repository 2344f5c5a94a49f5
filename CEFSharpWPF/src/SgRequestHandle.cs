using CefSharp;

namespace CEFSharpWPF
{
    /// <summary>
    /// Hands each successful response to a ModifyResponseFilter while ConstData.ResponseData is set, so
    /// that data replaces the body; otherwise responses pass unchanged.
    /// </summary>
    public class SgRequestHandle : IRequestHandler
    {
        public IResponseFilter GetResourceResponseFilter(IResponse response)
        {
            if (ConstData.ResponseData != null && response.StatusCode == 200)
            {
                return new ModifyResponseFilter();
            }
            return null;
        }
    }
}
