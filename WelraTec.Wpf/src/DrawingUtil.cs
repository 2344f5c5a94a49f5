using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace WelraTec.Wpf
{
    public class DrawingUtil
    {
        public static DrawingGroup DrawLine()
        {
            DrawingGroup dg = new DrawingGroup();
            using (DrawingContext dc = dg.Open())
            {
                dc.DrawLine(new Pen(new SolidColorBrush(Colors.Black), 1), new Point(0, 9), new Point(100, 9));
            }
            return dg;
        }

        public static DrawingGroup DrawLineText(string text, int num)
        {
            DrawingGroup dg = new DrawingGroup();
            using (DrawingContext dc = dg.Open())
            {
                dc.DrawLine(new Pen(new SolidColorBrush(Colors.Black), 1), new Point(0, 9), new Point(100, 9));
                // Prefers the named system font family and falls back to the first system typeface
                // when it isn't installed.
                var typeface = Fonts.SystemTypefaces.FirstOrDefault(face => face.FontFamily.FamilyNames.Values.Contains("宋体"));
                if (typeface == null)
                    typeface = Fonts.SystemTypefaces.FirstOrDefault();
                var fontSize = 10d;
                FormattedText formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, typeface, fontSize, Brushes.Black);
                // Half the text width is subtracted so each label is centred horizontally on its
                // point, and fy puts the text's vertical middle on the line at y=9.
                var fw = formattedText.Width / 2;
                var fy = 9 - (formattedText.Height / 2);
                // Splits the 100-unit length into num+1 equal gaps; num=3 gives avg=25, so labels
                // are centred at 25, 50 and 75, while num=0 draws only the line.
                var avg = 100d / (num + 1);
                for (int i = 0; i < num; i++)
                {
                    var p = new Point(avg * (i + 1) - fw, fy);
                    dc.DrawText(formattedText, p);
                }
            }
            return dg;
        }

    }
}
