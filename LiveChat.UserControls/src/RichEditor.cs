/*
 * The rich text box of the chat screens, for a chat log or for the message being written: a
 * RichTextBox (m_RTB, also RichTextBox) over a background image brush (imgb_background).
 * SimpleHTML gives the document as the simple HTML that goes out in a chat message: text,
 * line breaks and images, one <br> between paragraphs. Built in code.
 */
using System.Net;
using System.Text;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace LiveChat.UserControls
{
    public class RichEditor : UserControl
    {
        public RichTextBox m_RTB = new RichTextBox();
        public ImageBrush imgb_background = new ImageBrush();
        public UserControl parent;

        public RichEditor()
        {
            imgb_background.Stretch = Stretch.None;
            imgb_background.AlignmentX = AlignmentX.Right;
            imgb_background.AlignmentY = AlignmentY.Bottom;
            m_RTB.Background = Brushes.Transparent;
            m_RTB.IsDocumentEnabled = true;
            m_RTB.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Grid grid = new Grid();
            grid.Background = imgb_background;
            grid.Children.Add(m_RTB);
            this.Content = grid;
        }

        public RichTextBox RichTextBox
        {
            get { return m_RTB; }
        }

        public string SimpleHTML
        {
            get
            {
                StringBuilder html = new StringBuilder();
                foreach (Block block in m_RTB.Document.Blocks)
                {
                    Paragraph paragraph = block as Paragraph;
                    if (paragraph == null)
                    {
                        continue;
                    }
                    if (html.Length > 0)
                    {
                        html.Append("<br>");
                    }
                    AppendInlines(html, paragraph.Inlines);
                }
                string result = html.ToString();
                while (result.EndsWith("<br>"))
                {
                    result = result.Substring(0, result.Length - 4);
                }
                return result;
            }
        }

        private static void AppendInlines(StringBuilder html, InlineCollection inlines)
        {
            foreach (Inline inline in inlines)
            {
                if (inline is Run)
                {
                    html.Append(WebUtility.HtmlEncode(((Run)inline).Text));
                }
                else if (inline is LineBreak)
                {
                    html.Append("<br>");
                }
                else if (inline is Span)
                {
                    AppendInlines(html, ((Span)inline).Inlines);
                }
                else if (inline is InlineUIContainer && ((InlineUIContainer)inline).Child is Image)
                {
                    html.Append("<img src='" + ((Image)((InlineUIContainer)inline).Child).Source + "'>");
                }
            }
        }
    }
}
