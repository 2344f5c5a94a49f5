using QUAVADOR.RALVANO.WinView.Space;
using System;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitUtils=QUAVADOR.RevitUtils.Utils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RevitUtils.Windows;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI.Selection;

namespace QUAVADOR.RALVANO.WinView.Space
{
    /// <summary>
    /// 确认对话框
    /// </summary>
    /// <seealso cref="QUAVADOR.RevitUtils.Windows.WinBase" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public partial class WinConfirm : QUAVADOR.RevitUtils.Windows.WinBase
    {
        /// <summary>
        /// Gets or sets the t title.
        /// </summary>
        /// <value>
        /// The t title.
        /// </value>
        public string TTitle { get; set; }
        /// <summary>
        /// Gets or sets the button sure.
        /// </summary>
        /// <value>
        /// The button sure.
        /// </value>
        public string BtnSure { get; set; } = "确定";
        /// <summary>
        /// Gets or sets the button cancel.
        /// </summary>
        /// <value>
        /// The button cancel.
        /// </value>
        public string BtnCancel { get; set; } = "取消";
        /// <summary>
        /// Gets or sets the show message.
        /// </summary>
        /// <value>
        /// The show message.
        /// </value>
        public string ShowMessage { get; set; } = "取消";
        /// <summary>
        /// Gets or sets the sure action.
        /// </summary>
        /// <value>
        /// The sure action.
        /// </value>
        public Action SureAction { get; set; }
        /// <summary>
        /// Gets or sets the cancel action.
        /// </summary>
        /// <value>
        /// The cancel action.
        /// </value>
        public Action CancelAction { get; set; }
        public WinConfirm()
        {
            this.InitializeComponent();
            // Bindings resolve against the window's own properties. These raise no change
            // notification, so a value changed after a binding has read it is not shown.
            DataContext = this;
        }
        /// <summary>
        /// Handles the Click event of the btnSure control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            // The action runs before the dialog closes. If it throws, DialogResult is not set and
            // the window stays open. Setting DialogResult throws unless the window was shown with
            // ShowDialog.
            SureAction?.Invoke();
            DialogResult = true;
        }
        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Runs only from this button. Closing by the title bar skips CancelAction.
            CancelAction?.Invoke();
            DialogResult = false;
        }
    }
}
