/*
 * Checks a string against a regular expression, either as a stored validator whose result IsValid
 * reports after Validate, or through one static call. Also defines Mail, the serializable set of
 * SMTP settings, addresses, content and attachment paths that MailPoster sends.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;
namespace LiveChat.ToolKit
{
    public class RegexValidator : IValidator
    {
        private string _expression;
        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }
        public RegexValidator(string valueToValidator, string expression)
        {
            ValueToValidate = valueToValidator;
            Expression = expression;
        }

        #region IValidator 成员

        private bool _isValid;
        public bool IsValid
        {
            get { return _isValid; }
        }

        private string _ValueToValidate;
        public string ValueToValidate
        {
            get { return _ValueToValidate; }
            set { _ValueToValidate = value; }
        }

        public void Validate()
        {
            // IsMatch succeeds if the pattern matches anywhere in the value, so "\d+" accepts
            // "ab1"; anchor the pattern with ^ and $ to test the whole string. A null value or a
            // null pattern throws.
            _isValid = Regex.IsMatch(ValueToValidate, Expression);
        }

        #endregion

        /// <summary>
        /// Gives the same test as Validate without keeping any state.
        /// </summary>
        public static bool DoValidate(string value,string exp)
        {
            return Regex.IsMatch(value, exp);
        }
    }

    /// <summary>
    /// Holds the data for one mail. MailPoster reads SmtpServer as "host" or "host:port", sends one
    /// message per entry in To, and uses UserName and UserPassword only when it retries over SSL.
    /// </summary>
    [Serializable]
    public class Mail
    {
        private string smtpServer;
        private string userName;
        private string userPassword;
        private string from;
        private string[] to;
        private string subject;
        private string body;
        private bool isBodyHtml;

        private Encoding encoding;

        /// <summary>
        /// Null means no attachments. Each entry is a file path that MailPoster opens.
        /// </summary>
        private string[] attachments = null;

        /// <summary>
        /// Leaves every field null or false, including Encoding.
        /// </summary>
        public Mail() { }
        /// <summary>
        /// The shorter constructors chain down to the full one with these defaults: no attachments,
        /// a plain-text body and Encoding.Default.
        /// </summary>
        public Mail(string smtpServer, string userName, string userPassword, string from, string[] to, string subject, string body)
            : this(smtpServer, userName, userPassword, from, to, subject, body, null) { }
        public Mail(string smtpServer, string userName, string userPassword, string from, string[] to, string subject, string body,
            string[] attachments)
            : this(smtpServer, userName, userPassword, from, to, subject, body, attachments, false) { }
        public Mail(string smtpServer, string userName, string userPassword, string from, string[] to, string subject, string body,
            string[] attachments, bool isBodyHtml)
            : this(smtpServer, userName, userPassword, from, to, subject, body, attachments, isBodyHtml, Encoding.Default) { }
        /// <summary>
        /// The arrays are stored by reference, so later changes the caller makes to To or
        /// attachments show through.
        /// </summary>
        public Mail(string smtpServer, string userName, string userPassword, string from, string[] to, string subject, string body,
            string[] attachments, bool isBodyHtml, Encoding encoding)
        {
            this.smtpServer = smtpServer;
            this.userName = userName;
            this.userPassword = userPassword;
            this.from = from;
            this.to = to;
            this.subject = subject;
            this.body    = body;
            this.isBodyHtml = isBodyHtml;
            this.encoding = encoding;

            this.attachments = attachments;
        }

        /// <summary>
        /// Either a host name or "host:port"; without a port, MailPoster uses 25.
        /// </summary>
        public string SmtpServer
        {
            get { return smtpServer; }
            set { smtpServer = value; }
        }
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        public string UserPassword
        {
            get { return userPassword; }
            set { userPassword = value; }
        }
        public string From
        {
            get { return from; }
            set { from = value; }
        }
        /// <summary>
        /// Each entry gets its own separate message; a null array sends nothing.
        /// </summary>
        public string[] To
        {
            get { return to; }
            set { to = value; }
        }
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }
        public string Body
        {
            get { return body; }
            set { body = value; }
        }
        public bool IsBodyHtml
        {
            get { return isBodyHtml; }
            set { isBodyHtml = value; }
        }
        public Encoding Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }
        public string[] Attachments
        {
            get { return attachments; }
            set { attachments = value; }
        }
    }
}
