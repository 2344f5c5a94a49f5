/*
 * Builds image-service endpoint URLs from the configured base URL and service id, reading
 * Const.URL from config on each call.
 */
namespace Update {
    public class HttpUtils {
        public static string GetDownloadUrl(string name) {
            // Download sends only systemId, while upload and delete also send the secret.
            return string.Format("{0}/image-service/common/file_get/{1}?systemId={2}",Const.URL,name ,Const.RevitServiceId);
        }

        public static string GetUploadUrl(string name) {
            // The name goes in as the key parameter, and overwrite=true is always sent.
            return string.Format("{0}/image-service/common/file_upload/?systemId={1}&secret={2}&key={3}&overwrite=true",Const.URL, Const.RevitServiceId, Const.RevitServiceSecret,name);
        }

        public static string DeleteUrl() {
            return string.Format("{0}/image-service/common/files_delete?systemId={1}&secret={2}", Const.URL, Const.RevitServiceId,Const.RevitServiceSecret);
        }

    }
}
