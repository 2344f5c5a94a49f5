using System.Windows.Controls;
using System.Windows.Documents;

namespace QUAVADOR.DotNetUtils.WPF.UserControl
{
    /// <summary>
    /// A link for choosing a file; its Click (ButtonBase.Click) bubbles to the window, which shows the dialog.
    /// </summary>
    public class SelectFile_Hyperlink : System.Windows.Controls.UserControl
    {
        public SelectFile_Hyperlink()
        {
            Content = new TextBlock(new Hyperlink(new Run("选择路径")));
        }
    }
}
