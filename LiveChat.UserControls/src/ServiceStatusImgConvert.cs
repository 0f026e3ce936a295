/*
 * Two one-way converters map a logon status number to the pack URI of a status icon in this
 * assembly's Images folder. The first takes the number as the bound value. The second reads it
 * from the LogonStatus column of a bound DataRow. Both use one table: 1 online, 2 away, 3 and 4
 * busy, 5 offline, and any other number the logout icon. A null or non-row value, or any
 * conversion error, gives an empty string.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Data;

namespace LiveChat.UserControls
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class ServiceStatusImgByStatusIDConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    // Convert.ToInt32 accepts numeric types and numeric strings. "abc" throws a
                    // FormatException, which the catch turns into "".
                    int statusId = System.Convert.ToInt32(value);
                    switch (statusId)
                    {
                        case 1:
                            return "/LiveChat.UserControls;component/Images/Status_Online.png";
                        case 2:
                            return "/LiveChat.UserControls;component/Images/Status_Away.png";
                        case 3:
                            return "/LiveChat.UserControls;component/Images/Status_Busy.png";
                        // Codes 3 and 4 share the busy icon.
                        case 4:
                            return "/LiveChat.UserControls;component/Images/Status_Busy.png";
                        case 5:
                            return "/LiveChat.UserControls;component/Images/Status_Offiline.png";
                        // Covers 0, negative numbers and anything above 5.
                        default:
                            return "/LiveChat.UserControls;component/Images/Status.Logout.png";
                    }
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    [ValueConversion(typeof(bool), typeof(string))]
    public class ServiceStatusImgConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                // Anything that is not a DataRow, such as a DataRowView, gives null here and so an
                // empty string.
                DataRow dataRow = value as DataRow;
                if (dataRow != null)
                {
                    // A missing LogonStatus column or a DBNull value throws, which the catch turns
                    // into "".
                    int statusId = System.Convert.ToInt32(dataRow["LogonStatus"]);
                    switch (statusId)
                    {
                        case 1:
                            return "/LiveChat.UserControls;component/Images/Status_Online.png";
                        case 2:
                            return "/LiveChat.UserControls;component/Images/Status_Away.png";
                        case 3:
                            return "/LiveChat.UserControls;component/Images/Status_Busy.png";
                        case 4:
                            return "/LiveChat.UserControls;component/Images/Status_Busy.png";
                        case 5:
                            return "/LiveChat.UserControls;component/Images/Status_Offiline.png";
                        default:
                            return "/LiveChat.UserControls;component/Images/Status.Logout.png";
                    }
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
