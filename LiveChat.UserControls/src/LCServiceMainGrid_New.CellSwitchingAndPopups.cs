/*
 * Keeps the chat-cell grid of the service panel in order: it swaps two cells' grid slots and works
 * out which ways each cell can still move, and it tracks which cell is current or part of a
 * multi-send selection. It keeps the visible, hidden and independent-window collections in step
 * and rebuilds the color and hotkey-number pools from the cells that hold them. It also shows
 * chat-transfer notices through the UI dispatcher, toggles the transfer, quick-reply and emoticon
 * popups, puts emoticon images at the rich-text caret and reads image sizes from file headers.
 * Most methods share fields of the partial class (CellWindowsList/Dict,
 * HiddenCellWindowsList/Dict, CurrentCellWindow, CurrentCellWindowList, DragableLabelDict,
 * ChatSuitDict) and expect them to hold the same cells. SwitchCurrent does nothing unless
 * AllowSwitchCurrent is true, so callers set that flag first.
 */
#region Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using LiveChat.CustomControls;
using LiveChat.Entities;
using LiveChat.ToolKit;
using VELTARIX.WPF.ScreenCropping;
#endregion

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCServiceMainGrid_New.xaml 的交互逻辑
    /// </summary>
    public partial class LCServiceMainGrid_New : UserControl
    {
        #region Movable Method

        /// <summary>
        /// Exchanges the grid slots of two cells. When the source has a shadow window, the shadow's
        /// slot is the source slot and only the shadow is moved, not the source cell itself;
        /// otherwise the source cell is moved directly.
        /// </summary>
        public void SwapCell(LCCellChatWinDow source, LCCellChatWinDow target)
        {
            // The target's position is read into locals before anything is written, because the
            // target is overwritten with the source slot below and its old slot would otherwise be
            // lost.
            LCShadowCellChatWindDow sourceShadow = source.shadowwindow;
            int targetrow = (int)target.GetValue(Grid.RowProperty);
            int targetcol = (int)target.GetValue(Grid.ColumnProperty);
            int targetrowspan = (int)target.GetValue(Grid.RowSpanProperty);
            int targetcolspan = (int)target.GetValue(Grid.ColumnSpanProperty);
            if (sourceShadow != null)
            {
                target.SetValue(Grid.RowProperty, sourceShadow.GetValue(Grid.RowProperty));
                target.SetValue(Grid.ColumnProperty, sourceShadow.GetValue(Grid.ColumnProperty));
                target.SetValue(Grid.RowSpanProperty, sourceShadow.GetValue(Grid.RowSpanProperty));
                target.SetValue(Grid.ColumnSpanProperty, sourceShadow.GetValue(Grid.ColumnSpanProperty));

                // The target's shadow, if any, follows the target so that cell and shadow stay on
                // the same slot.
                if (target.shadowwindow != null)
                {
                    target.shadowwindow.SetValue(Grid.RowProperty, sourceShadow.GetValue(Grid.RowProperty));
                    target.shadowwindow.SetValue(Grid.ColumnProperty, sourceShadow.GetValue(Grid.ColumnProperty));
                    target.shadowwindow.SetValue(Grid.RowSpanProperty, sourceShadow.GetValue(Grid.RowSpanProperty));
                    target.shadowwindow.SetValue(Grid.ColumnSpanProperty, sourceShadow.GetValue(Grid.ColumnSpanProperty));
                }
                sourceShadow.SetValue(Grid.RowProperty, targetrow);
                sourceShadow.SetValue(Grid.ColumnProperty, targetcol);
                // Spans are copied only when nonzero, so the source keeps its own span unless the
                // target had a nonzero one.
                if (targetrowspan != 0)
                {
                    sourceShadow.SetValue(Grid.RowSpanProperty, targetrowspan);
                }
                if (targetcolspan != 0)
                {
                    sourceShadow.SetValue(Grid.ColumnSpanProperty, targetcolspan);
                }
            }
            else
            {
                target.SetValue(Grid.RowProperty, source.GetValue(Grid.RowProperty));
                target.SetValue(Grid.ColumnProperty, source.GetValue(Grid.ColumnProperty));
                target.SetValue(Grid.RowSpanProperty, source.GetValue(Grid.RowSpanProperty));
                target.SetValue(Grid.ColumnSpanProperty, source.GetValue(Grid.ColumnSpanProperty));

                if (target.shadowwindow != null)
                {
                    target.shadowwindow.SetValue(Grid.RowProperty, source.GetValue(Grid.RowProperty));
                    target.shadowwindow.SetValue(Grid.ColumnProperty, source.GetValue(Grid.ColumnProperty));
                    target.shadowwindow.SetValue(Grid.RowSpanProperty, source.GetValue(Grid.RowSpanProperty));
                    target.shadowwindow.SetValue(Grid.ColumnSpanProperty, source.GetValue(Grid.ColumnSpanProperty));
                }
                source.SetValue(Grid.RowProperty, targetrow);
                source.SetValue(Grid.ColumnProperty, targetcol);
                if (targetrowspan != 0)
                {
                    source.SetValue(Grid.RowSpanProperty, targetrowspan);
                }
                if (targetcolspan != 0)
                {
                    source.SetValue(Grid.ColumnSpanProperty, targetcolspan);
                }
            }

            if ((int)target.GetValue(Grid.RowProperty) == PanelGrid.RowDefinitions.Count - 1 || (int)target.GetValue(Grid.RowSpanProperty) - (int)target.GetValue(Grid.RowProperty) == PanelGrid.RowDefinitions.Count)
            {
                target.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                target.Margin = new Thickness(0, 0, 0, 0);
            }
            // Recomputes the CanMove flags from the target's new slot; the border choice below
            // reads those flags, so this call must come before it.
            GetMoveDirection(PanelGrid, target);

            if (target.CanMoveRight)
            {
                target.outborder.BorderThickness = new Thickness(1, 1, 1, 0);
            }
            // This test runs after the CanMoveRight test, so a cell that can move both ways ends
            // with the left-side border (0,1,1,0).
            if (target.CanMoveLeft)
            {
                target.outborder.BorderThickness = new Thickness(0, 1, 1, 0);
            }
            if (!target.CanMoveRight && !target.CanMoveLeft)
            {
                target.outborder.BorderThickness = new Thickness(1, 1, 1, 0);
            }
        }

        /// <summary>
        /// Sets the four CanMove flags from the cell's row, column and spans against the
        /// container's row and column counts. Example with 3 rows: row 1, span 1 gives 1 &lt; 2 and
        /// 2 &lt; 3, so CanMoveDown is true; row 1, span 2 gives 3 &lt; 3, so it is false.
        /// </summary>
        public void GetMoveDirection(ContainerGrid container, LCCellChatWinDow ccw)
        {
            int row = (int)ccw.GetValue(Grid.RowProperty);
            int col = (int)ccw.GetValue(Grid.ColumnProperty);
            int rowspan = (int)ccw.GetValue(Grid.RowSpanProperty);
            int colspan = (int)ccw.GetValue(Grid.ColumnSpanProperty);

            // Down needs the cell to be above the last row and its bottom edge (row + rowspan) to
            // be inside the grid, so a cell spanning to the last row cannot move down.
            if (row < container.RowDefinitions.Count - 1 && row + rowspan < container.RowDefinitions.Count)
            {
                ccw.CanMoveDown = true;
            }
            else
            {
                ccw.CanMoveDown = false;
            }

            if (col < container.ColumnDefinitions.Count - 1 && col + colspan < container.ColumnDefinitions.Count)
            {
                ccw.CanMoveRight = true;
            }
            else
            {
                ccw.CanMoveRight = false;
            }

            // Up and left only check for being off the first row or column; spans do not matter
            // for these directions.
            if (row > 0)
            {
                ccw.CanMoveUp = true;
            }
            else
            {
                ccw.CanMoveUp = false;
            }

            if (col > 0)
            {
                ccw.CanMoveLeft = true;
            }
            else
            {
                ccw.CanMoveLeft = false;
            }
        }

        /// <summary>
        /// 关闭一个窗口
        /// </summary>
        public void CloseCellWindow(TestVisitor visitor, Guid chatsessionid)
        {
            // Lays the grid out again with one cell fewer: a count of n between 1 and 6 passes n -
            // 1 to New_ChatWindowsLayout. Any other count skips the layout step.
            switch (cellwindowscount)
            {
                case 1:
                    New_ChatWindowsLayout(0, visitor, chatsessionid, false);
                    break;
                case 2:
                    New_ChatWindowsLayout(1, visitor, chatsessionid, false);
                    break;
                case 3:
                    New_ChatWindowsLayout(2, visitor, chatsessionid, false);
                    break;
                case 4:
                    New_ChatWindowsLayout(3, visitor, chatsessionid, false);
                    break;
                case 5:
                    New_ChatWindowsLayout(4, visitor, chatsessionid, false);
                    break;
                case 6:
                    New_ChatWindowsLayout(5, visitor, chatsessionid, false);
                    break;
                default:
                    break;
            }
            // AllowSwitchCurrent is set just before SwitchCurrent because that method returns at
            // once while the flag is false.
            if (CurrentCellWindow != null)
            {
                AllowSwitchCurrent = true;
                SwitchCurrent();
            }
            //如果没有当前窗口的情况下，则为多窗口列表中的窗口设置当前样式
            else
            {
                // With no single current cell, each cell of the multi-send selection gets the
                // current look again after the new layout.
                if (CurrentCellWindowList != null && CurrentCellWindowList.Count > 0)
                {
                    foreach (LCCellChatWinDow ccw in CurrentCellWindowList)
                    {
                        ccw.GetCurWinAppearance();
                    }
                }
            }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// 切换访客会话窗口
        /// </summary>
        /// <param name="visitorid"></param>
        public void SwitchToVisitorChat(Guid visitorid)
        {
            try {
                #region 如果当前窗口已经状态为隐藏状态，则将它显示出来
                // Brings the main window back (shown, activated, restored from minimized) before
                // anything else, so the chosen chat is on screen.
                this.ShowWindow();
                #endregion

                #region 将发送全部窗口的check取消掉
                if (Chk_SendAll != null)
                {
                    Chk_SendAll.IsChecked = false;
                }
                #endregion

                LCCellChatWinDow ccw = null;
                //如果已经在自己的访客列表中，则直接进行切换
                Guid chatsessionid = Guid.Empty;
                // Only visitors listed in LCUser.MyChatVisitorLists are handled; for anyone else
                // chatsessionid stays Guid.Empty and the method does nothing.
                if (LCUser.MyChatVisitorLists.ContainsKey(visitorid))
                {
                    chatsessionid = LCUser.MyChatVisitorLists[visitorid];
                }
                if (chatsessionid != Guid.Empty)
                {
                    #region 如果聊天窗口存在于当前窗口中
                    if (CellWindowsDict.ContainsKey(chatsessionid))
                    {
                        //已经存在visitorid相同的会话窗口
                        foreach (LCCellChatWinDow cell in CellWindowsDict.Values)
                        {
                            // The whole dictionary is scanned by visitor id, not just the session
                            // key. Each match replaces ccw and the loop stops at the first chat
                            // that has not ended. Example: an ended cell A and an active cell B
                            // for the same visitor give B; if every match has ended, the last one
                            // enumerated is kept.
                            if (cell.Visitor.VisitorId == visitorid)
                            {
                                //同时会有结束的对话框和进行中的对话框，那么取进行中的
                                ccw = cell;
                                //获取不为结束状态的会话窗口
                                if (!cell.IsChatEnded)
                                {
                                    break;
                                }
                            }
                        }
                        if (ccw != null)
                        {
                            // Order matters: the old current cell leaves first, then the new one
                            // is assigned and entered, and SwitchCurrent repaints the appearances.
                            // SwitchCurrent only runs its body when AllowSwitchCurrent is already
                            // true.
                            ShowChatListGrid();
                            this.LeaveCurrent();
                            CurrentCellWindow = ccw;
                            this.EnterCurrent();
                            SwitchCurrent();
                        }
                    }
                    #endregion
                    #region 如果聊天窗口存在于独立窗口中
                    else if (IndependentCellDict.ContainsKey(chatsessionid))
                    {
                        // A chat moved out to its own sub-window is restored from minimized and
                        // focused instead of being switched inside the grid.
                        LCServiceSubWindow subwindow = IndependentCellDict[chatsessionid];
                        if (subwindow.WindowState == WindowState.Minimized)
                        {
                            subwindow.WindowState = WindowState.Normal;
                        }
                        subwindow.Focus();
                    }
                    #endregion
                }
            }
            catch(Exception ex) {
               // Any failure in the switch is caught here and shown as an alert with localized
               // title and description.
               ShowAlertBox("LCServiceMainGrid_New", "SwitchToVisitorChat", GetDynamicString("Error_SwitchToVisitorChat"), GetDynamicString("Error_SwitchToVisitorChat_Desc"), ex, AlertType.ULTRABIT);
            }
        }

        /// <summary>
        /// 将主窗口显示出来
        /// </summary>
        void ShowWindow()
        {
            // Show is called before the state check so a hidden window is made visible, and a
            // minimized one is then set back to Normal.
            serviceMainWindow.Show();
            serviceMainWindow.Activate();
            if (serviceMainWindow.WindowState == WindowState.Minimized)
            {
                serviceMainWindow.WindowState = WindowState.Normal;
            }
        }
        /// <summary>
        /// 切换当前窗口
        /// </summary>
        public void SwitchCurrent()
        {
            // Returns without change while AllowSwitchCurrent is false; callers such as
            // CloseCellWindow set it to true first.
            if (!AllowSwitchCurrent)
            {
                return;
            }
            #region 将多窗口当前状态颜色去除
            // Switching to one current cell ends multi-send mode: the flags are cleared,
            // messagetarget is reset to 0 and the selection list is emptied.
            this.AllowMultiCurrentCellWindow = false;
            this.IsSendMultiple = false;
            this.messagetarget = 0;
            #endregion
            if (CurrentCellWindowList != null)
            {
                CurrentCellWindowList.Clear();
            }
            #region 遍历子窗口列表，设置子窗口可以设置为当前窗口
            if (CellWindowsList != null)
            {
                // Every visible and hidden cell is made eligible to become current again; a null
                // list is only logged.
                foreach (LCCellChatWinDow cwd in CellWindowsList)
                {
                    cwd.CanSetCurrent = true;
                }
            }
            else
            {
                UserErrorLog.Log("CellWindowsList为空", "LCServiceMaingrid_New中SwitchCurrent方法");
            }

            if (HiddenCellWindowsList != null)
            {
                foreach (LCCellChatWinDow cwd in HiddenCellWindowsList)
                {
                    cwd.CanSetCurrent = true;
                }
            }
            else
            {
                UserErrorLog.Log("HiddenCellWindowsList为空", "LCServiceMaingrid_New中SwitchCurrent方法");
            }
            #endregion
            // With no current cell, every visible cell gets the non-current look and its chat-list
            // label loses highlighting. A missing label is logged and raised as a warning. Hidden
            // cells are not repainted in this branch.
            if (CurrentCellWindow == null)
            {
                #region 显示各个子窗口的样式，并且在聊天列表中除去当前样式
                if (CellWindowsList != null)
                {
                    foreach (LCCellChatWinDow cwd in CellWindowsList)
                    {
                        cwd.GetNonCurWinAppearance();
                        if (DragableLabelDict.ContainsKey(cwd.winid))
                        {
                            LCDragbleLabel dl = DragableLabelDict[cwd.winid];
                            dl.RemoveCurrentAppearance();
                        }
                        else
                        {
                            UserErrorLog.Log("找不到相关的LCDragbleLabel，winid=" + cwd.winid.ToString(), "LCServiceMaingrid_New中SwitchCurrent方法");
                            ShowAlertBox("找不到相关的LCDragbleLabel，winid=" + cwd.winid.ToString(), "找不到相关的LCDragbleLabel，winid=" + cwd.winid.ToString(), AlertType.WARNING);
                        }
                    }
                }
                #endregion
                
            }
            else
            {
                #region 再次Set Current窗口的Appearance
                // With a current cell, visible and hidden cells are both repainted. The current
                // one gets the current look, and its label gets the ChatSuit color when both
                // dictionaries have its winid. All others are cleared.
                if (CellWindowsList != null)
                {
                    foreach (LCCellChatWinDow cwd in CellWindowsList)
                    {
                        if (cwd == CurrentCellWindow)
                        {
                            cwd.GetCurWinAppearance();
                            if (DragableLabelDict.ContainsKey(cwd.winid) && ChatSuitDict.ContainsKey(cwd.winid))
                            {
                                LCDragbleLabel dl = DragableLabelDict[cwd.winid];
                                ChatSuit cs = ChatSuitDict[cwd.winid];
                                dl.SetCurrentAppearance(cs.Color);
                            }
                        }
                        else
                        {
                            cwd.GetNonCurWinAppearance();
                            if (DragableLabelDict.ContainsKey(cwd.winid))
                            {
                                LCDragbleLabel dl = DragableLabelDict[cwd.winid];
                                dl.RemoveCurrentAppearance();
                            }
                        }
                    }
                    foreach (LCCellChatWinDow cwd in HiddenCellWindowsList)
                    {
                        if (cwd == CurrentCellWindow)
                        {
                            cwd.GetCurWinAppearance();
                            if (DragableLabelDict.ContainsKey(cwd.winid) && ChatSuitDict.ContainsKey(cwd.winid))
                            {
                                LCDragbleLabel dl = DragableLabelDict[cwd.winid];
                                ChatSuit cs = ChatSuitDict[cwd.winid];
                                dl.SetCurrentAppearance(cs.Color);
                            }
                        }
                        else
                        {
                            cwd.GetNonCurWinAppearance();
                            if (DragableLabelDict.ContainsKey(cwd.winid))
                            {
                                LCDragbleLabel dl = DragableLabelDict[cwd.winid];
                                dl.RemoveCurrentAppearance();
                            }
                        }
                    }
                }
                #endregion
                // The transfer panel is pointed at the current cell's visitor so a transfer acts
                // on this chat.
                Panel_transfer.Visitor = CurrentCellWindow.Visitor;

            }
            //刷新工具栏条
            RefreshChatToolbar();
        }

        /// <summary>
        /// 将子窗口添加到多窗口中去
        /// </summary>
        /// <param name="cell"></param>
        public void JoinToCurrent(LCCellChatWinDow cell)
        {
            // Adds a cell to the multi-send selection. The single current cell, if any, is moved
            // into the list first and CurrentCellWindow is set to null, so only the list marks
            // what is current. If that cell was already in the list, CurrentCellWindow stays set.
            IsSendMultiple = true;
            #region 首先将CurrentCell放到CurrentCellList中
            if (CurrentCellWindow != null)
            {
                if (!CurrentCellWindowList.Contains(CurrentCellWindow))
                {
                    CurrentCellWindowList.Add(CurrentCellWindow);
                    // Both dictionary indexers throw KeyNotFoundException if the winid is missing,
                    // so ChatSuitDict and DragableLabelDict must already hold the cell.
                    ChatSuit cs = ChatSuitDict[CurrentCellWindow.winid];
                    LCDragbleLabel dl = DragableLabelDict[CurrentCellWindow.winid];
                    dl.SetCurrentAppearance(cs.Color);
                    CurrentCellWindow = null;
                }
            }
            #endregion
            // A cell already in the selection is left alone; a new one is highlighted in the chat
            // list with its suit color, made fully opaque and given the current look.
            if (!CurrentCellWindowList.Contains(cell))
            {
                CurrentCellWindowList.Add(cell);
                LCDragbleLabel dl = DragableLabelDict[cell.winid];
                ChatSuit cs = ChatSuitDict[cell.winid];
                dl.SetCurrentAppearance(cs.Color);
                cell.Opacity = 1;
                cell.GetCurWinAppearance();
            }
            //刷新工具栏条
            RefreshChatToolbar();
        }
        #endregion

        #region Data Method

        /// <summary>
        /// Registers the name only if it is not yet found, because WPF's RegisterName rejects a
        /// duplicate name. The Children check stops the same element from being added twice.
        /// </summary>
        void SetCellContainer(ContainerGrid container, LCCellChatWinDow child, string childname)
        {
            if (container.FindName(childname) == null)
            {
                container.RegisterName(childname, child);
            }
            if (!container.Children.Contains(child))
            {
                container.Children.Add(child);
            }
        }

        /// <summary>
        /// Takes the cell off the grid and out of the multi-send selection. The name registered by
        /// SetCellContainer is left in place.
        /// </summary>
        void RemoveCellFromContainer(ContainerGrid container, LCCellChatWinDow child, string childname)
        {
            if (container.Children.Contains(child))
            {
                container.Children.Remove(child);
            }
            if (CurrentCellWindowList.Contains(child))
            {
                CurrentCellWindowList.Remove(child);
            }
        }


        /// <summary>
        /// Adds the cell to both the visible dictionary (keyed by chat session id) and the visible
        /// list. Each add is guarded on its own, so calling this again does not make duplicates.
        /// </summary>
        void JoinInVisible(Guid chatsessionid, LCCellChatWinDow ccw)
        {
            if (CellWindowsDict != null)
            {
                if (!CellWindowsDict.ContainsKey(chatsessionid))
                {
                    CellWindowsDict.Add(chatsessionid, ccw);
                }
                if (!CellWindowsList.Contains(ccw))
                {
                    CellWindowsList.Add(ccw);
                }
            }
        }

        /// <summary>
        /// Hidden-side counterpart of JoinInVisible: dictionary and list are each filled only if
        /// the entry is absent.
        /// </summary>
        public void JoinInHidden(Guid chatsessionid, LCCellChatWinDow ccw_closing)
        {
            if (!HiddenCellWindowsDict.ContainsKey(chatsessionid))
            {
                HiddenCellWindowsDict.Add(chatsessionid, ccw_closing);
            }
            if (!HiddenCellWindowsList.Contains(ccw_closing))
            {
                HiddenCellWindowsList.Add(ccw_closing);
            }
        }

        /// <summary>
        /// Finds the cell by session id and removes it from the hidden list and the dictionary
        /// together; an unknown id is ignored.
        /// </summary>
        void RemoveFromHidden(Guid chatsessionid)
        {
            if (HiddenCellWindowsDict.ContainsKey(chatsessionid))
            {
                HiddenCellWindowsList.Remove(HiddenCellWindowsDict[chatsessionid]);
                HiddenCellWindowsDict.Remove(chatsessionid);
            }
        }

        /// <summary>
        /// Removes the session key and the given cell separately, so the list loses ccw even if the
        /// dictionary held a different cell or none.
        /// </summary>
        void RemoveFromHidden(Guid chatsessionid, LCCellChatWinDow ccw)
        {
            if (HiddenCellWindowsDict != null)
            {
                if (HiddenCellWindowsDict.ContainsKey(chatsessionid))
                {
                    HiddenCellWindowsDict.Remove(chatsessionid);
                }
                if (HiddenCellWindowsList.Contains(ccw))
                {
                    HiddenCellWindowsList.Remove(ccw);
                }
            }
        }

        /// <summary>
        /// The dictionary indexer throws if chatsessionid is not in CellWindowsDict. The dictionary
        /// entry is removed only when its cell is also in the visible list.
        /// </summary>
        void RemoveFromVisible(Guid chatsessionid)
        {
            if (CellWindowsList.Contains(CellWindowsDict[chatsessionid]))
            {
                CellWindowsList.Remove(CellWindowsDict[chatsessionid]);
                CellWindowsDict.Remove(chatsessionid);
            }
        }

        /// <summary>
        /// 获取访客会话窗口的颜色
        /// </summary>
        /// <param name="visitor"></param>
        void GetVisitorChatColor(TestVisitor visitor)
        {
            try
            {
                // Only a visitor still marked "gray" gets a color. The first ColorDict key whose
                // value is true, in enumeration order, is taken and passed to
                // UpdateColorDict(false, color, false), the same call that UpdateColorDict(string)
                // makes for colors already held by cells.
                if (visitor.RC_ChatColor == "gray")
                {
                    foreach (string color in ColorDict.Keys)
                    {
                        if (ColorDict[color])
                        {
                            visitor.RC_ChatColor = color;
                            UpdateColorDict(false, visitor.RC_ChatColor, false);
                            break;
                        }
                    }
                }
            }
            catch(Exception ex) {
               ShowAlertBox("LCServiceMainGrid_New", "GetVisitorChatColor", GetDynamicString("Error_InitControl"), GetDynamicString("Error_InitControl_Desc"), ex, AlertType.ULTRABIT);
            }
        }
        void SetVisitorChatColor(TestVisitor visitor, string color)
        {
            visitor.RC_ChatColor = color;
            UpdateColorDict(false, visitor.RC_ChatColor, false);
        }
        /// <summary>
        /// The label is looked up by chatsessionid, so DragableLabelDict must hold that key or the
        /// indexer throws. Its icon name is released and the label is taken out of the chat list;
        /// DragableLabelDict itself is unchanged.
        /// </summary>
        void RemoveDragableLabel(TestVisitor visitor, Guid chatsessionid)
        {
            LCDragbleLabel label = DragableLabelDict[chatsessionid];
            ReleaseVisitorIconName(label.iconprefname);
            chatlist.Children.Remove(label);
        }
        void RefreshDragableLabel(LCDragbleLabel dl, TestVisitor visitor)
        {
            MessageBox.Show("Commented Method:RefreshDragableLabel");
        }
        void ReleaseDragableColor(TestVisitor visitor, Guid chatsessionid)
        {
            MessageBox.Show("Commented Method:ReleaseDragableColor");
        }

        void ReleaseKeyNO(int num)
        {
            // Only numbers up to 9 go back to the pool, matching the 1 to 9 range that
            // UpdateHotKeyNoDict() rebuilds.
            if (num <= 9)
            {
                UpdateHotKeyNoDict(false, num, true);
            }
        }

        void ReleaseColor(string color)
        {
            // "waitcolor" and "gray" are never passed to UpdateColorDict; every other color is,
            // with the flags (false, color, true).
            if (color != "waitcolor" && color != "gray")
            {
                UpdateColorDict(false, color, true);
            }
        }
        /// <summary>
        /// Rebuilds the color pool. UpdateColorDict(true) comes first, then each of the six named
        /// colors is re-marked once for every visible cell holding it, and finally the current
        /// window's color. Only CellWindowsList is consulted here, not the hidden list.
        /// </summary>
        void UpdateColorDict()
        {
            UpdateColorDict(true);
            UpdateColorDict("yellow");
            UpdateColorDict("blue");
            UpdateColorDict("green");
            UpdateColorDict("red");
            UpdateColorDict("violet");
            UpdateColorDict("orange");
            if (CurrentCellWindow != null)
            {
                UpdateColorDict(false, CurrentCellWindow.Visitor.RC_ChatColor, false);
            }
        }

        /// <summary>
        /// Calls the three-argument overload once per matching cell, so a color held by two visible
        /// cells is passed twice.
        /// </summary>
        void UpdateColorDict(string color)
        {
            foreach (LCCellChatWinDow ccw in CellWindowsList)
            {
                if (color == ccw.CellColor)
                {
                    UpdateColorDict(false, color, false);
                }
            }
        }
        /// <summary>
        /// Rebuilds the hotkey-number pool in the same way as the colors: a reset call with true,
        /// then numbers 1 to 9 re-marked where a window uses them, then the current window's
        /// visitor number.
        /// </summary>
        void UpdateHotKeyNoDict()
        {
            UpdateHotKeyNoDict(true);
            UpdateHotKeyNoDict(1);
            UpdateHotKeyNoDict(2);
            UpdateHotKeyNoDict(3);
            UpdateHotKeyNoDict(4);
            UpdateHotKeyNoDict(5);
            UpdateHotKeyNoDict(6);
            UpdateHotKeyNoDict(7);
            UpdateHotKeyNoDict(8);
            UpdateHotKeyNoDict(9);
            if (CurrentCellWindow != null)
            {
                UpdateHotKeyNoDict(false, CurrentCellWindow.Visitor.RC_VisitorNO, false);
            }
        }

        /// <summary>
        /// A number is re-marked for each window that has it as _winNO, across visible cells,
        /// hidden cells and independent sub-windows. Any exception, such as a sub-window with no
        /// Cell, is caught and shown as an alert.
        /// </summary>
        void UpdateHotKeyNoDict(int hotkeyno)
        {
            try {
                foreach (LCCellChatWinDow ccw in CellWindowsList)
                {
                    if (hotkeyno == ccw._winNO)
                    {
                        UpdateHotKeyNoDict(false, hotkeyno, false);
                    }
                }
                foreach (LCCellChatWinDow ccw in HiddenCellWindowsList)
                {
                    if (hotkeyno == ccw._winNO)
                    {
                        UpdateHotKeyNoDict(false, hotkeyno, false);
                    }
                }
                foreach (LCServiceSubWindow subwin in IndependentCellDict.Values)
                {
                    if (hotkeyno == subwin.Cell._winNO)
                    {
                        UpdateHotKeyNoDict(false, hotkeyno, false);
                    }
                }
            }
            catch(Exception ex) {
               ShowAlertBox("UpdateHotKeyNoDict Error", ex, AlertType.ULTRABIT);
            }
        }
        #endregion

        #region MessageBox

        void Start()
        {
            // Dispatcher.Invoke is synchronous: the calling thread waits until DoShow has run on
            // the UI thread at Background priority with MessageBoxTextContent.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ShowMessageBoxDelegate(DoShow), MessageBoxTextContent);
        }

        void DoShow(string message)
        {
            // If thread t is still alive it is aborted before the box opens. The box is topmost
            // and modeless, so this call does not block.
            if (t != null && t.IsAlive)
            {
                t.Abort();
            }
            LCMessageBoxWindow mbw = new LCMessageBoxWindow(message);
            mbw.Topmost = true;
            mbw.Show();
        }
        #endregion

        #region ScreenClip
        /// <summary>
        /// Size of the primary screen's bounds, read through Windows Forms.
        /// </summary>
        private System.Drawing.Size ScreenSize
        {
            get
            {
                return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size;
            }
        }

        /// <summary>
        /// Both overloads build a ScreenCropper on the screencropper element and this grid. This
        /// one passes null for the pop-up window, and the other passes the given LCPopChatWindow.
        /// </summary>
        public void StartScreenClip()
        {
            new ScreenCropper(this.screencropper, this, null);
        }

        public void StartScreenClip(LCPopChatWindow popwin)
        {
            new ScreenCropper(this.screencropper, this, popwin);
        }
        #endregion

        #region ChatTransfer

        void ShowChatTransferNotify(TransferEventArgs e)
        {
            try
            {
                // The arguments are also kept in ChatTransferTextContent, which
                // StartChatTransferNotify reads. The new thread only marshals the call to the UI
                // thread and waits inside Invoke.
                ChatTransferTextContent = e;
                t_chattransfer = new Thread(() => this.Dispatcher.Invoke(DispatcherPriority.Background, new ShowChatTransferNotifyDelegate(DoShowChatTransferNotify), e));
                t_chattransfer.Start();
            }
            catch (ThreadAbortException ex)
            {
                // Both catch blocks log the same way, under the method name.
                UserErrorLog.Log(ex, "ShowChatTransferNotify");
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "ShowChatTransferNotify");
            }
        }

        private void StartChatTransferNotify()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ShowChatTransferNotifyDelegate(DoShowChatTransferNotify), ChatTransferTextContent);
        }


        void DoShowChatTransferNotify(TransferEventArgs e)
        {
            try
            {
                // Runs on the UI thread. The helper thread from ShowChatTransferNotify is still
                // waiting in Invoke at this point, and it is aborted here if it is alive.
                if (t_chattransfer != null && t_chattransfer.IsAlive)
                {
                    t_chattransfer.Abort();
                }
                // The dictionary is created lazily and keeps one notice window per new chat
                // session id.
                if (TransferNotifyWindow == null)
                {
                    TransferNotifyWindow = new Dictionary<Guid, LCChatTransferNoifyWindow>();
                }
                LCChatTransferNoifyWindow messagebox = null;
                if (TransferNotifyWindow.ContainsKey(e.NewChatSessionId))
                {
                    messagebox = TransferNotifyWindow[e.NewChatSessionId];
                }
                // PresentationSource.FromVisual returns null once a window is closed, so a stored
                // but closed window is replaced by a new one, which is then shown, initialized and
                // stored under the session id.
                if (messagebox == null || PresentationSource.FromVisual(messagebox) == null || PresentationSource.FromVisual(messagebox).IsDisposed)
                {
                    messagebox = new LCChatTransferNoifyWindow(e.TempMessage);
                    messagebox.serviceMainGrid = this;
                    messagebox.ChatTransferArgs = e;
                    messagebox.Topmost = true;
                    messagebox.Title = GetDynamicString("S_Transfer_Prompt");
                    messagebox.Show();
                    messagebox.Init();
                    TransferNotifyWindow[e.NewChatSessionId] = messagebox;
                }
                else
                {
                    // A live window for the same session is reused: it takes the new message and
                    // arguments, is shown, initialized again and brought to the front.
                    messagebox.messagecontent = e.TempMessage;
                    messagebox.serviceMainGrid = this;
                    messagebox.ChatTransferArgs = e;
                    messagebox.Show();
                    messagebox.Init();
                    messagebox.Activate();
                }
            }
            catch(Exception ex) {
               ShowAlertBox("LCServiceMainGrid_New", "DoShowChatTransferNotify", GetDynamicString("Error_InitControl"), GetDynamicString("Error_InitControl"), ex, AlertType.ULTRABIT);
            }
        }
        private void Pop_ChatTransfer_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hover flag lets a forced close in Switch_ChatTransferPanel skip closing while
            // the pointer is over the panel.
            this.Panel_transfer.IsMouseOverChatTransferPanel = true;
        }

        private void Pop_ChatTransfer_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Panel_transfer.IsMouseOverChatTransferPanel = false;
        }

        /// <summary>
        /// Hooks the panel to this grid the first time. A normal call toggles the popup, and
        /// opening loads fresh data with LC_GetData and then panel.BindData. A forced close only
        /// closes the popup when the panel reports that the pointer is not over it.
        /// </summary>
        public void Switch_ChatTransferPanel(bool isforceclose, Popup pop, LCServiceChatTransferPanel panel)
        {
            if (pop != null)
            {
                if (panel != null && panel.maingrid == null)
                {
                    panel.maingrid = this;
                }
                #region 操控小窗口是否显示
                if (!isforceclose)
                {
                    if (pop.IsOpen == false)
                    {
                        pop.IsOpen = true;
                        if (panel != null)
                        {
                            LC_GetData();
                            panel.BindData();
                        }
                    }
                    else
                    {
                        // Clearing the hover flag on a toggle-close stops a stale true value from
                        // blocking the next forced close.
                        pop.IsOpen = false;
                        panel.IsMouseOverChatTransferPanel = false;
                    }
                }
                else
                {
                    if (!panel.IsMouseOverChatTransferPanel)
                    {
                        pop.IsOpen = false;
                    }
                }
                #endregion
            }
        }
        #endregion

        #region KnowledgeItemsPanel

        private void Pop_KnowledgeItems_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Panel_GeneralWords.IsMouseOverKnowledgeItemsPanel = true;
        }

        private void Pop_KnowledgeItems_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Panel_GeneralWords.IsMouseOverKnowledgeItemsPanel = false;
        }
        /// <summary>
        /// Same toggle and hover rules as the transfer panel, but opening only calls panel.BindData
        /// and does not call LC_GetData.
        /// </summary>
        public void Switch_KnowledgeItemsPanel(bool isforceclose, Popup pop, LCServiceKnowledgeItemsPanel panel)
        {
            if (pop != null)
            {
                if (panel != null && panel.maingrid == null)
                {
                    panel.maingrid = this;
                }
                #region 操控小窗口是否显示
                if (!isforceclose)
                {
                    
                    if (pop.IsOpen == false)
                    {
                        pop.IsOpen = true;
                        if (panel != null)
                        {
                            panel.BindData();
                        }
                    }
                    else
                    {
                        pop.IsOpen = false;
                        panel.IsMouseOverKnowledgeItemsPanel = false;
                    }
                }
                else
                {
                    if (!panel.IsMouseOverKnowledgeItemsPanel)
                    {
                        pop.IsOpen = false;
                    }
                }
                #endregion
            }
        }
        #endregion

        #region Emoctions
        /// <summary>
        /// Hooks the face panel to this grid the first time, then toggles the popup. A forced close
        /// always closes it, with no hover check. Errors are logged, not shown.
        /// </summary>
        public void Switch_FacePanel(bool isforceclose, Popup pop, LCServiceChatFacePanel facepanel)
        {
            try {
                if (pop != null)
                {
                    if (facepanel != null && facepanel.maingrid == null)
                    {
                        facepanel.maingrid = this;
                    }
                    #region 操控小窗口是否显示
                    if (!isforceclose)
                    {
                        if (pop.IsOpen == false)
                        {
                            pop.IsOpen = true;
                        }
                        else
                        {
                            pop.IsOpen = false;
                        }
                    }
                    else
                    {
                        pop.IsOpen = false;
                    }
                    #endregion
                }
            }
            catch(Exception ex) {
               UserErrorLog.Log(ex, "LCServiceMainGrid_new / Switch_FacePanel()");
            }
        }

        public void GetFace(Image face, RichEditor editor)
        {
            // The image file name comes from the clicked face's Tag and is loaded as a .png from
            // the assembly's Images folder. The Tag is copied to the new image so the inserted
            // image carries the same value.
            string faceFileName = face.Tag.ToString();
            AcmBitmapImageHolder bitmapImageHolder = new AcmBitmapImageHolder(new Uri("pack://application:,,,/LiveChat.UserControls;component/Images/" + faceFileName + ".png", UriKind.RelativeOrAbsolute));
            Image img = bitmapImageHolder.Image;
            img.Tag = face.Tag;
            InlineUIContainer iuic = new InlineUIContainer(img);//不能设置image的size或者stretch属性，否则显示error

            Paragraph thisp;
            TextPointer curtp = editor.RichTextBox.CaretPosition;

            thisp = curtp.Paragraph;

            // If the caret is not inside a paragraph, a new empty one is appended at the end of
            // the document and the image goes there.
            if (thisp == null)//curtp不为一个Paragraph
            {
                thisp = new Paragraph();
                editor.RichTextBox.Document.Blocks.Add(thisp);
            }

            // Text of the run before the caret, used below to split that run at the caret.
            string whobeforeit = curtp.GetTextInRun(LogicalDirection.Backward);
            TextPointer canPos = curtp.GetNextContextPosition(LogicalDirection.Backward);

            // In an empty paragraph the image is simply added and the caret moved past it. This is
            // the only path that closes Pop_ChatFace.
            if (thisp.Inlines.Count == 0)//当块中不包含任何内容时
            {
                thisp.Inlines.Add(iuic);
                editor.RichTextBox.CaretPosition = thisp.Inlines.LastInline.ElementEnd;
                this.Pop_ChatFace.IsOpen = false;
                return;
            }

            // First case: the caret sits right after an existing inline image (offset 0 or 1 from
            // its end). The new image goes directly after it, and at offset 0 the caret is moved
            // two positions forward. Each path returns right after changing Inlines, so the
            // foreach never continues over a changed collection.
            foreach (Inline il in thisp.Inlines)
            {
                if (il is InlineUIContainer)
                {
                    if (il.ElementEnd.GetOffsetToPosition(curtp) == 0 || il.ElementEnd.GetOffsetToPosition(curtp) == 1)
                    {
                        thisp.Inlines.InsertAfter(il, iuic);
                        if (il.ElementEnd.GetOffsetToPosition(curtp) == 0)
                        {
                            editor.RichTextBox.CaretPosition = curtp.GetPositionAtOffset(2, LogicalDirection.Forward);
                        }
                        return;
                    }
                }
            }

            // Second case: the caret is inside a text run. The run is split into the text before
            // the caret, the image and the rest, and the original run is removed. Example: run
            // "hello" with the caret after "he" gives "he", image, "llo".
            foreach (Inline il in thisp.Inlines)
            {
                if (il is Run)
                {
                    if (il.ContentStart.GetOffsetToPosition(canPos) == 0 || il.ContentStart.GetOffsetToPosition(canPos) == -1)
                    {
                        Run r = (Run)il;
                        string whoafterit = r.Text.Substring(whobeforeit.Length, r.Text.Length - whobeforeit.Length);
                        thisp.Inlines.InsertBefore(il, new Run(whobeforeit));
                        thisp.Inlines.InsertBefore(il, iuic);
                        thisp.Inlines.InsertAfter(il, new Run(whoafterit));
                        thisp.Inlines.Remove(il);
                        return;
                    }
                }
            }
        }
        #endregion


        #region ResetUI
        public void ResetUI()
        {
        }
        /// <summary>
        /// 重置按钮（表情）
        /// </summary>
        public void ResetFaceToggleButton(LCChatToolBar toolbar)
        {
            if (toolbar != null)
            {
                toolbar.Btn_ChatFace.IsChecked = false;
            }
        }
        /// <summary>
        /// 重置按钮（知识库）
        /// </summary>
        public void ResetKnowledgeBaseToggleButton()
        {
            ChatToolBar1.Btn_KnowledgeBase.IsChecked = false;
        }
        /// <summary>
        /// 重置按钮(转接)
        /// </summary>
        public void ResetChatTransferToggleButton(bool ismouseover, LCChatToolBar toolbar)
        {
            if (!ismouseover)
            {
                if (toolbar != null)
                {
                    toolbar.Btn_ChatTransfer.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// 重置按钮（快捷回复）
        /// </summary>
        public void ResetKnowledgeItemsToggleButton(bool ismouseover, LCChatToolBar toolbar)
        {
            if (!ismouseover)
            {
                if (toolbar != null)
                {
                    toolbar.Btn_KnowledgeItems.IsChecked = false;
                }
            }
        }
        #endregion






        //获取图片的宽高，无法识别时为-1
        void TestPicWH(string path,byte[] testbytes,out int w,out int h)
        {
            // Both sizes start at -1, so an unknown header, a missing file or any other exception
            // (such as fewer than two test bytes) ends with -1, -1.
            w = -1;
            h = -1;
            try
            {
                byte[] filetext = new byte[2] { testbytes[0], testbytes[1] };//jpg是 255216,Gif是 7173
                #region 获取文件头
                // The key is the decimal text of the first byte followed by that of the second,
                // with no separator; for example bytes 71 and 73 give "7173", the case the code
                // labels as GIF.
                string strFileTest = filetext[0].ToString() + filetext[1].ToString();
                switch (strFileTest)
                {
                    case "255216":
                        #region 测试jpg图片的真实大小
                        // Each known header case opens the file at path as a System.Drawing.Bitmap
                        // only to read its width and height, and the using block releases the file
                        // handle right away.
                        using (System.Drawing.Bitmap m = new System.Drawing.Bitmap(path))
                        {
                            w = m.Width;
                            h = m.Height;
                        }
                        #endregion
                        break;
                    case "7173":
                        #region 测试Gif图片的真实大小
                        using (System.Drawing.Bitmap mm = new System.Drawing.Bitmap(path))
                        {
                            w = mm.Width;
                            h = mm.Height;
                        }
                        #endregion
                        break;
                    case "6677":
                        #region 测试BMP图片的真实大小
                        using (System.Drawing.Bitmap mmm = new System.Drawing.Bitmap(path))
                        {
                            w = mmm.Width;
                            h = mmm.Height;
                        }
                        #endregion
                        break;
                    case "13780":
                        #region 测试PNG图片的真实大小
                        using (System.Drawing.Bitmap mmmm = new System.Drawing.Bitmap(path))
                        {
                            w = mmmm.Width;
                            h = mmmm.Height;
                        }
                        #endregion
                        break;
                }
                #endregion
            }
            catch
            {
                w = -1;
                h = -1;
            }
        }
    }
}
