using System.Windows.Documents;
using LiveChat.Entities;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// One message shown by an ExampleTaskbarNotifier: a title and a text, or a rich document
    /// when the text held HTML; a transfer notice also carries the transfer it asks about.
    /// </summary>
    public class NotifyObject
    {
        public NotifyObject(string message, string title, bool isRichText)
        {
            Message = message;
            Title = title;
            IsRichText = isRichText;
        }

        public NotifyObject(string message, string title, bool isRichText, FlowDocument document)
            : this(message, title, isRichText)
        {
            Document = document;
        }

        public NotifyObject(string message, string title, bool isRichText, TransferEventArgs transferParams)
            : this(message, title, isRichText)
        {
            TransferParams = transferParams;
        }

        public string Message { get; set; }
        public string Title { get; set; }
        public bool IsRichText { get; set; }
        public FlowDocument Document { get; set; }
        public TransferEventArgs TransferParams { get; set; }
    }
}
