/*
 * Checks that text parses as a double and lies between Min and Max inclusive; parse failures
 * return an invalid result carrying the exception message.
 */
using System;
using System.Windows.Controls;
using System.Globalization;

namespace LiveChat.UserControls
{
    public class DoubleRangeRule : ValidationRule
    {
        public double Min { get;set; }
        public double Max { get;set; }
        

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double result = 0;
              try
              {
                  // Empty text skips parsing and leaves result at 0, so with Min 1 and Max 10 an
                  // empty box fails the range check.
                  if (((string)value).Length > 0)
                      result = Double.Parse((String)value);
              }
              catch(Exception ex) 
              {
                  return new ValidationResult(false, "Illegal characters or " + ex.Message);
              }
              if ((result < Min) || (result > Max))
              {
                  return new ValidationResult(false, "Please enter value in the range: "+Min+" - "+Max+".");
              }
              return new ValidationResult(true, null);
        }
    }
}
