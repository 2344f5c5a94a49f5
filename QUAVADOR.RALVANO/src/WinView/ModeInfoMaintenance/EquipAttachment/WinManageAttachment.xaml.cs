
/*
 * A WinBase-derived window that keeps the MRevitEquipBase it was opened with.
 */
namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.EquipAttachment
{
    /// <summary>
    /// 设备附件对话框
    /// </summary>
    public partial class WinManageAttachment : QUAVADOR.RevitUtils.Windows.WinBase
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        public QUAVADOR.RALVANO.Model.MRevitEquipBase m_MEquipment { get; set; }

        public WinManageAttachment()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() builds the XAML content before the equipment is stored.
        /// </summary>
        public WinManageAttachment(QUAVADOR.RALVANO.Model.MRevitEquipBase equip) : this()
        {
            //初始化参数
            this.m_MEquipment = equip;
        }

    }
}
