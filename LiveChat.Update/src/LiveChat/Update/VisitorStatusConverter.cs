/*
 * Maps a visitor status code, supplied by a WPF binding as any object whose text is an integer, to
 * a fixed Chinese label through a switch. Convert parses the value's string form and passes the
 * integer to GetVisitorStatusText. No state is kept between calls.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LiveChat.Update
{
    /// <summary>
    /// 将int类型编码转为等价字符串的转化器
    /// 示例: 
    ///     将状态码为1转化为字符串"浏览网页"
    ///     visitorStatus.Convert(1) = "浏览网页"
    /// 未知状态码返回"未知"，转换出错时返回空字符串
    /// </summary>
    [ValueConversion(typeof(int), typeof(string))]
    public class VisitorStatusConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                int i = 0;
                // A null value throws here and the catch returns an empty string; text that is not
                // a plain integer, such as "1.0" or "abc", leaves i at 0, which maps to "未知".
                if (!int.TryParse(value.ToString(), out i))
                {
                    i = 0;
                }

                return GetVisitorStatusText(i);
            }
            catch
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way only: a binding that writes back to the source gets this
            // exception.
            throw new NotImplementedException();
        }

        #endregion

        private string GetVisitorStatusText(int statusId)
        {
            string s = string.Empty;

            // Only codes 1 to 11 have labels; 0, negatives and larger codes fall to default, so 12
            // gives "未知".
            switch (statusId)
            {
                case 1:
                    s = "浏览网页";
                    break;
                case 2:
                    s = "已邀请";
                    break;
                case 3:
                    s = "等待对话";
                    break;
                case 4:
                    s = "转移对话";
                    break;
                case 5:
                    s = "已转移对话";
                    break;
                case 6:
                    s = "聊天中";
                    break;
                case 7:
                    s = "离线";
                    break;
                case 8:
                    s = "黑名单";
                    break;
                case 9:
                    s = "请求中";
                    break;
                case 10:
                    s = "离开";
                    break;
                case 11:
                    s = "勿扰";
                    break;
                default:
                    s = "未知";
                    break;
            }

            return s;
        }
    }
}
