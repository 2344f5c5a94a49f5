/*
 * Chooses the item template for the picture list by runtime type. It returns the add template for
 * the MServiceImageAdd placeholder, the modify template for MServiceImageModify entries, and null
 * for any other item.
 */
using System.Windows;
using System.Windows.Controls;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMainten
{
     /// <summary>
    /// 照片界面不同类型照片的展示
    /// </summary>
    public class ServiceImageTemplateSelector :DataTemplateSelector
    {
        /// <summary>
        /// A template left unset stays null, so SelectTemplate also returns null for that item
        /// type.
        /// </summary>
        private DataTemplate m_ImageAddTemplate;
        private DataTemplate m_ImageModifyTemplate;

        public DataTemplate ImageAddTemplate
        { get { return m_ImageAddTemplate; } set { m_ImageAddTemplate = value; } }

        public DataTemplate ImageModifyTemplate
        { get { return m_ImageModifyTemplate; } set { m_ImageModifyTemplate = value; } }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is MServiceImageAdd)
            {
                return this.ImageAddTemplate;
            }
            else if (item is MServiceImageModify)
            {
                return this.ImageModifyTemplate;
            }

            return null;
        }
    }
}
