using System;
using System.Globalization;
using System.Windows.Data;

namespace LiveChat.UserControls
{
    [ValueConversion(typeof(decimal), typeof(string))]
    public class SatisfiedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                string temp = System.Convert.ToString(value, CultureInfo.InvariantCulture);
                double totalRate = 0.0;
                double evaluation = 0.0;
                double evaluationPercent = 0.0;
                // Appending "." ensures ret[1] exists even for a whole number, so an input of 85
                // becomes rate 85.00 with count 0 and shows "0(85%)".
                string[] ret = (temp + ".").Split(new char[] { '.' });
                // The first two fraction digits stay with the integer part as the rate. The
                // remaining digits, zero-padded to eight, become a separate count. For example,
                // 12.3405 gives rate 12.34 and count 5000000, shown as "617000(12%)".
                totalRate = System.Convert.ToDouble(ret[0] + "." + ret[1].PadRight(10, '0').Substring(0, 2), CultureInfo.InvariantCulture);
                evaluation = System.Convert.ToDouble(ret[1].PadRight(10, '0').Substring(2), CultureInfo.InvariantCulture);
                if (evaluation.ToString("0") != "0")
                {
                    evaluationPercent = (totalRate / 100) * evaluation;
                }
                return evaluationPercent.ToString("0") + "(" + totalRate.ToString("0") + "%)";
            }
            catch (Exception)
            {
                // Any input that fails to parse shows as zero.
                return 0 + "(0%)";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Only source-to-target conversion is supported.
            throw new NotImplementedException();
        }
    }
}
