/*
 * Warns that a given number of information points have no value and that their alternative values
 * will be discarded.
 */
using System.Windows;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.ModeInfoEdit
{
    /// <summary>
    /// WinPointMergeTip.xaml 的交互逻辑
    /// </summary>
    public partial class WinPointMergeTip : WinBase
	{
		public WinPointMergeTip()
		{
			InitializeComponent();
		}

	    private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
	    {
	        this.DialogResult = true;
	    }

	    public bool Show(int count)
	    {
	        this.txtSubTip.Text = $"还有{count}个信息点未设定值！\r\n关联选中模型完成后，备选值会被舍弃，后续您只能重新人工填写这些信息点，确定吗？ ";
	        // The nullable ShowDialog result counts as accepted only when it is true, so closing
	        // the dialog any other way returns false.
	        return this.ShowDialog() == true;
	    }
	}
}
