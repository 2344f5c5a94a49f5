/*
 * Checks the download, upload and delete addresses that HttpUtils builds from its configured host
 * and service path, and checks that Const.IsAutoUpdate is false.
 */
using Update;
using Xunit;

namespace RALVANO.Tests.Update
{
    public class HttpUtilsTests
    {
        [Fact]
        public void UrlsComeFromTheLibrarysOwnConfig()
        {
            Assert.Equal("http://127.0.0.1:8080/image-service/common/file_get/a.png?systemId=revit", HttpUtils.GetDownloadUrl("a.png"));
            // The upload key goes into the key parameter, and overwrite is always set to true.
            Assert.Equal("http://127.0.0.1:8080/image-service/common/file_upload/?systemId=revit&secret=&key=k&overwrite=true", HttpUtils.GetUploadUrl("k"));
            Assert.Equal("http://127.0.0.1:8080/image-service/common/files_delete?systemId=revit&secret=", HttpUtils.DeleteUrl());
            Assert.False(Const.IsAutoUpdate);
        }
    }
}
