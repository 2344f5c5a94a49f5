/*
 * Crops a bitmap to the largest square centred on it.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelraTec.Wpf
{
    public static class ImageUtil
    {
        public static ImageSource GetCenterCropped(BitmapSource source)
        {
            // 取图片源的中心正方形部分
            var bitmapSource = source;
            // Width and Height are in device-independent units of 1/96 inch. Multiplying by DPI/96
            // gives pixels.
            var Width = bitmapSource.Width / 96 * bitmapSource.DpiX;
            var Height = bitmapSource.Height / 96 * bitmapSource.DpiY;
            var m_area = Math.Min(Width, Height);
            // Example: a 200x100 pixel image gives a side of 100. The crop then starts at (50, 0)
            // with a size of 99x99, because one pixel is taken off each side.
            var area = new System.Windows.Int32Rect((int)((Width - m_area) / 2), (int)((Height - m_area) / 2), (int)m_area - 1, (int)m_area - 1);
            var croppedBitmapSource = new CroppedBitmap(bitmapSource, area);
            return croppedBitmapSource;
        }
    }
}
