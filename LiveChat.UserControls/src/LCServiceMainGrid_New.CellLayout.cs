/*
 * Keeps a grid of at most six chat windows, one per chat session, in step with several collections
 * keyed by chat session ID. CellWindowsDict and CellWindowsList hold the windows shown in
 * PanelGrid, and HiddenCellWindowsDict and HiddenCellWindowsList hold windows that are built but
 * not shown. ChatSuitDict holds each session's colour and hotkey number, and DragableLabelDict
 * holds the visitor avatar labels. New_ChatWindowsLayout adds, restores, hides or closes one
 * session's window, then re-splits the grid for the given cell count through SplitGrid and
 * LocatedCell. CreateHiddenCell builds a window straight into the hidden set, and ReplaceCell
 * swaps a hidden window into a visible window's grid slot, using SwapDragableLabel to exchange the
 * two sessions' colours.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;
using LiveChat.ToolKit;
using LiveChat.Entities;
using LiveChat.CustomControls;
using System.Windows.Threading;
using System.Data;
using LiveChat.UserControls;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 新的客服嵌入对话窗口容器，自定义分区
    /// </summary>
    public partial class LCServiceMainGrid_New : UserControl
    {
        #region 聊天窗口布局容器
        /// <summary>
        /// 创建新的聊天界面父容器
        /// </summary>
        /// <param name="ID">表示新客服对话窗口宫格型窗口的数量，ID值为0：表示删除所有对话窗口(初始化对话窗口) / ID大于0：表示动态设置对话窗口的数量</param>
        /// <param name="visitor">对话窗口服务的访客</param>
        /// <param name="chatsessionid">对话窗口提供服务的会话标识</param>
        /// <param name="IsAdd">标识添加或删除访客对话窗口</param>
        public void New_ChatWindowsLayout(int ID, TestVisitor visitor, Guid chatsessionid, bool IsAdd)
        {
            // A cell count of zero always means tearing down: the add branch is skipped even if
            // the caller passed IsAdd true, and the layout part at the end resets the grid to one
            // empty cell.
            if (ID == 0)
            {
                IsAdd = false;
            }

            // With one cell the background picture is cleared; it is shown again only by the ID 0
            // branch at the end.
            if (ID == 1)
            {
                ClearBackGroundPic();
            }

            // Any exception, including a missing key in one of the dictionaries read with the
            // indexer below, lands in the catch at the end, which shows an error alert instead of
            // propagating.
            try
            {
                // With a null visitor nothing is added or removed; the call only re-lays out the
                // grid for ID cells, or clears it for 0.
                if (null != visitor)
                {
                    #region 添加或者删除聊天窗口

                    //是否为插入客户对话窗口
                    if (IsAdd)
                    {
                        // Adding a window resets both flags to false, so the current-window logic
                        // below and in ReplaceCell works with a single current window.
                        AllowMultiCurrentCellWindow = false;
                        IsSendMultiple = false;

                        // An empty session ID skips the add entirely, but the grid is still
                        // re-split below.
                        if (chatsessionid != Guid.Empty)
                        {

                            LCCellChatWinDow winDow;

                            #region 如果天窗口已经存在则返回

                            // A window already in the grid is never added twice; in normal mode it
                            // becomes the current window, and either way the method returns before
                            // the grid is re-split.
                            if (CellWindowsDict.ContainsKey(chatsessionid))
                            {

                                if (IsNormalMode)
                                {
                                    //对窗口进行获得速达操作
                                    winDow = CellWindowsDict[chatsessionid];
                                    // Order matters here: LeaveCurrent is called while
                                    // CurrentCellWindow still holds the previous window, and
                                    // EnterCurrent only after the new one is assigned.
                                    winDow.CanSetCurrent = true;
                                    LeaveCurrent();
                                    CurrentCellWindow = winDow;
                                    EnterCurrent();
                                    AllowSwitchCurrent = true;
                                    SwitchCurrent();
                                    UpdateCurrentVisitorInfo(winDow.Visitor);
                                }
                                return;
                            }
                            #endregion

                            // Both add paths read the avatar label from DragableLabelDict with the
                            // indexer, so a label must already exist for the session before its
                            // window is added.
                            LCDragbleLabel cliclabel;

                            #region 不在宫格中
                            //如果不在宫格中
                            if (HiddenCellWindowsDict.ContainsKey(chatsessionid))  //如果天窗口存在hiddentDictionary最小化状态则
                            {
                                //获取隐藏窗口
                                winDow = HiddenCellWindowsDict[chatsessionid];

                                //匹配访客图标
                                cliclabel = DragableLabelDict[chatsessionid];

                                //获取聊天项
                                if (ChatSuitDict.ContainsKey(chatsessionid))
                                {
                                    // Hidden window case: the existing window is reused, so its
                                    // chat log is kept, and only its colour and the sets it
                                    // belongs to change.
                                    ChatSuit chatsuit = ChatSuitDict[chatsessionid];

                                    // "gray" is what the hide branch below writes after giving the
                                    // colour back, so a hidden session has no colour of its own
                                    // and takes a fresh one from GetColor; "waitcolor" is replaced
                                    // the same way.
                                    if (chatsuit.Color == "waitcolor" || chatsuit.Color == "gray")
                                    {
                                        chatsuit.Color = GetColor();
                                    }

                                    //恢复访客头像底色
                                    cliclabel.UpdateColor(chatsuit.Color);
                                    //关闭访客头像高亮状态
                                    cliclabel.GetHighLightBorder();
                                    //恢复对话窗口色彩
                                    winDow.UpdateAppearance(chatsuit.Color);
                                }

                                //清除未读消息状态
                                cliclabel.ClearUnreadCount();
                                //将窗口从hidden集合中移除
                                RemoveFromHidden(chatsessionid);
                                //将窗口添加到可见集合中
                                JoinInVisible(chatsessionid, winDow);
                                //容器布局
                                SetCellContainer(PanelGrid, winDow, winDow._name);
                                //设置当前窗口
                                if (CurrentCellWindow == null)
                                {
                                    // A restored window becomes current only when nothing is
                                    // current; otherwise the current window keeps the focus.
                                    CurrentCellWindow = winDow;
                                    EnterCurrent();
                                    AllowSwitchCurrent = true;
                                    SwitchCurrent();
                                }

                            }
                            else  //如果是新窗口加入
                            {

                                #region 新客户的建立聊天通道

                                //获取访客头像
                                cliclabel = DragableLabelDict[chatsessionid];

                                // New window case: the session has neither a visible nor a hidden
                                // window, so one is built and filled with an earlier log, a
                                // transferred log or a greeting.
                                ChatSuit chatsuit;

                                #region 初始化新的聊天界面所需信息

                                if (ChatSuitDict.ContainsKey(chatsessionid))
                                {
                                    chatsuit = ChatSuitDict[chatsessionid];
                                    if (chatsuit.Color == "waitcolor" || chatsuit.Color == "gray")
                                    {
                                        chatsuit.Color = GetColor();
                                    }

                                    cliclabel.UpdateColor(chatsuit.Color);
                                    cliclabel.GetHighLightBorder();
                                }
                                else
                                {
                                    // A new ChatSuit is created from the session ID and stored, so
                                    // later indexer lookups such as in the remove branch and
                                    // ReplaceCell find it.
                                    chatsuit = new ChatSuit(chatsessionid);
                                    if (!ChatSuitDict.ContainsKey(chatsessionid))
                                    {
                                        ChatSuitDict.Add(chatsessionid, chatsuit);
                                    }
                                    else
                                    {
                                        ChatSuitDict[chatsessionid] = chatsuit;
                                    }
                                }

                                #endregion

                                //创建客户对话窗口
                                winDow = new LCCellChatWinDow(chatsuit, visitor, this, !IsNormalMode, cliclabel.iconfullname);

                                //容器布局
                                SetCellContainer(PanelGrid, winDow, winDow._name);

                                //将窗口从HiddenDict移入CellDict
                                RemoveFromHidden(chatsessionid, winDow);

                                //将窗口添加到可见集合中
                                JoinInVisible(chatsessionid, winDow);

                                // The chat log box is made read-only right after creation;
                                // CreateHiddenCell does the same for windows built hidden.
                                winDow.ChatLogBox.m_RTB.IsReadOnly = true;

                                #region 转接访客聊天的ChatSessionID登记

                                // IsTransferChat is a shared field that is reset for each new
                                // window. The entry in LCUser.ReceivedTransferList is removed once
                                // read, so a session counts as transferred only for the first
                                // window built for it, here or in CreateHiddenCell.
                                IsTransferChat = false;
                                if (LCUser.ReceivedTransferList != null && LCUser.ReceivedTransferList.ContainsKey(chatsessionid))
                                {
                                    IsTransferChat = LCUser.ReceivedTransferList.ContainsKey(chatsessionid);
                                    LCUser.ReceivedTransferList.Remove(chatsessionid);
                                }

                                #endregion

                                #region 将新项加入聊天状态管理类RequestStateManager同时启动开场白处理

                                // Initial content is chosen in this order: a session in
                                // LCUser.LastChatingList gets its earlier conversation rewritten
                                // into the window; otherwise a transferred session gets the old
                                // log, and any other session gets the automatic greeting if it is
                                // enabled.
                                if (LCUser.LastChatingList != null && LCUser.LastChatingList.ContainsKey(chatsessionid))
                                {
                                    //读取旧的对话
                                    winDow.ReWriteCurrentChatLog();
                                }
                                else //开场白，或者转接客户聊天记录的处理
                                {

                                    if (!IsTransferChat)
                                    {
                                        // AutoResponsion is nullable; GetValueOrDefault treats an
                                        // unset value as false, so no greeting is sent in that
                                        // case.
                                        if (LCUser.Setting.AutoResponsion.GetValueOrDefault())
                                        {
                                            // The greeting text is localized to the window's chat
                                            // language and then sent in black at size 12 with no
                                            // extra blocks.
                                            string GreetingText = LCUser.GetLanguageStringForRead(LCUser.Setting.AutoResponsionGreeting, winDow.GetChatLanguage);
                                            winDow.SendMessage(false, "black", 12, GreetingText, (Block[])null, true);
                                        }
                                    }
                                    else //如果是转接访客的聊天记录的处理
                                    {
                                        // AcceptedChatDict maps the new session to the session it
                                        // was transferred from, and that earlier ID keys the
                                        // stored log in OldChatLogDict; if either lookup fails,
                                        // the window starts empty.
                                        Guid TransferChatSessionID = Guid.Empty;
                                        if (AcceptedChatDict.ContainsKey(chatsessionid))
                                        {
                                            TransferChatSessionID = AcceptedChatDict[chatsessionid];
                                        }
                                        if (TransferChatSessionID != Guid.Empty && OldChatLogDict.ContainsKey(TransferChatSessionID))
                                        {
                                            TestChatLog[] TransferChatLogs = OldChatLogDict[TransferChatSessionID];
                                            winDow.WriteOldChatLog(TransferChatLogs);
                                        }
                                    }
                                }

                                #endregion

                                #endregion
                            }
                            #endregion

                            #region 对新窗口的处理
                            // After the hidden branch above this check is already false, so in
                            // practice it only makes a newly built window current when none is.
                            if (CurrentCellWindow == null)
                            {
                                //窗口设置为当前窗口
                                CurrentCellWindow = winDow;
                                EnterCurrent();
                                AllowSwitchCurrent = true;
                                SwitchCurrent();
                            }
                            #endregion

                        }

                    }
                    else //将客户的对话窗口移除聊天界面
                    {
                        // Removal only acts on windows in the grid; for any other session the else
                        // below returns and skips the relayout.
                        if (CellWindowsDict.ContainsKey(chatsessionid))
                        {
                            LCCellChatWinDow deleteWindow = CellWindowsDict[chatsessionid];
                            // The suit is read with the indexer, so it must exist in ChatSuitDict;
                            // a missing entry throws into the catch.
                            ChatSuit chatsuit = ChatSuitDict[chatsessionid];

                            #region 如果是手动结束聊天的情况，或访客已离开/被踢出网站的情况         释放资源，关闭对话窗口

                            // A window whose chat has ended is closed for good: its colour and
                            // hotkey number go back to their pools, its suit and avatar label are
                            // dropped, and it leaves the grid without joining the hidden set.
                            if (deleteWindow.IsChatEnded)
                            {
                                if (chatsuit != null)
                                {
                                    ReleaseColor(chatsuit.Color);
                                    ReleaseKeyNO(chatsuit.HotKeyNO);
                                }

                                if (ChatSuitDict.ContainsKey(chatsessionid)) ChatSuitDict.Remove(chatsessionid);

                                RemoveDragableLabel(visitor, chatsessionid);
                                chatingcount = chatlist.Children.Count;

                                if (CurrentCellWindow == deleteWindow)
                                {
                                    CurrentCellWindow = null;
                                }

                                // With ID 0 every window is being torn down, so the whole current
                                // list is emptied and the visitor info is cleared; otherwise only
                                // this window leaves the list.
                                if (ID == 0)
                                {
                                    CurrentCellWindowList.Clear();
                                    SwitchCurrent();
                                    UpdateCurrentVisitorInfo(null);
                                }
                                else
                                {
                                    ///从CurrentWindowList里移除
                                    if (CurrentCellWindowList.Contains(deleteWindow)) CurrentCellWindowList.Remove(deleteWindow);
                                }

                                //从窗口加载器中移除
                                RemoveCellFromContainer(PanelGrid, deleteWindow, deleteWindow.Name);
                                //将窗口从可见集合中移除
                                RemoveFromVisible(chatsessionid);
                            }
                            #endregion

                            #region 如果只是只是将此对话窗口隐藏聊天窗口的情况

                            else
                            {

                                #region 释放访客头像资源

                                // Hiding keeps the window and its suit but gives the colour back
                                // and marks the suit "gray", which is what makes the add branch
                                // pick a new colour when the window is restored.
                                if (ChatSuitDict.ContainsKey(chatsessionid))
                                {

                                    chatsuit = ChatSuitDict[chatsessionid];

                                    //释放访客头像
                                    ReleaseColor(chatsuit.Color);
                                    //灰度
                                    chatsuit.Color = "gray";

                                    LCDragbleLabel label = DragableLabelDict[chatsessionid];
                                    label.UpdateAppearance(chatsuit);
                                    label.SetCurrentAppearance(chatsuit.Color);
                                    // The face icon path is built by replacing "_40.jpg" with
                                    // ".jpg" in the suit's icon name, as a relative pack URI under
                                    // this assembly's Images folder.
                                    label.Img_faceicon.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/" + label.ChatSuit.IconfullName.Replace("_40.jpg", ".jpg"), UriKind.Relative));
                                    // Unread counts are cleared only when all windows are being
                                    // torn down (ID 0); hiding a single window leaves its counter.
                                    if (ID == 0)
                                    {
                                        label.ClearUnreadCount();
                                    }

                                    label.RemoveCurrentAppearance();
                                    label.RemoveHighlightBorder();
                                }

                                #endregion

                                #region 记录被删除的CurrentWindow，同时调整CurrentWindow使用切换前的CurrentWindow

                                // With ID 0 the current state is reset only when the hidden window
                                // is the current one, and then the whole current list goes with
                                // it. Otherwise the window is dropped as current and from the list
                                // separately, with its look reset in each case that applies.
                                if (ID == 0)
                                {
                                    if (CurrentCellWindow == deleteWindow)
                                    {
                                        CurrentCellWindow = null;
                                        CurrentCellWindowList.Clear();
                                        deleteWindow.GetNonCurWinAppearance();
                                        SwitchCurrent();
                                        UpdateCurrentVisitorInfo(null);
                                    }
                                }
                                else
                                {
                                    if (CurrentCellWindow == deleteWindow)
                                    {
                                        CurrentCellWindow = null;
                                        deleteWindow.GetNonCurWinAppearance();
                                    }

                                    if (CurrentCellWindowList.Contains(deleteWindow))
                                    {
                                        CurrentCellWindowList.Remove(deleteWindow);
                                        deleteWindow.GetNonCurWinAppearance();
                                    }
                                }

                                #endregion

                                //从窗口加载器中移除
                                RemoveCellFromContainer(PanelGrid, deleteWindow, deleteWindow.Name);

                                //将窗口从可见集合中移除
                                RemoveFromVisible(chatsessionid);
                                // The window joins the hidden set only after leaving the grid and
                                // the visible set, so the add branch or ReplaceCell can bring it
                                // back later with its log intact.
                                JoinInHidden(chatsessionid, deleteWindow);

                            }
                            #endregion

                        }
                        else //不在宫格中的窗口不做处理
                        {
                            // Returning here leaves the grid unchanged for a session that has no
                            // window in it.
                            return;
                        }
                    }
                    #endregion
                }

                #region 统一格式分隔包含对话窗口的容器

                // Relayout: a positive ID is the number of cells and re-splits PanelGrid, while ID
                // 0 clears it.
                if (ID > 0)
                {
                    #region 对当前访客信息视图进行切换

                    if (CurrentCellWindow != null)
                    {
                        UpdateCurrentVisitorInfo(CurrentCellWindow.Visitor);
                    }
                    else
                    {
                        UpdateCurrentVisitorInfo(null);
                    }
                    #endregion

                    #region 获取按钮色彩队列

                    // The colour and hotkey number pools are refreshed after the adds or removals
                    // above and before the cells are placed.
                    UpdateColorDict();

                    #endregion

                    #region 获取按钮热键号队列

                    UpdateHotKeyNoDict();

                    #endregion

                    #region 设置grid分隔格式

                    int m_rows = 1;

                    int m_cols = 1;

                    // SplitGrid always assigns both out values, so the initial 1s only matter to
                    // the compiler.
                    SplitGrid(PanelGrid, ID, out m_rows, out m_cols);

                    #endregion

                    #region 初始化控件位置，初始化窗口CellIndex属性值

                    // LocatedCell indexes CellWindowsList from ID-1 down to 0, so the list must
                    // hold at least ID windows here; the last of them is the one marked
                    // CanSetCurrent and scrolled to its end.
                    LocatedCell(CellWindowsList, ID, m_rows, m_cols);

                    #endregion

                    #region 偈置对话窗口外观属性，占据当前窗口的对话窗口必须为宫格对话窗口

                    // The current window's look is reapplied after the cells are placed.
                    if (CurrentCellWindow != null)
                    {
                        CurrentCellWindow.GetCurWinAppearance();
                    }
                    #endregion

                    //设置当前对话窗口数量
                    cellwindowscount = ID;

                    //发送全部按钮为选中状态时
                    if (Chk_SendAll.IsChecked==true)
                    {
                        Chk_SendAll.IsChecked = true;
                    }

                }
                else
                {
                    #region 清除所有容器内容

                    // The grid is reset to one row and one column with no children, the same 1x1
                    // shape SplitGrid makes for a single window.
                    PanelGrid.ColumnDefinitions.Clear();
                    PanelGrid.RowDefinitions.Clear();
                    PanelGrid.ColumnDefinitions.Insert(0, new ColumnDefinition { Name = "NewColumn1" });
                    PanelGrid.RowDefinitions.Insert(0, new RowDefinition { Name = "NewRow1" });
                    PanelGrid.Children.Clear();

                    #endregion

                    // The colour pool reset and the clearing of CellWindowsDict and
                    // CellWindowsList happen only when no window is current; the hidden set is
                    // left as it is.
                    if (CurrentCellWindow == null)
                    {
                        UpdateColorDict(true);
                    }
                    if (CurrentCellWindow == null)
                    {
                        CellWindowsDict.Clear();
                        CellWindowsList.Clear();
                    }

                    #region 初始化

                    cellwindowscount = 0;

                    #endregion

                    #region 显示背景图

                    // The background picture comes back only here, once the grid is empty; it is
                    // cleared when ID is 1 at the top.
                    ShowBackGroundPic();
                    #endregion

                    #region 刷新聊天快捷按钮栏

                    RefreshChatToolbar();

                    #endregion
                }

                #endregion

            }
            catch (Exception ex)
            {
                // Errors are reported through an alert with localized title and description
                // strings rather than rethrown.
                ShowAlertBox("LCServiceMainGrid_New", "New_ChatWindowsLayout", GetDynamicString("Error_InitControl"), GetDynamicString("Error_InitControl_Desc"), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// 通过对话窗口数量来分隔grid
        /// </summary>
        private void SplitGrid(ContainerGrid grid, int count, out int m_rows, out int m_cols)
        {
            // The out values are set before the null check, so a null grid still yields 1x1.
            m_rows = 1;
            m_cols = 1;
            if (grid == null) return;
            grid.ColumnDefinitions.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Insert(0, new ColumnDefinition { Name = "NewColumn1" });

            // The shape grows with the count: 1 gives 1x1, 2 gives one row by two columns, 3 or 4
            // give 2x2, and 5 or more give three rows by two columns, so at most six cells exist.
            if (count >= 2)
            {
                // New definitions are inserted at index 0, so their names end up in reverse order;
                // they are created without sizes and share the space equally.
                grid.ColumnDefinitions.Insert(0, new ColumnDefinition { Name = "NewColumn2" });
                m_cols = 2;

            }
            grid.RowDefinitions.Insert(0, new RowDefinition { Name = "NewRow1" });

            if (count >= 3)
            {
                grid.RowDefinitions.Insert(0, new RowDefinition { Name = "NewRow2" });
                m_rows = 2;

            }

            if (count >= 5)
            {
                grid.RowDefinitions.Insert(0, new RowDefinition { Name = "NewRow3" });
                m_rows = 3;

            }

        }

        /// <summary>
        /// Places the first count windows of contentlist, walking from the last one backward and
        /// filling the rightmost column bottom to top, then the column to its left. When window 0
        /// would land below row 0, it moves to row 0 and spans two rows instead. Example, 3 windows
        /// in 2x2: window 2 gets row 1 col 1, window 1 gets row 0 col 1, and window 0 would get row
        /// 1 col 0 but takes row 0 col 0 spanning two rows.
        /// </summary>
        private void LocatedCell(System.Collections.Generic.List<LCCellChatWinDow> contentlist, int count, int m_rows, int m_cols)
        {
            int N = m_rows * m_cols;
            int count_row = m_rows;
            int count_col = m_cols;
            count_col--;
            LCCellChatWinDow currentwindow = null;
            for (int i = count - 1; i >= 0; i--)
            {
                count_row--;
                // When a column is used up, the walk wraps to the bottom row of the column to its
                // left. Example, 5 windows in 3x2: windows 4, 3 and 2 take rows 2, 1 and 0 of col
                // 1, window 1 takes row 2 of col 0, and window 0 moves from row 1 to row 0 with
                // span 2.
                if (count_row < 0)
                {
                    count_col--;
                    count_row = m_rows - 1;
                }

                LCCellChatWinDow cellwindow = contentlist[i];

                // Only the first window visited, the last one in the list, is marked CanSetCurrent
                // and scrolled to its newest message.
                if (currentwindow == null)
                {
                    currentwindow = cellwindow;
                    currentwindow.CanSetCurrent = true;
                    currentwindow.ChatLogBox.m_RTB.ScrollToEnd();
                }

                // Every placed window gets a zero margin and a one-pixel border, whatever it had
                // before.
                cellwindow.Margin = new Thickness(0, 0, 0, 0);
                cellwindow.outborder.BorderThickness = new Thickness(1, 1, 1, 1);
                int rowIndex = count_row;
                int colIndex = count_col;
                int rowSpan = 0;

                if ((i == 0) && (rowIndex > 0))
                {
                    rowIndex = 0;
                    rowSpan = 2;
                }
                cellwindow.SetValue(Grid.ColumnProperty, colIndex);
                cellwindow.SetValue(Grid.RowProperty, rowIndex);
                if (rowSpan > 0)
                {
                    cellwindow.SetValue(Grid.RowSpanProperty, rowSpan);
                }
                else
                {
                    // RowSpan is set back to 1 explicitly, so a window that spanned two rows in an
                    // earlier layout does not keep that span.
                    cellwindow.SetValue(Grid.RowSpanProperty, 1);
                }
                N--;

            }

        }

        #endregion

        #region 重建Hidden状态的聊天对话框
        /// <summary>
        /// 重建Hidden状态的聊天对话框
        /// </summary>
        public void CreateHiddenCell(TestVisitor visitor)
        {

            #region 获取对话窗口

            LCCellChatWinDow newWindow;
            Guid ChatSessionID;

            // The session ID is looked up by visitor ID, first among LCUser.VisitorChatRequestList
            // and then LCUser.MyChatVisitorLists; if neither has it, an info alert is shown and
            // nothing is built.
            if (LCUser.VisitorChatRequestList.ContainsKey(visitor.VisitorId))
            {
                ChatSessionID = LCUser.VisitorChatRequestList[visitor.VisitorId];
            }
            else if (LCUser.MyChatVisitorLists.ContainsKey(visitor.VisitorId))
            {
                ChatSessionID = LCUser.MyChatVisitorLists[visitor.VisitorId];
            }
            else
            {
                ShowAlertBox("LCServiceMainGrid_New.cs / CreateHiddenCell()", "Not found chatsessionid , visitorid=" + visitor.VisitorId.ToString(), AlertType.Info);
                return;
            }

            // The avatar label must exist for the session; this method has no catch, so a missing
            // label throws to the caller.
            LCDragbleLabel cliclabel = DragableLabelDict[ChatSessionID];

            #endregion

            // An already hidden session is left alone, so its window and log are not replaced.
            if (HiddenCellWindowsDict.ContainsKey(ChatSessionID))
            {
                return;
            }
            else
            {
                // An existing suit is reused; otherwise GetChatSuit builds one and it is stored so
                // later indexer lookups succeed.
                var chatsuit = ChatSuitDict.ContainsKey(ChatSessionID) ? ChatSuitDict[ChatSessionID] : null;
                if (chatsuit == null)
                {
                    chatsuit = GetChatSuit(ChatSessionID);
                    ChatSuitDict.Add(ChatSessionID, chatsuit);
                }
                newWindow = new LCCellChatWinDow(chatsuit, visitor, this, !IsNormalMode, cliclabel.iconfullname);
                newWindow.ChatLogBox.m_RTB.IsReadOnly = true;
                // The window goes only into the hidden dictionary and list, not into PanelGrid's
                // children; New_ChatWindowsLayout or ReplaceCell shows it later.
                HiddenCellWindowsDict.Add(ChatSessionID, newWindow);
                HiddenCellWindowsList.Add(newWindow);
                // Registering the name lets PanelGrid.FindName find the window by _name; the check
                // avoids registering a name twice, which RegisterName rejects with an exception.
                if (PanelGrid.FindName(newWindow._name) == null)
                {
                    PanelGrid.RegisterName(newWindow._name, newWindow);
                }

                #region 客服转接访客时的处理

                ///处理转接访客聊天的情况

                IsTransferChat = false;
                if (LCUser.ReceivedTransferList != null && LCUser.ReceivedTransferList.ContainsKey(ChatSessionID))
                {
                    IsTransferChat = LCUser.ReceivedTransferList.ContainsKey(ChatSessionID);
                    LCUser.ReceivedTransferList.Remove(ChatSessionID);
                }

                #endregion

                #region 开场白，或者转接客户聊天记录的处理

                // The initial content follows the same rules as a new window in
                // New_ChatWindowsLayout, except that LCUser.LastChatingList is not consulted: a
                // transferred session gets the earlier session's log, and any other session gets
                // the greeting when enabled.
                if (IsTransferChat)
                {
                    Guid TransferChatSessionID = Guid.Empty;
                    if (AcceptedChatDict.ContainsKey(ChatSessionID))
                    {
                        TransferChatSessionID = AcceptedChatDict[ChatSessionID];
                    }
                    if (TransferChatSessionID != Guid.Empty && OldChatLogDict.ContainsKey(TransferChatSessionID))
                    {
                        TestChatLog[] TransferChatLogs = OldChatLogDict[TransferChatSessionID];
                        newWindow.WriteOldChatLog(TransferChatLogs);
                    }
                }
                else
                {
                    if (LCUser.Setting.AutoResponsion.GetValueOrDefault())
                    {
                        string GreetingText = LCUser.GetLanguageStringForRead(LCUser.Setting.AutoResponsionGreeting, newWindow.GetChatLanguage);
                        newWindow.SendMessage(false, "black", 12, GreetingText, (Block[])null, true);
                    }
                }
                #endregion
            }
        }
        #endregion

        #region 刷新一个Hidden类型的对话窗口为Cell类型
        /// <summary>
        /// 刷新一个Hidden类型的对话窗口为Cell类型
        /// </summary>
        public void ReplaceCell(Guid chatsessionid)
        {
            // Only a hidden session can be swapped in; for any other session nothing happens.
            if (HiddenCellWindowsDict.ContainsKey(chatsessionid))
            {

                #region 获取需要置换的Hidden窗口

                LCCellChatWinDow windowssource = HiddenCellWindowsDict[chatsessionid];
                LCCellChatWinDow windowstarget = null;
                // The target is the grid window under the mouse, or else the first grid window, so
                // CellWindowsList must not be empty here.
                foreach (LCCellChatWinDow item in CellWindowsList)
                {
                    if (item.IsMouseOn)
                    {
                        windowstarget = item;
                        break;
                    }
                }

                if (windowstarget == null)
                {
                    windowstarget = CellWindowsList[0];
                }

                // The indices and the target's grid position are read before any removal, so the
                // source can take the target's exact list slot and grid cell, and the target can
                // take the source's slot in the hidden list.
                int index_source = HiddenCellWindowsList.IndexOf(windowssource);
                int index_target = CellWindowsList.IndexOf(windowstarget);

                Object Row = windowstarget.GetValue(Grid.RowProperty);
                Object Column = windowstarget.GetValue(Grid.ColumnProperty);
                Object RowSpan = windowstarget.GetValue(Grid.RowSpanProperty);
                Object ColumnSpan = windowstarget.GetValue(Grid.ColumnSpanProperty);

                //交换Dragbelabel属性
                SwapDragableLabel(windowssource.winid, windowstarget.winid);

                //进行对话窗口的交换
                if (windowssource != windowstarget)
                {
                    // Removing and then inserting at the saved index keeps list order: the source
                    // takes the target's place among the visible windows, and the target takes the
                    // source's place among the hidden ones.
                    if (PanelGrid.Children.Contains(windowstarget)) PanelGrid.Children.Remove(windowstarget);
                    CellWindowsList.Remove(windowstarget);
                    CellWindowsDict.Remove(windowstarget.winid);
                    HiddenCellWindowsList.Remove(windowssource);
                    HiddenCellWindowsDict.Remove(windowssource.winid);

                    if (!PanelGrid.Children.Contains(windowssource)) PanelGrid.Children.Add(windowssource);
                    CellWindowsList.Insert(index_target, windowssource);
                    CellWindowsDict.Add(windowssource.winid, windowssource);
                    HiddenCellWindowsList.Insert(index_source, windowstarget);
                    HiddenCellWindowsDict.Add(windowstarget.winid, windowstarget);

                    // Copying the row, the column and both spans keeps the size of a cell that
                    // spanned two rows, such as LocatedCell's top-left one.
                    windowssource.SetValue(Grid.RowProperty, Row);
                    windowssource.SetValue(Grid.ColumnProperty, Column);
                    windowssource.SetValue(Grid.RowSpanProperty, RowSpan);
                    windowssource.SetValue(Grid.ColumnSpanProperty, ColumnSpan);

                    // When both sessions have labels, this colour is the one SwapDragableLabel
                    // just took from the target, so the incoming window shows the colour of the
                    // slot it replaced.
                    ChatSuit chatsuit = ChatSuitDict[chatsessionid];
                    windowssource.UpdateAppearance(chatsuit.Color);

                }

                #endregion

                windowssource.CanSetCurrent = true;
                // In multi-send mode the focus stays where it is; otherwise the swapped-in window
                // becomes current, with LeaveCurrent before the reassignment and EnterCurrent
                // after it.
                if (!IsSendMultiple)
                {
                    LeaveCurrent();
                    CurrentCellWindow = windowssource;
                    EnterCurrent();
                    SwitchCurrent();
                    UpdateCurrentVisitorInfo(windowssource.Visitor);
                }

            }
        }
        #endregion

        #region 交换聊天对话框中访客头像栏的位置和状态
        /// <summary>
        /// 交换聊天对话框中访客头像栏的位置和状态
        /// </summary>
        public void SwapDragableLabel(Guid sourcechatsession, Guid targetsession)
        {

            // Nothing changes unless both sessions have avatar labels; both must also have suits
            // in ChatSuitDict, because they are read with the indexer.
            if (DragableLabelDict.ContainsKey(sourcechatsession) && DragableLabelDict.ContainsKey(targetsession))
            {
                LCDragbleLabel label1 = DragableLabelDict[sourcechatsession];
                LCDragbleLabel label2 = DragableLabelDict[targetsession];

                string tempcolor1;

                ChatSuit chatsuit1 = ChatSuitDict[sourcechatsession];
                ChatSuit chatsuit2 = ChatSuitDict[targetsession];

                // Colours are exchanged on the suits themselves, for example red and blue become
                // blue and red, and each label then repaints from its suit.
                tempcolor1 = chatsuit1.Color;

                chatsuit1.Color = chatsuit2.Color;
                chatsuit2.Color = tempcolor1;

                label1.UpdateColor(chatsuit1.Color);
                label2.UpdateColor(chatsuit2.Color);

                // The source label gets the highlight border, while the target loses both the
                // border and its current look, matching ReplaceCell moving the source into the
                // grid; both unread counts are cleared.
                label1.GetHighLightBorder();
                label2.RemoveHighlightBorder();

                label1.ClearUnreadCount();
                label2.ClearUnreadCount();

                label2.RemoveCurrentAppearance();
            }
        }
        #endregion

    }
}
