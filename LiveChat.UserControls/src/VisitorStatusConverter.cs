/*
 * Turns a visitor status code into localized text. The code selects a VisitorStatus_ resource key,
 * which is looked up through LCUserLanguage.GetDynamicString. The bound value is parsed from its
 * string form, so ints and numeric strings both work. Text that does not parse becomes 0, and 0 or
 * any code outside 1 to 11 maps to the unknown-status key.
 */
using LiveChat.CustomControls;
using System;
using System.Globalization;
using System.Windows.Data;

namespace LiveChat.UserControls
{
    [ValueConversion(typeof(int), typeof(string))]
    public class VisitorStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
    CultureInfo culture)
        {
            try
            {
                int statusId = 0;
                // Parsing value.ToString() lets an int 6 and the string "6" both give 6. Text such
                // as "6.0" or "abc" fails to parse and becomes 0.
                if (!int.TryParse(value.ToString(), out statusId))
                {
                    statusId = 0;
                }
                return GetVisitorStatusText(statusId);
            }
            catch
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private string GetVisitorStatusText(int statusId)
        {
            string statusString = string.Empty;
            // Codes 1 to 11 each have their own resource key.
            switch (statusId)
            {
                case 1:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_ViewPage");
                    break;
                case 2:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_Invite");
                    break;
                case 3:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_WaitChat");
                    break;
                case 4:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_TransferChat");
                    break;
                case 5:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_ChatTransfered");
                    break;
                case 6:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_Chating");
                    break;
                case 7:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_Offline");
                    break;
                case 8:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_Blacklist");
                    break;
                case 9:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_Request");
                    break;
                case 10:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_Away");
                    break;
                case 11:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_Busy");
                    break;
                // Reached by 0 from failed parsing as well as by any code outside 1 to 11.
                default:
                    statusString = LCUserLanguage.GetDynamicString("VisitorStatus_Unknow");
                    break;
            }

            return statusString;
        }
    }
}
