/*
 * Message-box replacement that shows a WinMessageTip dialog. The MessageBoxButton overloads turn
 * the standard button sets into TipButtonItem lists through CreateButtons, give each Flag a
 * MessageBoxResult number, and cast the int result back to MessageBoxResult. The list-based Show
 * does the work: it sets the owner, decides whether the window may be closed without pressing a
 * button, shows the dialog modally and returns the clicked button's Flag. Custom lists may use any
 * Flag numbers; the int result is then read directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 信息提示框
    /// </summary>
    public static class MessageTip
    {
        #region 静态成员

        /// <summary>
        /// Caption used by overloads that receive none.
        /// </summary>
        private const string DefaultCaption = "提示";

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return (MessageBoxResult)Show(null, messageBoxText, caption, CreateButtons(button));
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return (MessageBoxResult)Show(null, messageBoxText, caption, CreateButtons(MessageBoxButton.OK));
        }

        public static MessageBoxResult Show(string messageBoxText)
        {
            return (MessageBoxResult)Show(null, messageBoxText, DefaultCaption, CreateButtons(MessageBoxButton.OK));
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            return (MessageBoxResult)Show(owner, messageBoxText, caption, CreateButtons(button));
        }


        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return (MessageBoxResult)Show(owner, messageBoxText, caption, CreateButtons(MessageBoxButton.OK));
        }

        /// <summary>
        /// 使用标题为当前owner的title
        /// </summary>
        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            // Falls back to the default caption when there is no owner or its title is empty.
            string caption = DefaultCaption;
            if (owner != null && !string.IsNullOrEmpty(owner.Title))
                caption = owner.Title;
            return (MessageBoxResult)Show(owner, messageBoxText, caption, CreateButtons(MessageBoxButton.OK));
        }

        public static int Show(Window owner, string messageBoxText, string caption, List<TipButtonItem> buttonItems)
        {
            // A null or empty list shows nothing and returns -1.
            if (buttonItems == null || !buttonItems.Any())
                return -1;
            var win = new WinMessageTip(buttonItems);
            win.Title = caption;
            if (owner != null)
            {
                win.Owner = owner;
            }
            else
            {
                // Without an owner, the process's main window handle becomes the native owner.
                // EnsureHandle creates the dialog's HWND before the owner is assigned, and a zero
                // handle means no main window, so no owner is set.
                System.IntPtr owner1 = Process.GetCurrentProcess().MainWindowHandle;
                if (owner1 != System.IntPtr.Zero)
                {
                    var owner1WindowInteropHelper = new WindowInteropHelper(win);
                    owner1WindowInteropHelper.EnsureHandle();
                    owner1WindowInteropHelper.Owner = owner1;
                }
            }
            win.Message = messageBoxText ?? string.Empty;
            // Only a list containing a Cancel-flagged button allows closing from the title bar.
            // Otherwise DisableUseClose stays true from the constructor, and the dialog closes
            // only through a button. It is set before ShowDialog because the Loaded handler reads
            // it.
            if (buttonItems.Any(i => i.Flag == (int)MessageBoxResult.Cancel))
            {
                win.DisableUseClose = false;
            }
            var result = win.ShowDialog();
            // Only Button_Click sets DialogResult true; any other way of closing, such as the
            // title-bar close when allowed, reports Cancel.
            if (result != null && result.Value)
            {
                return win.Flag;
            }
            return (int)MessageBoxResult.Cancel;
        }

        /// <summary>
        /// The first button of each set is the default (Enter). The Cancel button takes the
        /// IsCancel role, or No does for YesNo. An unlisted value returns an empty list, which Show
        /// answers with -1.
        /// </summary>
        static List<TipButtonItem> CreateButtons(MessageBoxButton button)
        {
            List<TipButtonItem> items = new List<TipButtonItem>();
            switch (button)
            {
                case MessageBoxButton.OK:
                    {
                        items.Add(new TipButtonItem { Content = "确定", Flag = (int)(MessageBoxResult.OK), IsDefault = true });
                    }
                    break;
                case MessageBoxButton.OKCancel:
                    {
                        items.Add(new TipButtonItem { Content = "确定", Flag = (int)MessageBoxResult.OK, IsDefault = true });
                        items.Add(new TipButtonItem { Content = "取消", Flag = (int)MessageBoxResult.Cancel, IsCancel = true });
                    }
                    break;
                case MessageBoxButton.YesNoCancel:
                    {
                        items.Add(new TipButtonItem { Content = "是", Flag = (int)(MessageBoxResult.Yes), IsDefault = true });
                        items.Add(new TipButtonItem { Content = "否", Flag = (int)(MessageBoxResult.No) });
                        items.Add(new TipButtonItem { Content = "取消", Flag = (int)MessageBoxResult.Cancel, IsCancel = true });
                    }
                    break;
                case MessageBoxButton.YesNo:
                    {
                        items.Add(new TipButtonItem { Content = "是", Flag = (int)(MessageBoxResult.Yes), IsDefault = true });
                        items.Add(new TipButtonItem { Content = "否", Flag = (int)(MessageBoxResult.No), IsCancel = true });
                    }
                    break;
            }
            return items;
        }
        #endregion
    }
}
