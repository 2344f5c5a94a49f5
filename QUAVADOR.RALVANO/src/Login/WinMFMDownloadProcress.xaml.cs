/*
 * Progress window for downloads. It shows the floor name and path, an overall (Cur/Count) counter,
 * and a percentage label that moves along the progress bar as Update is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace QUAVADOR.RALVANO.Login
{
    /// <summary>
    /// WinMFMDownloadProcress.xaml 的交互逻辑
    /// </summary>
    public partial class WinMFMDownloadProcress : Window
    {
        public WinMFMDownloadProcress()
        {
            InitializeComponent();
            // Centres the percent label on the bar's left edge, which is the 0% position.
            double left = Canvas.GetLeft(this.progressBar);
            var width = lblpresent.Width;
            Canvas.SetLeft(lblpresent, left - width / 2);
        }


        public string LabelFloorName
        {
            set { this.txtFloorName.Content = value; }
        }

        public string LabelPath
        {
            set { this.txtPath.Text = value; }
        }

        public int Count { get; set; }

        public int Cur { get; set; }
        //更新进度信息
        public void Update(double currentData)
        {
            // Cur and Count are only read here, so the caller sets them before each Update.
            this.lblpresent_Total.Content = $"({Cur}/{Count})";
            this.lblpresent.Content = currentData + "%";
            var width = this.progressBar.Width;
            var left = Canvas.GetLeft(this.progressBar);
            var width1 = lblpresent.Width;
            // Centres the label over the filled point. With bar left 20, width 300 and label width
            // 40, 50% gives 20 + 150 - 20 = 150.
            Canvas.SetLeft(lblpresent, left + width * (currentData / 100.0) - width1 / 2);
            // The bar value is queued through the dispatcher at Background priority and waited on,
            // while the labels above are set directly.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action<DependencyProperty, object>((db, value) => progressBar.SetValue(db, value)),
                System.Windows.Controls.Primitives.RangeBase.ValueProperty, Convert.ToDouble(currentData));
        }
    }
}
