/*
 * Localizes a bound string through LCUser.GetLanguageStringForRead. The converter parameter "1",
 * "2" or "3" puts a localized knowledge content, title or author label and a line break in front
 * of the result. Only one-way conversion is supported.
 */
using LiveChat.CustomControls;
using LiveChat.Entities;
using System;
using System.Globalization;
using System.Windows.Data;

namespace LiveChat.UserControls
{
    [ValueConversion(typeof(string), typeof(string))]
    public class LanguageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            string p = "";
            // A null parameter leaves p empty, so the plain localized value is returned.
            if (parameter != null)
            {
                try
                {
                    p = parameter.ToString();
                }
                catch
                { }
            }
            switch (p)
            {
                case "1":
                    return LCUserLanguage.GetDynamicString("A_TipKnowledgeContent") + "\r\n" + LCUser.GetLanguageStringForRead(value.ToString());
                case "2":
                    return LCUserLanguage.GetDynamicString("A_TipKnowledgeTitle") + "\r\n" + LCUser.GetLanguageStringForRead(value.ToString());
                case "3":
                    return LCUserLanguage.GetDynamicString("A_TipKnowledgeAuthor") + "\r\n" + LCUser.GetLanguageStringForRead(value.ToString());
                default: break;
            }
            // Used for any parameter other than "1", "2" or "3", including none.
            return LCUser.GetLanguageStringForRead(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
