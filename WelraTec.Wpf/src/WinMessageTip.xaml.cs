/*
 * Dialog window behind MessageTip. The constructor creates one Button per TipButtonItem in
 * StackButtons, handles every button Click as it bubbles up to the window, and binds Copy to put
 * the message text on the clipboard. Clicking a button stores its item's Flag and sets
 * DialogResult true, which closes the dialog; MessageTip reads Flag afterwards. While
 * DisableUseClose is true, Loaded hooks Closing to cancel any close not caused by a button and
 * passes the window handle to WindowsApi.CloseButton.Disable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


namespace WelraTec.Wpf
{
    public partial class WinMessageTip : Window
    {
        public WinMessageTip(List<TipButtonItem> items)
        {
            this.InitializeComponent();
            // Default is true; MessageTip sets it to false before showing when a Cancel-flagged
            // button exists. It is read in Loaded and in Closing.
            DisableUseClose = true;
            ShowInTaskbar = false;
            // A single window-level handler covers every generated button; e.Source identifies the
            // clicked one.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.Button_Click));
            items.ForEach(item=>StackButtons.Children.Add(CreateButton(item)));
            Loaded += WinMessageTip_Loaded;
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, (s, e) =>
            {
                Clipboard.SetDataObject(Message);
            }));
        }

        private void WinMessageTip_Loaded(object sender, RoutedEventArgs e)
        {
            if (DisableUseClose)
            {
                DisableClose();
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn =e.Source as Button;
            if (btn == null)
                return;
            // Tag holds the TipButtonItem set in CreateButton; a Button without one yields Flag 0.
            var item = btn.Tag as TipButtonItem;
            try
            {
                if (item == null)
                {
                    this.Flag = 0;
                }
                else
                {
                    Flag = Convert.ToInt32(item.Flag);
                }
            }
            catch (Exception)
            {
                this.Flag = 0;
            }

            // Setting DialogResult true closes the modal dialog and makes ShowDialog return true,
            // which the Closing check lets through.
            this.DialogResult = true;
        }

        internal bool DisableUseClose { get; set; }

        public int Flag { get; private set; }

        public string Message
        {
            get { return TxtMessage.Text; }
            set { TxtMessage.Text = value; }
        }

        /// <summary>
        /// Each button gets minimum sizing, side margins and its item in Tag, so Button_Click can
        /// read the Flag back.
        /// </summary>
        private Button CreateButton(TipButtonItem item)
        {
            var btn = new Button();
            btn.MinWidth =60;
            btn.MinHeight = 23;
            btn.Margin = new Thickness(10,0,10,0);
            btn.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            btn.Content = item.Content;
            btn.IsDefault = item.IsDefault;
            btn.IsCancel = item.IsCancel;
            if (item.ContentTemplate != null)
            {
                btn.ContentTemplate = item.ContentTemplate;
            }
            btn.Tag = item;
            return btn;
        }

        private void DisableClose()
        {
            this.Closing += this.WinMessageTip_Closing;
            var hwwi = new System.Windows.Interop.WindowInteropHelper(this);
            var handler = hwwi.EnsureHandle();
            var hwnd = handler.ToInt32();
            WindowsApi.CloseButton.Disable(hwnd);
        }

        void WinMessageTip_Closing(object sender, CancelEventArgs e)
        {
            // Cancels any close attempted while closing is disabled, unless a button has already
            // set DialogResult to true.
            if (this.DisableUseClose && DialogResult != true)
            {
                e.Cancel = true;
            }
        }
    }
}
