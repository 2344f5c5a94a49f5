namespace WPG.UserControls
{
    /// <summary>
    /// The value as link text that opens the referenced record's dialog (ExtendClickAction).
    /// </summary>
    public class UcReferenceFM : PropertyEditor
    {
        public UcReferenceFM() : base(link: true, button: false)
        {
        }
    }
}
