/*
 * The place holder that a chat cell leaves in the console's cell grid while it is dragged: a
 * framed area on the cell's grid row and column. The console's SwapCell moves the shadow to the
 * cell it trades places with, and Release puts the cell where the shadow stands and removes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveChat.UserControls
{
    public class LCShadowCellChatWindDow : Border
    {
        private LCCellChatWinDow _cell;

        public LCShadowCellChatWindDow(LCCellChatWinDow cell)
        {
            _cell = cell;
            GetShadowStyle();
            _cell._parentGrid.Children.Add(this);
        }

        public void GetShadowStyle()
        {
            CopyGridPosition(_cell, this);
            this.BorderBrush = new SolidColorBrush(Color.FromRgb(249, 215, 122));
            this.BorderThickness = new Thickness(1);
            this.Background = new SolidColorBrush(Color.FromArgb(40, 201, 201, 201));
        }

        public void Release()
        {
            CopyGridPosition(this, _cell);
            _cell.Margin = new Thickness(0);
            Grid grid = this.Parent as Grid;
            if (grid != null)
            {
                grid.Children.Remove(this);
            }
        }

        private static void CopyGridPosition(UIElement source, UIElement target)
        {
            target.SetValue(Grid.RowProperty, source.GetValue(Grid.RowProperty));
            target.SetValue(Grid.ColumnProperty, source.GetValue(Grid.ColumnProperty));
            target.SetValue(Grid.RowSpanProperty, source.GetValue(Grid.RowSpanProperty));
            target.SetValue(Grid.ColumnSpanProperty, source.GetValue(Grid.ColumnSpanProperty));
        }
    }
}
