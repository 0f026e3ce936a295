/*
 * Groups validators so they can be run together and read as one result. Validate runs each one in
 * the order it was added. IsValid is true only when every validator's stored result is true, so it
 * reflects the most recent Validate calls, and an empty collection counts as valid.
 */
using System.Collections.Generic;

namespace LiveChat.ToolKit
{
    public class ValidatorCollection
    {
        private List<IValidator> validators;

        public ValidatorCollection()
        {
            validators = new List<IValidator>();
        }

        public bool IsValid
        {
            get
            {
                if (validators != null)
                {
                    foreach (IValidator validator in validators)
                    {
                        // Reads each validator's stored result without running it again, and stops
                        // at the first one that is false.
                        if (validator.IsValid == false)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public void Validate()
        {
            if (validators != null)
            {
                foreach (IValidator validator in validators)
                {
                    validator.Validate();
                }
            }
        }

        public void Add(IValidator item)
        {
            // Duplicates are allowed. A null item is accepted here but would throw later in
            // Validate or IsValid.
            validators.Add(item);
        }
        public void Remove(IValidator item)
        {
            // Removes only the first occurrence of the item.
            validators.Remove(item);
        }
        public void Clear()
        {
            validators.Clear();
        }
    }
}
