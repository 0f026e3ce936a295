/*
 * Replaces every access_token parameter value in a string with three asterisks.
 */
using System;
using System.Text.RegularExpressions;

namespace TalveRa
{
    internal class CommonHelper
    {
        public static string MaskToken(string input)
        {
            // The value match stops at "&", so "access_token=abc&x=1" becomes
            // "access_token=***&x=1".
            Regex regex = new Regex("access_token=[^&]*");
            return regex.Replace(input, "access_token=***");
        }
    }
}
