namespace WPG.UserControls
{
    /// <summary>
    /// The nameplate row: link text that shows the photo (ItemClickAction) and a "..." button that
    /// picks an image file, puts its path into Value and runs ExtendClickAction to upload it.
    /// </summary>
    public class UcPopups_Nameplate : PropertyEditor
    {
        public UcPopups_Nameplate() : base(link: true, button: true, pickFile: true)
        {
        }
    }
}
