using System.Diagnostics;
using System.IO;

namespace QUAVADOR.DotNetUtils
{
    public static class VideoConverter
    {
        /// <summary>
        /// Starts ffmpeg (beside the program, else on the PATH) writing the first frame of the video
        /// to a .jpg beside it and returns that path at once; the file appears when ffmpeg is done.
        /// </summary>
        public static string GetVedioImage(string videoPath)
        {
            var imagePath = Path.ChangeExtension(videoPath, ".jpg");
            var ffmpeg = Path.Combine(AppBaseInfo.AppRunPath, "ffmpeg.exe");
            if (!File.Exists(ffmpeg)) ffmpeg = "ffmpeg";
            var info = new ProcessStartInfo(ffmpeg, $"-y -i \"{videoPath}\" -frames:v 1 \"{imagePath}\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            Process.Start(info);
            return imagePath;
        }
    }
}
