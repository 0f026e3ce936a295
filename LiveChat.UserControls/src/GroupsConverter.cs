/*
 * Converts a comma-separated list of group keys into display text for a binding. Each key goes
 * through LCUser.GetLanguageStringForRead and the results are joined again with commas. A value
 * with no comma is looked up as one key. Only one-way conversion is supported.
 */
using LiveChat.Entities;
using System;
using System.Globalization;
using System.Windows.Data;

namespace LiveChat.UserControls
{
    [ValueConversion(typeof(string), typeof(string))]
    public class GroupsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // A null binding value shows as empty text instead of being looked up.
            if (value == null)
            {
                return "";
            }

            string strValues = value.ToString();
            string newValue = "";
            if (strValues.IndexOf(',') > -1)
            {
                // Split keeps empty pieces, so "a,,b" gives three lookups, the middle one of an
                // empty key.
                string[] groups = strValues.Split(new char[] { ',' });
                foreach (string groupName in groups)
                {
                    newValue += LCUser.GetLanguageStringForRead(groupName);
                    newValue += ",";
                }
                // Removes the comma added after the last group: "a,b" builds "A,B," and becomes
                // "A,B".
                if (newValue.Length > 0)
                    newValue = newValue.Substring(0, newValue.Length - 1);
            }
            else
            {
                newValue = LCUser.GetLanguageStringForRead(strValues);
            }
            return newValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
