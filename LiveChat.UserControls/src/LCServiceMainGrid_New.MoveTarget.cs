/*
 * Picks the pane that a dragged chat window should trade places with, then hands both panes to
 * SwapCell. GetMoveTarget uses the value in cellwindowscount to choose one of five fixed layouts,
 * for two to six panes. It calls GetMoveDirection on PanelGrid and then tests the source's
 * CanMoveLeft, CanMoveRight, CanMoveUp and CanMoveDown flags. Next it compares the drag offsets
 * left and top against threshold bands to choose a grid cell. The pane in that cell is found by
 * scanning CellWindowsDict for matching Grid.Column and Grid.Row values, and each call makes at
 * most one swap. Any other count leaves the layout unchanged.
 */
namespace LiveChat.UserControls
{
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;

    public partial class LCServiceMainGrid_New : UserControl
    {
        /// <summary>
        /// Runs one decision table for each layout. As the comparisons show, left and top are
        /// signed offsets: a positive left points toward column 1, and a positive top points toward
        /// higher row numbers. Every case has the same three steps: call GetMoveDirection, test
        /// flag blocks that map offset bands to a (column, row) cell, then swap with the pane found
        /// there. All comparisons are strict, so an offset exactly equal to a threshold or its
        /// double falls into neither neighbouring band.
        /// </summary>
        public void GetMoveTarget(LCCellChatWinDow source, double left, double top, double right, double bottom)
        {
            // Holds the pane to trade with. It stays null unless a branch finds a pane in its
            // target cell, and null means no swap. Every block in a case shares it, so a later
            // matching test replaces an earlier pick without any check.
            LCCellChatWinDow item = null;
            // Counts other than 2 through 6 match no case, so the method ends without calling
            // GetMoveDirection or SwapCell.
            switch (this.cellwindowscount)
            {
                // Two panes side by side: only the horizontal offset and the column index matter,
                // and rows are never read.
                case 2:
                {
                    // A drag must pass 173 in either direction before a swap is considered. For
                    // example, left = 180 targets column 1, left = -180 targets column 0, and left
                    // = 120 or exactly 173 does nothing.
                    double horizontalThreshold = 173.0;
                    // Runs before any CanMove flag is read in this case, so the tests below see
                    // the flags as they stand after this call.
                    GetMoveDirection(this.PanelGrid, source);
                    // Right-hand target: both the flag and an offset beyond +173 are needed.
                    if (source.CanMoveRight && (left > horizontalThreshold))
                    {
                        // Scans every pane and keeps the last one whose column is 1. If several
                        // panes report column 1, the one enumerated last wins.
                        foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                        {
                            // Grid.ColumnProperty is an attached int property, so GetValue returns
                            // a boxed int that the cast unboxes. A pane whose column was never set
                            // reads as the default 0.
                            if (((int) window.GetValue(Grid.ColumnProperty)) == 1)
                            {
                                item = window;
                            }
                        }
                        // Skips the swap when no pane in the dictionary reports column 1.
                        if (item != null)
                        {
                            this.SwapCell(source, item);
                        }
                    }
                    // Mirrors the right-hand test for column 0. The block above needs left > 173
                    // and this one needs left < -173, so only one of them can run in a call, and
                    // at most one swap happens.
                    if (source.CanMoveLeft && (left < -horizontalThreshold))
                    {
                        foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                        {
                            if (((int) window.GetValue(Grid.ColumnProperty)) == 0)
                            {
                                item = window;
                            }
                        }
                        if (item != null)
                        {
                            this.SwapCell(source, item);
                        }
                    }
                    // Each case returns on its own, so control never reaches another layout.
                    return;
                }
                // Three panes: left-hand targets are matched on column 0 alone, while right-hand
                // targets are split by row at the vertical threshold.
                case 3:
                {
                    // In this layout an offset beyond ±173 horizontally or ±99 vertically counts
                    // as reaching a neighbouring cell.
                    double horizontalThreshold = 173.0;
                    double verticalThreshold = 99.0;
                    GetMoveDirection(this.PanelGrid, source);
                    // A rightward drag picks column 1 row 0 when top is under 99, and row 1
                    // otherwise. For example, left = 200 with top = 150 targets (1, 1), and top =
                    // 99 exactly also goes to row 1 through the else branch.
                    if (source.CanMoveRight && (left > horizontalThreshold))
                    {
                        if (top < verticalThreshold)
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        else
                        {
                            // Any top of 99 or more, including exactly 99, lands here.
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // For a source allowed to move left and down: a far-left drag takes a column-0
                    // pane, while a drag that stays within 173 horizontally but drops past 99
                    // takes (1, 1).
                    if (source.CanMoveLeft && source.CanMoveDown)
                    {
                        // Row is not compared, so if more than one pane reports column 0, the last
                        // one enumerated is chosen.
                        if (left < -horizontalThreshold)
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if (((int) window.GetValue(Grid.ColumnProperty)) == 0)
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -50 and top = 120 give -50 > -173 and 120 > 99, so the
                        // pane at column 1, row 1 is picked.
                        if ((left > -horizontalThreshold) && (top > verticalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // The upward counterpart. The two tests inside split on left at -173, so only
                    // one of them can match in a call. A match here still overwrites any pick from
                    // the blocks above.
                    if (source.CanMoveLeft && source.CanMoveUp)
                    {
                        // Example: left = 0 and top = -120 select the pane at column 1, row 0.
                        if ((top < -verticalThreshold) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.RowProperty)) == 0) && (((int) window.GetValue(Grid.ColumnProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Matches on column only, as in the downward block. For example, left =
                        // -200 with any top picks a column-0 pane.
                        if (left < -horizontalThreshold)
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if (((int) window.GetValue(Grid.ColumnProperty)) == 0)
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // At most one swap for this layout, using whatever the last matching test left
                    // in item.
                    if (item != null)
                    {
                        this.SwapCell(source, item);
                    }
                    return;
                }
                // Four panes in two columns and two rows. Every branch names both column and row,
                // so each target is a single cell.
                case 4:
                {
                    // Uses the same 173 horizontal band as the other layouts, with 99 vertically.
                    // An offset beyond either threshold reaches the next cell in that direction.
                    double horizontalThreshold = 173.0;
                    double verticalThreshold = 99.0;
                    GetMoveDirection(this.PanelGrid, source);
                    // Blocks are keyed by which pair of flags holds. When a source meets more than
                    // one block, the last matching test wins, because item is only ever
                    // overwritten.
                    if (source.CanMoveRight && source.CanMoveDown)
                    {
                        // Far right with top under 99 selects (1, 0). Top may be negative here, so
                        // a drag right and slightly up also qualifies.
                        if ((top < verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = 120 select (1, 1).
                        if ((top > verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // left < 173 includes no horizontal movement at all, so a straight
                        // downward drag of left = 0 and top = 120 selects (0, 1).
                        if ((top > verticalThreshold) && (left < horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // For a source allowed to move right and up, the band edges flip sign for top:
                    // below -99 means one row up.
                    if (source.CanMoveRight && source.CanMoveUp)
                    {
                        // Example: left = 200 and top = -120 select (1, 0).
                        if ((top < -verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // A rightward drag with top above -99, such as left = 200 and top = -10,
                        // stays in row 1 and selects (1, 1).
                        if ((top > -verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Straight-up drag: left = 0 and top = -120 select (0, 0).
                        if ((top < -verticalThreshold) && (left < horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // For a source allowed to move left and down, left must pass -173 to reach
                    // column 0. A drag that stays within that but drops past 99 reaches (1, 1).
                    if (source.CanMoveLeft && source.CanMoveDown)
                    {
                        // Example: left = -200 and top = 20 select (0, 0).
                        if ((top < verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -200 and top = 120 select (0, 1). A top of exactly 99
                        // matches neither this test nor the one above.
                        if ((top > verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = 120 select (1, 1).
                        if ((top > verticalThreshold) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // This is the last block, so when a source meets the flags of several blocks,
                    // a hit here replaces any earlier pick.
                    if (source.CanMoveLeft && source.CanMoveUp)
                    {
                        // Example: left = -200 and top = -120 select (0, 0).
                        if ((top < -verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -200 and top = 10 select (0, 1).
                        if ((top > -verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = -120 select (1, 0).
                        if ((top < -verticalThreshold) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // Swaps once with the final pick. Nothing happens when no test matched or no
                    // pane holds the chosen cell.
                    if (item != null)
                    {
                        this.SwapCell(source, item);
                    }
                    return;
                }
                // Five panes. The targets are (1, 0), (1, 1), (1, 2), (0, 0) and (0, 2); no branch
                // in this case looks for column 0, row 1.
                case 5:
                {
                    // The vertical step drops to 66, and the bands use it and its double, 132, so
                    // top is split into three ranges instead of two.
                    double horizontalThreshold = 173.0;
                    double verticalThreshold = 66.0;
                    GetMoveDirection(this.PanelGrid, source);
                    // For a source allowed to move down and right, a far-right drag picks a row of
                    // column 1 by the band top falls in: under 66 gives row 0, 66 to 132 gives row
                    // 1, over 132 gives row 2.
                    if (source.CanMoveDown && source.CanMoveRight)
                    {
                        // Example: left = 200 and top = 30 select (1, 0).
                        if ((top < verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = 100 select (1, 1). A top of exactly 66 or
                        // 132 falls between bands and selects nothing here.
                        if ((top > verticalThreshold) && (top < (2.0 * verticalThreshold)) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = 150 select (1, 2).
                        if ((top > (2.0 * verticalThreshold)) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Any drop past 66 without a far-right move targets (0, 2), even when top
                        // is under 132. For example, left = 0 and top = 80 select (0, 2).
                        if ((top > verticalThreshold) && (left < horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // For a source allowed to move up and right, far-right targets are banded on
                    // top: above -66 gives row 2, -132 to -66 gives row 1, below -132 gives row 0.
                    if (source.CanMoveUp && source.CanMoveRight)
                    {
                        if ((top < -verticalThreshold) && (left < horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = -20 select (1, 2).
                        if ((top > -verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = -100 select (1, 1).
                        if ((top > -(2.0 * verticalThreshold)) && (top < -verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = -150 select (1, 0).
                        if ((top < -(2.0 * verticalThreshold)) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // Needs both vertical flags and checks no horizontal flag. It runs after the
                    // two right-hand blocks, so for a source that also has CanMoveRight, a match
                    // here overrides their pick.
                    if (source.CanMoveDown && source.CanMoveUp)
                    {
                        // Example: left = -200 and top = 10 select (0, 0).
                        if ((top < verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -200 and top = 80 select (0, 2).
                        if ((top > verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = -80 select (1, 0).
                        if ((top < -verticalThreshold) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = 80 select (1, 2).
                        if ((top > verticalThreshold) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // Applies only when the source can move left and down but not up. The
                    // !CanMoveUp check keeps this block apart from the one above, which needs both
                    // vertical flags.
                    if ((source.CanMoveLeft && source.CanMoveDown) && !source.CanMoveUp)
                    {
                        // Example: left = 0 and top = 150 select (1, 2).
                        if ((top > (2.0 * verticalThreshold)) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = 100 select (1, 1).
                        if (((top < (2.0 * verticalThreshold)) && (top > verticalThreshold)) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        if ((top < (2.0 * verticalThreshold)) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        if ((top > (2.0 * verticalThreshold)) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // The mirror case, for a source that can move left and up but not down.
                    if ((source.CanMoveLeft && source.CanMoveUp) && !source.CanMoveDown)
                    {
                        // Far left with top above -66, such as left = -200 and top = -10, selects
                        // (0, 2).
                        if ((top > -verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -200 and top = -80 select (0, 0).
                        if ((top < -verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = -100 select (1, 1).
                        if ((top > -(2.0 * verticalThreshold)) && (top < -verticalThreshold) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = -150 select (1, 0).
                        if ((top < -(2.0 * verticalThreshold)) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // Swaps once with the last pick made across all the blocks of this layout.
                    if (item != null)
                    {
                        this.SwapCell(source, item);
                    }
                    return;
                }
                // Six panes in two columns and three rows, so every cell can be a target. Each
                // block is keyed by a horizontal flag together with which vertical flags the
                // source has or lacks.
                case 6:
                {
                    // Uses the same 173 horizontal band as the other layouts and the 66 vertical
                    // step used for five panes.
                    double horizontalThreshold = 173.0;
                    double verticalThreshold = 66.0;
                    GetMoveDirection(this.PanelGrid, source);
                    // Source can move right but not up: top is banded from 0 downward, as under
                    // 66, 66 to 132, and over 132.
                    if (source.CanMoveRight && !source.CanMoveUp)
                    {
                        // Example: left = 200 and top = 10 select (1, 0).
                        if ((top < verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = 100 select (1, 1).
                        if (((top > verticalThreshold) && (top < (2.0 * verticalThreshold))) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = 150 select (1, 2).
                        if ((top > (2.0 * verticalThreshold)) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Without a far-right move, a drop of 66 to 132 selects (0, 1). For
                        // example, left = 0 and top = 100.
                        if (((top > verticalThreshold) && (top < (2.0 * verticalThreshold))) && (left < horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = 150 select (0, 2).
                        if ((top > (2.0 * verticalThreshold)) && (left < horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // Source can move right, up and down: top is banded around 0, as below -66,
                    // -66 to 66, and above 66.
                    if (source.CanMoveRight && source.CanMoveUp && source.CanMoveDown)
                    {
                        // Example: left = 200 and top = -80 select (1, 0).
                        if ((top < -verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = 0 select (1, 1).
                        if (((top > -verticalThreshold) && (top < verticalThreshold)) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = 80 select (1, 2).
                        if ((top > verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = -80 select (0, 0).
                        if ((top < -verticalThreshold) && (left < horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = 80 select (0, 2).
                        if ((top > verticalThreshold) && (left < horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // Source can move right but not down: top is banded from 0 upward, as below
                    // -132, -132 to -66, and above -66. A source with CanMoveRight and neither
                    // vertical flag meets both this block and the !CanMoveUp block, and a match
                    // here wins.
                    if (source.CanMoveRight && !source.CanMoveDown)
                    {
                        // Example: left = 200 and top = -150 select (1, 0).
                        if ((top < -2.0 * verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = -100 select (1, 1).
                        if (((top > -2.0 * verticalThreshold) && (top < -verticalThreshold)) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 200 and top = -20 select (1, 2).
                        if ((top > -verticalThreshold) && (left > horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = -150 select (0, 0).
                        if ((top < -2.0 * verticalThreshold) && (left < horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = -100 select (0, 1).
                        if (((top > -2.0 * verticalThreshold) && (top < -verticalThreshold)) && (left < horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // The left-hand blocks come after the right-hand ones, so for a source with
                    // both horizontal flags, a match in these later blocks replaces the earlier
                    // pick. In this block the source cannot move up.
                    if (source.CanMoveLeft && !source.CanMoveUp)
                    {
                        // Example: left = -200 and top = 10 select (0, 0).
                        if ((top < verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -200 and top = 100 select (0, 1).
                        if (((top > verticalThreshold) && (top < (2.0 * verticalThreshold))) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -200 and top = 150 select (0, 2).
                        if ((top > (2.0 * verticalThreshold)) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = 100 select (1, 1).
                        if (((top > verticalThreshold) && (top < (2.0 * verticalThreshold))) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = 150 select (1, 2).
                        if ((top > (2.0 * verticalThreshold)) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // Source can move left, up and down: top is banded around 0, as in the
                    // matching right-hand block.
                    if ((source.CanMoveLeft && source.CanMoveUp) && source.CanMoveDown)
                    {
                        // Example: left = -200 and top = -80 select (0, 0).
                        if ((top < -verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -200 and top = 0 select (0, 1).
                        if (((top > -verticalThreshold) && (top < verticalThreshold)) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -200 and top = 80 select (0, 2).
                        if ((top > verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = -80 select (1, 0).
                        if ((top < -verticalThreshold) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = 80 select (1, 2).
                        if ((top > verticalThreshold) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // Source can move left but not down: top is banded from 0 upward. As the final
                    // block, it has the last word on item.
                    if (source.CanMoveLeft && !source.CanMoveDown)
                    {
                        // Example: left = -200 and top = -150 select (0, 0).
                        if ((top < -2.0 * verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -200 and top = -100 select (0, 1).
                        if (((top < -verticalThreshold) && (top > -2.0 * verticalThreshold)) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = -200 and top = -20 select (0, 2).
                        if ((top > -verticalThreshold) && (left < -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 0) && (((int) window.GetValue(Grid.RowProperty)) == 2))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = -150 select (1, 0).
                        if ((top < -2.0 * verticalThreshold) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 0))
                                {
                                    item = window;
                                }
                            }
                        }
                        // Example: left = 0 and top = -100 select (1, 1).
                        if (((top < -verticalThreshold) && (top > -2.0 * verticalThreshold)) && (left > -horizontalThreshold))
                        {
                            foreach (LCCellChatWinDow window in this.CellWindowsDict.Values)
                            {
                                if ((((int) window.GetValue(Grid.ColumnProperty)) == 1) && (((int) window.GetValue(Grid.RowProperty)) == 1))
                                {
                                    item = window;
                                }
                            }
                        }
                    }
                    // Swaps once with the final pick. A null item means no band matched or no pane
                    // reports that cell.
                    if (item != null)
                    {
                        this.SwapCell(source, item);
                    }
                    // Ends the last layout. Counts outside 2 to 6 reach no return and simply fall
                    // out of the switch.
                    return;
                }
            }
        }
    }
}
