/*
 * Media kinds for service images: still, panorama, image with video, video, file, working.
 */
namespace QUAVADOR.RALVANO.Model
{
    public enum ServiceImageType
    {
        image,
        panorama,
        image_video,
        video,
        file,
        working
    }
}
