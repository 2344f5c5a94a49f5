/*
 * Holds one Model.MISpace as a checkable list item with an optional group name, deriving a display
 * name when none is set.
 */
namespace QUAVADOR.RALVANO.WinView.Space
{
   public class ServerSpace : ModelBase
    {
        private string m_Name;

        private bool m_ischecked;
        public string Name {
            get {
                // Empty name with a Space set yields "LocalName-LocalId-BimID"; empty without a
                // Space returns the stored value.
                if (string.IsNullOrEmpty(m_Name) && Space != null)
                    return string.Format("{0}-{1}-{2}", Space.LocalName, Space.LocalId,Space.BimID);
                else
                    return m_Name;
            }
            set { SetProperty(ref m_Name, value); }
        }
       public Model.MISpace Space { get; set; }
       public bool IsChecked { get => m_ischecked; 
           set {
                SetProperty(ref m_ischecked, value);
            }
        }
       public string GroupName { get; set; }
    }
}
