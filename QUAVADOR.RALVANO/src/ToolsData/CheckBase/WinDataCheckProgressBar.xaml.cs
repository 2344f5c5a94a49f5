/*
 * Shows progress for a data check: callers get the window from Init with a heading and step count,
 * report steps with Update, append lines with UpdataLog and hide it with CloseExt. Every UI change
 * goes through the window's Dispatcher at Background priority.
 */
using Autodesk.Revit.UI;
using QUAVADOR.RevitUtils.Windows;
using System.Windows;
using System.Windows.Threading;

namespace QUAVADOR.RALVANO.ToolsData.CheckBase
{
    public partial class WinDataCheckProgressBar : WinBase
    {

        /// <summary>
        /// Private, so instances come only from Init.
        /// </summary>
        private WinDataCheckProgressBar()
        {
            InitializeComponent();
        }

        public double MaxValue
        {
            get { return myProgrssBar.Maximum; }
        }

        public static WinDataCheckProgressBar Init(string tip, int max)
        {
            var bar = new WinDataCheckProgressBar();
            bar.Dispatcher.Invoke(() =>
            {
                bar.myBigTip.Content = tip;
                bar.myProgrssBar.Maximum = max;
            }, DispatcherPriority.Background);
            // Runs after the maximum is set, so the counter reads 0/max from the start.
            bar.Update("数据准备中", 0);
            return bar;
        }

        public void UpdateBigTip(string tip)
        {
            Dispatcher.Invoke(() => { myBigTip.Content = tip; }, DispatcherPriority.Background);
        }

        public void Update(string tip, int cur)
        {
            // Built from the bar's maximum, e.g. cur 3 with max 10 gives "3/10".
            string labelTip = string.Format("{0}/{1}", cur, MaxValue);
            Dispatcher.Invoke(() => { myCurTip.Content = tip;
                myPercentTip.Content = labelTip; myProgrssBar.Value = cur; }, DispatcherPriority.Background);
        }

        public void CloseExt()
        {
            // Only collapses the window; the object stays usable.
            Dispatcher.Invoke(() => { this.Visibility = Visibility.Collapsed; }, DispatcherPriority.Background);
        }

        public void UpdataLog(string tip)
        {
             // The tip plus CRLF is appended to the existing log, then the caret moves past it and
             // the box scrolls so the newest line shows.
             string txt = myTraceLog.Text;
            txt += string.Format("{0}\r\n", tip); 
            Dispatcher.Invoke(() => { myTraceLog.Text = txt; myTraceLog.Focus();
                myTraceLog.Select(txt.Length, 0);  myTraceLog.ScrollToEnd(); }, DispatcherPriority.Background);
        }

    }
}
