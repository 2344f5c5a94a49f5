/*
 * Models an attachment by file-service key, display name and type, optionally with the record it
 * belongs to. The key and name notify bound views when they change.
 */
using QUAVADOR.DotNetUtils.WPF;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 台账的附件：图片、视频或文件，按键存放在文件服务上
    /// </summary>
    public class MServiceAttachment : BaseViewModelStub
    {
        private string m_ImageKey;
        private string m_ImageName;

        /// <summary>
        /// Fields are written directly, so building an attachment raises no change notifications.
        /// </summary>
        public MServiceAttachment(string key, string name, ServiceImageType type)
        {
            m_ImageKey = key;
            m_ImageName = name;
            ImageType = type;
        }

        public string ImageKey
        {
            get { return m_ImageKey; }
            set { m_ImageKey = value; NotifyPropertyChanged(nameof(ImageKey)); }
        }

        public string ImageName
        {
            get { return m_ImageName; }
            set { m_ImageName = value; NotifyPropertyChanged(nameof(ImageName)); }
        }

        /// <summary>
        /// Set once here and not change-notified, unlike the key and name.
        /// </summary>
        public ServiceImageType ImageType { get; set; }

        /// <summary>
        /// 附件所属的台账
        /// </summary>
        public MRevitEquipBase MRevitEquip { get; set; }

        public override string ToString()
        {
            // The display text is the attachment name and may be null.
            return ImageName;
        }
    }
}
