namespace WPG.UserControls
{
    /// <summary>
    /// The value as text with a "..." button that opens the row's dialog (ExtendClickAction).
    /// </summary>
    public class UcPopups : PropertyEditor
    {
        public UcPopups() : base(link: false, button: true)
        {
        }
    }
}
