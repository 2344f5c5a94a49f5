/*
 * Kinds of equipment photo and video, named by view such as nameplate, front or back.
 */
namespace QUAVADOR.RALVANO.Model
{
    enum ServiceImageNameType
    {
        带二维码的设备近景照片,
        铭牌照片,
        设备正面照片,
        设备左侧照片,
        设备右侧照片,
        设备背面照片,
        带二维码的设备远景照片,
        其他照片,
        视频资料
    }
}
