/*
 * Lists a chat visitor's details as text lines in the SP_Info panel. InitVisitorInfo stores the
 * visitor and main grid, then calls RefreshVisitor. RefreshVisitor rebuilds the lines from the
 * newest record found by the visitor's id. The More button passes the stored visitor to the main
 * grid's ShowVisitorInfo.
 */
namespace LiveChat.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using LiveChat.Entities;

    /// <summary>
    /// Interaction logic for LCChattingVisitorInfoPanel.xaml: the chatting visitor's data beside the edit zone.
    /// </summary>
    public partial class LCChattingVisitorInfoPanel : UserControl
    {
        #region Fields

        /// <summary>
        /// Set by InitVisitorInfo and replaced on each refresh whenever a newer record is found by
        /// id.
        /// </summary>
        public TestVisitor visitor;
        private LCServiceMainGrid_New maingrid;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LCChattingVisitorInfoPanel"/> class.
        /// </summary>
        public LCChattingVisitorInfoPanel()
        {
            this.InitializeComponent();
            this.Margin = new System.Windows.Thickness(0, 0, 0, 0);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the visitor; popwin is the pop-out window holding this panel, or null in the console.
        /// </summary>
        public void InitVisitorInfo(TestVisitor visitor, LCServiceMainGrid_New maingrid, LCPopChatWindow popwin)
        {
            this.visitor = visitor;
            this.maingrid = maingrid;
            RefreshVisitor();
        }

        /// <summary>
        /// Shows the visitor's current data again.
        /// </summary>
        public void RefreshVisitor()
        {
            // Clearing first makes repeated refreshes replace the lines instead of appending
            // duplicates; a null visitor leaves the panel empty.
            SP_Info.Children.Clear();
            if (visitor == null)
            {
                return;
            }
            // When no record matches the id, the stored visitor is kept, so the last known data is
            // shown.
            TestVisitor current = LCUser.FindVisitorById(visitor.VisitorId);
            if (current != null)
            {
                visitor = current;
            }
            // The call order fixes the display order, with the name first in bold.
            AddLine(visitor.VisitorName, true);
            AddLine(visitor.VisitorEmail, false);
            AddLine(visitor.Location, false);
            AddLine(visitor.IP, false);
            AddLine(visitor.Title, false);
            AddLine(visitor.Url, false);
            AddLine(visitor.Referrer, false);
            AddLine(visitor.Keyword, false);
        }

        /// <summary>
        /// Empty or null values add no line, so absent fields leave no gap; long text is cut with
        /// an ellipsis, and the full text stays in the tooltip.
        /// </summary>
        private void AddLine(string text, bool isTitle)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            TextBlock line = new TextBlock();
            line.Text = text;
            line.ToolTip = text;
            line.TextTrimming = TextTrimming.CharacterEllipsis;
            line.Margin = new Thickness(0, 0, 0, 4);
            if (isTitle)
            {
                line.FontWeight = FontWeights.Bold;
            }
            SP_Info.Children.Add(line);
        }

        private void Btn_More_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until InitVisitorInfo has supplied both a grid and a visitor.
            if (maingrid != null && visitor != null)
            {
                maingrid.ShowVisitorInfo(0, visitor);
            }
        }

        #endregion
    }
}
