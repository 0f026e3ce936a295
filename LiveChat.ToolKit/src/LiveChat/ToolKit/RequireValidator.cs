/*
 * Checks that a string holds something other than whitespace. One value can be checked through
 * Validate and IsValid, or several at once through DoValidation. IsValid stays false until
 * Validate has run.
 */
using System;

namespace LiveChat.ToolKit
{
    public class RequireValidator : IValidator
    {
        /// <summary>
        /// Only stored here; Validate never reads or sets it.
        /// </summary>
        private string errorMessage;
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public RequireValidator(string valueToValidator)
        {
            ValueToValidate = valueToValidator;
        }

        #region IValidator 成员
        private bool isValid;
        public bool IsValid
        {
            get { return isValid; }
        }

        private string valueToValidate;
        public string ValueToValidate
        {
            get { return valueToValidate; }
            set { valueToValidate = value; }
        }

        public void Validate()
        {
            // Null or empty fails.
            if (string.IsNullOrEmpty(valueToValidate))
            {
                isValid = false;
                return;
            }
            // Whitespace-only input such as "  " trims to empty and fails too.
            if (string.IsNullOrEmpty(valueToValidate.Trim()))
            {
                isValid = false;
                return;
            }
            isValid = true;
        }
        #endregion

        /// <summary>
        /// 集中验证
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool DoValidation(params string[] values)
        {
            // Stops at the first null, empty or whitespace-only value. Calling with no values
            // gives true, while passing a null array throws.
            foreach (string value in values)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }
                else
                {
                    if (string.IsNullOrEmpty(value.Trim()))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

    }
}
