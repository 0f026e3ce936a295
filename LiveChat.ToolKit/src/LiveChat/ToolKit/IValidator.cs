namespace LiveChat.ToolKit
{
    public interface IValidator
    {

        /// <summary>
        /// Gets a value indicating whether the value that is being validated is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        bool IsValid { get; }
        /// <summary>
        /// Gets or sets the value to validate.
        /// </summary>
        /// <value>The value to validate.</value>
        string ValueToValidate { get; set; }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        void Validate();
    }
}
