/*
 * Keeps the top corners of a CornerRadius and zeroes the bottom ones; only one-way conversion is
 * supported.
 */
using System;
using System.Windows;
namespace LiveChat.UserControls
{
    public class HighlightCornerRadiusConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {     
            // CornerRadius is a struct, so the caller's value is unchanged; (4,4,4,4) becomes
            // (4,4,0,0).
            CornerRadius cornerradius = (CornerRadius)value;
            cornerradius.BottomLeft = 0.0D;
            cornerradius.BottomRight = 0.0D;
            return cornerradius;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
