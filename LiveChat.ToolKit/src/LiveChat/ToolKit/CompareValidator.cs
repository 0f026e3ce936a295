/*
 * Checks whether one string equals another. Validate stores the result and IsValid only reports
 * it, so IsValid stays false until Validate has run.
 */
using System;

namespace LiveChat.ToolKit
{
    public class CompareValidator : IValidator
    {
        private string valueToCompare;
        public string ValueToCompare
        {
            get { return valueToCompare; }
            set { valueToCompare = value; }
        }
        public CompareValidator(string valueToValidate, string valueToCompare)
        {
            ValueToValidate = valueToValidate;
            ValueToCompare = valueToCompare;
        }

        #region IValidator 成员
        private bool isValid;
        public bool IsValid
        {
            get
            {
                return isValid;
            }
        }

        private string valueToValidate;
        public string ValueToValidate
        {
            get
            {
                return valueToValidate;
            }
            set
            {
                valueToValidate = value;
            }
        }

        public void Validate()
        {
            // This is an ordinal, case-sensitive comparison. A null ValueToValidate throws here,
            // while a null ValueToCompare just gives false.
            isValid = ValueToValidate.Equals(ValueToCompare);
        }
        #endregion
    }
}
