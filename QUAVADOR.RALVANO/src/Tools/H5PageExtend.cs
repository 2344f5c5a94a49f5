/*
 * Opens project web pages in the shared embedded browser window: QR code pages for an id, and
 * attachment images or videos. Each method builds a URL from a base address in RALVANOConst; the
 * QR pages also include the current project id. It then sizes the singleton WinBrowser to 860 by
 * 760 and shows the page.
 */
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.Tools
{
    public class H5PageExtend
    {
        public static void ShowQRCode(string fmid)
        {
            string url = $"{RALVANOConst.ScanBuildingLocalHost}service/qrcode/fm?projectId={RALVANOControl.ProjectCur.Id}&fmId={fmid}";
            CEFSharpWpf.WinBrowser browse = CEFSharpWpf.WinBrowser.Instance;
            browse.Width = 860;
            browse.Height = 760;
            browse.Show($"{url}","");
        }
        public static void ShowPointQRCode(string fmid)
        {
            string url = $"{RALVANOConst.ScanBuildingLocalHost}service/qrcode/point?projectId={RALVANOControl.ProjectCur.Id}&fmId={fmid}";
            CEFSharpWpf.WinBrowser browse = CEFSharpWpf.WinBrowser.Instance;
            browse.Width = 860;
            browse.Height = 760;
            browse.Show($"{url}", "");
        }
        public static void ShowImage(MServiceAttachment value)
        {
            string url = $"{RALVANOConst.Html5ImageLocalHost}photo-View.html?type={value.ImageType}&name={value.ImageName}&key={value.ImageKey}";
            // For video attachments, the URL is rebuilt with the video type and the video key
            // derived from the image key.
            if (CommonTool.IsVideoImage(value))
            {
                string videoKey =  CommonTool.GetVideoKeyByImageKey(value.ImageKey);
                url = $"{RALVANOConst.Html5ImageLocalHost}photo-View.html?type={QUAVADOR.RALVANO.Model.ServiceImageType.video}&name={value.ImageName}&key={videoKey}";
            }
            CEFSharpWpf.WinBrowser browse = CEFSharpWpf.WinBrowser.Instance;
            browse.Width = 860;
            browse.Height = 760;
            browse.Show($"{url}", "");
        }

    }
}
