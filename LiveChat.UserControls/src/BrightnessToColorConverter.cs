/*
 * Converts a byte into white with that byte as alpha, for one-way bindings only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;


namespace LiveChat.UserControls
{
    public class BrightnessToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                       System.Globalization.CultureInfo culture)
               {
                   // The value must be a boxed byte; unboxing any other type throws. For example,
                   // 128 gives #80FFFFFF.
                   byte targetvalue = (byte)value;
                   
                   return System.Windows.Media.Color.FromArgb(targetvalue, 255, 255, 255);
                        
               }

        public object ConvertBack(object value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
               {
                   throw new NotSupportedException();
               }
    }
    
}
