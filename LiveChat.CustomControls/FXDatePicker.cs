using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// A date picker whose texts follow the client language: the text shown while no date is
    /// chosen, the calendar button's tip and the calendar's day and month names.
    /// </summary>
    public class FXDatePicker : DatePicker
    {
        static readonly string[] cultures = { "zh-CN", "zh-TW", "en-US" };

        public FXDatePicker()
        {
            Loaded += delegate
            {
                UpdateNullTextByLang();
                UpdateButtonTextByLang();
            };
        }

        public DateTime? SelectedDateTime
        {
            get { return SelectedDate; }
            set { SelectedDate = value; }
        }

        /// <summary>
        /// The earliest date to search from when none is chosen.
        /// </summary>
        public DateTime MinDate
        {
            get { return DisplayDateStart ?? new DateTime(1900, 1, 1); }
        }

        /// <summary>
        /// The latest date to search to when none is chosen.
        /// </summary>
        public DateTime MaxDate
        {
            get { return DisplayDateEnd ?? DateTime.Today.AddDays(1); }
        }

        public void UpdateNullTextByLang()
        {
            ApplyTemplate();
            DatePickerTextBox textBox = GetTemplateChild("PART_TextBox") as DatePickerTextBox;
            if (textBox != null)
            {
                textBox.ApplyTemplate();
                ContentControl watermark = textBox.Template.FindName("PART_Watermark", textBox) as ContentControl;
                if (watermark != null)
                {
                    watermark.Content = LCUserLanguage.GetDynamicString("FXDatePicker_NullText");
                }
            }
        }

        public void UpdateButtonTextByLang()
        {
            ApplyTemplate();
            Button button = GetTemplateChild("PART_Button") as Button;
            if (button != null)
            {
                button.ToolTip = LCUserLanguage.GetDynamicString("FXDatePicker_Button");
            }
        }

        public void UpdateDayAndMonthName()
        {
            int language = LCUserLanguage.ClientLanguage;
            string culture = cultures[language >= 0 && language < cultures.Length ? language : 2];
            Language = XmlLanguage.GetLanguage(culture);
            UpdateNullTextByLang();
        }
    }
}
