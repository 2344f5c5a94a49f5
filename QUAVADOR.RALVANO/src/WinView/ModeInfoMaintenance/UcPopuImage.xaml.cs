/*
 * Shows one attachment image from a list, plus a popup that a button opens and closes. The button
 * is visible only while the pointer is over the hovered element. ImageList, ImageDisplay and
 * ImageCur are dependency properties so XAML can bind to them. Assigning ImageList through its
 * property also picks the list's first item for display.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// UcPopuImage.xaml 的交互逻辑
    /// </summary>
    public partial class UcPopuImage : UserControl
    {
        public UcPopuImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当前选中的附件
        /// </summary>
        public MServiceAttachment ImageCur
        {
            get { return (MServiceAttachment) GetValue(ImageCurProperty); }
            set { SetValue(ImageCurProperty, value); }
        }
        public static readonly DependencyProperty ImageCurProperty = DependencyProperty.Register(
            "ImageCur", typeof (MServiceAttachment), typeof (UcPopuImage));


        public ObservableCollection<MServiceAttachment> ImageList
        {
            get { return (ObservableCollection<MServiceAttachment>) GetValue(ImageListProperty); }
            set
            {
                SetValue(ImageListProperty, value);
                // This line runs only when code assigns through this property, because WPF
                // bindings and XAML call SetValue directly. An empty list leaves ImageDisplay
                // null, and a null list throws here.
                ImageDisplay = value.FirstOrDefault();
            }
        }
        public static readonly DependencyProperty ImageListProperty = DependencyProperty.Register(
            "ImageList", typeof (ObservableCollection<MServiceAttachment>), typeof (UcPopuImage));



        public MServiceAttachment ImageDisplay
        {
            get { return (MServiceAttachment) GetValue(ImageDisplayProperty); }
            set { SetValue(ImageDisplayProperty, value); }
        }
        public static readonly DependencyProperty ImageDisplayProperty = DependencyProperty.Register(
            "ImageDisplay", typeof(MServiceAttachment), typeof(UcPopuImage));


        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            btnMore.Visibility = Visibility.Visible;

        }

        private void UIElement_OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Hidden rather than Collapsed keeps the button's layout space, so nearby elements do
            // not shift as the pointer moves in and out.
            btnMore.Visibility = Visibility.Hidden;
        }

        private void BtnMore_OnClick(object sender, RoutedEventArgs e)
        {
            // Each click flips the popup's current open state, so a second click closes it.
            if (myPopup.IsOpen)
                myPopup.IsOpen = false;
            else
                myPopup.IsOpen = true;
        }
    }
}
