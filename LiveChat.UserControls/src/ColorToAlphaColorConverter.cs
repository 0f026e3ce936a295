/*
 * Takes a SolidColorBrush's color and replaces its alpha with the byte in the converter parameter;
 * a null value gives black.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;


namespace LiveChat.UserControls
{
    public class ColorToAlphaColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                       System.Globalization.CultureInfo culture)
        {
            SolidColorBrush scb = (SolidColorBrush)value;
            if (scb != null)
            {
                Color newcolor = scb.Color;
                // Color is a struct, so only the local copy changes and the source brush keeps its
                // color. A parameter of "64" gives that color at alpha 64.
                newcolor.A = byte.Parse(parameter.ToString());
                return newcolor;
            }
            // Returned when the bound value is null.
            return Colors.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    
}
