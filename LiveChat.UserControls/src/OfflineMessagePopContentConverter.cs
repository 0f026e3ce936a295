using System;
using System.Globalization;
using System.Windows.Data;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 离线消息内容转为悬停提示的文本 (换行标记转为换行)
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class OfflineMessagePopContentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }
            return value.ToString().Replace("<br/>", "\r\n").Replace("<br />", "\r\n").Replace("<br>", "\r\n").Trim();
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
