/*
 * Extends MRevitEquipBase with a Name property whose setter only stores the value and raises no
 * change notification.
 */
namespace QUAVADOR.RALVANO.Model
{
    public class MRevitEquipBaseNull : MRevitEquipBase
    {
        private string m_Name;
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {

                m_Name = value;
            
            }
        }
    }
}
