using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 离线消息的前景色: 未回复为红色, 已回复为灰色
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Brush))]
    public class UnrepliedColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            bool replied = false;
            try
            {
                replied = System.Convert.ToBoolean(value);
            }
            catch (Exception)
            {
            }
            return replied ? new SolidColorBrush(Color.FromRgb(101, 101, 101)) : new SolidColorBrush(Colors.Red);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
