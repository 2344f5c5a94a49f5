namespace WPG.UserControls
{
    /// <summary>
    /// The value as link text that runs the row's ItemClickAction.
    /// </summary>
    public class UcHyperlink : PropertyEditor
    {
        public UcHyperlink() : base(link: true, button: false)
        {
        }
    }
}
