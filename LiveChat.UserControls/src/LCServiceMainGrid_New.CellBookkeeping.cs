/*
 * Keeps track of chat cells (embedded chat views), the draggable visitor labels in the chatlist
 * panel, and the standalone windows a cell can be moved into. Parallel dictionaries and lists hold
 * this state: CellWindowsDict/List, HiddenCellWindowsDict/List, IndependentCellDict,
 * DragableLabelDict and IndependentDragbleLabelDict. PopIndependentCell and PushIndependentCell
 * move a cell and its label between the embedded and independent collections, then refresh the
 * grid, toolbar and visitor info and re-sort the labels. The rest covers the chat-tab new-message
 * tooltip, a pool of default visitor icon names, send-hotkey and setting files saved as XML in the
 * user's folder, file upload, and a periodic connection heartbeat.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection.Emit;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using LiveChat.CustomControls;
using LiveChat.Entities;
using LiveChat.ToolKit;
using WinResource = LiveChat.CustomControls.Properties.Resources;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCServiceMainGrid_New.xaml 的交互逻辑
    /// </summary>
    public partial class LCServiceMainGrid_New : UserControl
    {
        /// <summary>
        /// 显示访客信息框
        /// </summary>
        /// <param name="target"></param>
        public void ShowVisitorInfoPop ( int target )
        {
            // Target 0 opens the popup of whichever label the pointer is over. Target 1 opens it
            // when the pointer is over a label's popup itself, so the popup stays up while the
            // pointer moves into it.
            if ( target == 0 ) {
                foreach ( LCDragbleLabel dl in DragableLabelDict.Values ) {
                    if ( dl.IsMouseOver ) {
                        dl.ShowPop();
                    }
                }
            }
            if ( target == 1 ) {
                foreach ( LCDragbleLabel dl in DragableLabelDict.Values ) {
                    if ( dl.VisitorInfoPop.IsMouseOver ) {
                        dl.ShowPop();
                    }
                }
            }
        }

        /// <summary>
        /// 隐藏访客信息框
        /// </summary>
        public void HideAllVisitorInfoPop ()
        {
            try {
                foreach ( LCDragbleLabel dl in DragableLabelDict.Values ) {
                    // HidePop is called on every label, whether or not its popup is open.
                    dl.HidePop();
                }
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "HideAllVisitorInfoPop" );//此方法实在回调里执行，异常直接抛到ui，导致操作无法持续。         
            }
        }

        /// <summary>
        /// 隐藏除自身外的访客信息框
        /// </summary>
        /// <param name="self"></param>
        public void HideOtherVisitorInfoPop ( LCDragbleLabel self )
        {
            try {
                foreach ( LCDragbleLabel dl in DragableLabelDict.Values ) {
                    // This is a reference comparison, so only the given label keeps its popup.
                    if ( dl != self ) {
                        dl.HidePop();
                    }
                }
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "HideOtherVisitorInfoPop" );//此方法实在回调里执行，异常直接抛到ui，导致操作无法持续。
            }
        }

        /// <summary>
        /// 判断某个节点的Dragblelabel是否存在，避免重复插入
        /// </summary>
        /// <param name="chatsessionid">聊天标识</param>
        /// <returns></returns>
        public bool IsDraglebelExsit ( Guid chatsessionid )
        {
            // The null check is on DragableLabelDict, but the search walks chatlist's children. A
            // label held only in a dictionary and not placed in the panel, such as one moved into
            // an independent window, gives false.
            if ( DragableLabelDict != null ) {
                foreach ( UIElement ele in chatlist.Children ) {
                    // The exact type comparison means subclasses of LCDragbleLabel are not
                    // matched.
                    if ( ele.GetType() == typeof( LCDragbleLabel ) ) {
                        if ( ( ele as LCDragbleLabel ).ChatSessionId == chatsessionid ) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 改变选中多人聊天的tab
        /// </summary>
        public void GetTabControl ()
        {
            // Tab index 1 is selected only when at least one embedded cell exists; otherwise the
            // selection is left as it is.
            if ( CellWindowsList != null && CellWindowsList.Count > 0 )
            {
                MainTabControl.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// 客服更改访客所用语言同时通知所有与访客聊天的窗口，变更summary的变量
        /// </summary>
        /// <param name="visitorid"></param>
        /// <param name="language"></param>
        private void ChangeVisitorChatLanguage ( Guid visitorid, string language )
        {
            // The update is queued at ContextIdle on the UI thread, so it runs after pending work
            // and the method returns before any cell is changed.
            this.Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart( delegate() {
                try {
                    // Ended chats are skipped in each of the three collections, and only cells
                    // whose visitor id matches are updated.
                    foreach ( LCCellChatWinDow cell in CellWindowsDict.Values ) {
                        if ( !cell.IsChatEnded && cell.Visitor.VisitorId == visitorid ) {
                            cell.VisitorChangeLanguage( language );
                        }
                    }
                    foreach ( LCCellChatWinDow cell in HiddenCellWindowsDict.Values ) {
                        if ( !cell.IsChatEnded && cell.Visitor.VisitorId == visitorid ) {
                            cell.VisitorChangeLanguage( language );
                        }
                    }
                    foreach ( LCServiceSubWindow win in IndependentCellDict.Values ) {
                        if ( !win.Cell.IsChatEnded && win.Cell.Visitor.VisitorId == visitorid ) {
                            // An independent chat gets the new language on both its window and the
                            // cell it hosts.
                            win.VisitorChangeLanguage( language );
                            win.Cell.VisitorChangeLanguage( language );
                        }
                    }
                }
                catch ( Exception ex ) {
                    UserErrorLog.Log( ex, "ChangeVisitorChatLanguage" ); //委托里抛出ui千万不能至系统异常，否则会导致连环异常.
                }
            } ) );
        }

        /// <summary>
        /// 点击“发送给所有在线访客”按钮，将消息同时发送给所有在线访客
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chk_SendAll_Checked ( object sender, RoutedEventArgs e )
        {
            // The alert shows first; messagetarget 1 marks the send-to-all mode that
            // RefreshChatToolbar reflects, and then JoinAllToCurrent gathers all chats into the
            // current set.
            ShowAlertBox( LCUserLanguage.GetDynamicString( "A_AlertMsg_SentAll" ) );
            messagetarget = 1;
            RefreshChatToolbar();
            JoinAllToCurrent();
        }

        private void Chk_SendAll_Unchecked ( object sender, RoutedEventArgs e )
        {
            // Unchecking sets the mode back to 0 before RemoveAllFromCurrent, which resets
            // messagetarget to 0 again itself.
            messagetarget = 0;
            RefreshChatToolbar();
            RemoveAllFromCurrent();
        }

        /// <summary>
        /// 从按访客分类的当前列表里面删除所有访客，TB1020
        /// </summary>
        public void RemoveAllFromCurrent ()
        {
            // Any exception is swallowed silently, so unchecking the send-all box never raises an
            // error.
            try {
                LCDragbleLabel targetlabel = null;
                // When CurrentCellWindowList is null nothing is cleared, and IsSendMultiple and
                // messagetarget keep their values.
                if ( CurrentCellWindowList != null ) {
                    foreach ( LCCellChatWinDow ctMain in CurrentCellWindowList ) {
                        ctMain.GetNonCurWinAppearance();
                        // The label is looked up among embedded labels first, then among labels of
                        // independent windows.
                        if ( DragableLabelDict.ContainsKey( ctMain.winid ) ) {
                            targetlabel = DragableLabelDict[ctMain.winid];
                        } else if ( IndependentDragbleLabelDict.ContainsKey( ctMain.winid ) ) {
                            targetlabel = IndependentDragbleLabelDict[ctMain.winid];
                        }
                        if ( targetlabel != null ) {
                            targetlabel.RemoveCurrentAppearance();
                        }
                    }
                    // The list is cleared only after the loop, because changing a List during
                    // foreach makes the enumerator throw.
                    CurrentCellWindowList.Clear();
                    IsSendMultiple = false;
                    messagetarget = 0;
                }
            }
            catch { }
        }

        #region new message  notification

        /// <summary>
        /// StaysOpen and IsOpen are set to false before the tooltip is detached, so a tooltip
        /// opened with StaysOpen true is closed rather than left on screen once Tbi_Chat no longer
        /// refers to it.
        /// </summary>
        private void HideNewMessageToolTip ()
        {
            try {
                if ( Tbi_Chat.ToolTip != null ) {
                    // The `as` cast gives null if ToolTip holds something other than a ToolTip;
                    // the next line then throws, and the catch logs it.
                    ToolTip tooltip = Tbi_Chat.ToolTip as ToolTip;
                    tooltip.StaysOpen = false;
                    tooltip.IsOpen = false;
                    tooltip.IsEnabled = false;
                    Tbi_Chat.ToolTip = null;
                }
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "HideNewMessageToolTip" );
            }
        }

        /// <summary>
        /// The tooltip is closed and reopened, then given the same style and placement as in
        /// ShowNewMessageToolTip (30 right, 20 up, relative to Tbi_Chat). Nothing happens when no
        /// tooltip is attached.
        /// </summary>
        public void MoveNewMessageToolTip ()
        {
            try {
                if ( Tbi_Chat.ToolTip != null ) {
                    ToolTip tooltip = Tbi_Chat.ToolTip as ToolTip;
                    tooltip.IsOpen = false;
                    tooltip.IsOpen = true;
                    tooltip.StaysOpen = true;
                    tooltip.Style = this.FindResource( "NewMessageToolTip" ) as Style;
                    tooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
                    tooltip.PlacementTarget = Tbi_Chat;
                    tooltip.HorizontalOffset = 30;
                    tooltip.VerticalOffset = -20;
                }
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "MoveNewMessageToolTip" );
            }
        }

        /// <summary>
        /// 显示新消息提醒（1-新消息 2-新请求 3-新聊天）
        /// </summary>
        /// <param name="type"></param>
        private void ShowNewMessageToolTip ( int type )
        {
            // A tooltip is built only when tab 1 is not selected and type is 1, 2 or 3. For
            // example, type 2 while tab 0 is selected shows the new-request text; any other type,
            // or tab 1 being selected, leaves isShow false and hides the current tooltip.
            try {
                bool isShow = false;
                string info = "";
                if ( MainTabControl.SelectedIndex != 1 ) {
                    switch ( type ) {
                        case 1:
                            isShow = true;
                            info = GetDynamicString( "S_ChatTabToolTip_NewMessage" );
                            break;
                        case 2:
                            isShow = true;
                            info = GetDynamicString( "S_ChatTabToolTip_NewRequest" );
                            break;
                        case 3:
                            isShow = true;
                            info = GetDynamicString( "S_ChatTabToolTip_NewChat" );
                            break;
                        default:
                            info = "";
                            isShow = false;
                            break;
                    }
                }
                if ( isShow ) {
                    // The old tooltip is closed and detached first, so a new ToolTip object
                    // replaces it each time and only one is attached.
                    if ( Tbi_Chat.ToolTip != null ) {
                        HideNewMessageToolTip();
                    }
                    TextBlock tb = new TextBlock();
                    tb.Text = info;
                    tb.FontFamily = new System.Windows.Media.FontFamily( "微软雅黑" );
                    ToolTip toolTip = new ToolTip();
                    toolTip.Content = tb;
                    toolTip.IsOpen = true;
                    // StaysOpen true keeps the tooltip visible until HideNewMessageToolTip closes
                    // it, instead of letting it close when the pointer leaves.
                    toolTip.StaysOpen = true;
                    toolTip.Style = this.FindResource( "NewMessageToolTip" ) as Style;
                    toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
                    toolTip.PlacementTarget = Tbi_Chat;
                    toolTip.HorizontalOffset = 30;
                    toolTip.VerticalOffset = -20;
                    Tbi_Chat.ToolTip = toolTip;
                } else {
                    HideNewMessageToolTip();
                }
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "ShowNewMessageToolTip(" + type.ToString() + ")" );
            }
        }

        private void NewMessageToolTip_Click ( object sender, MouseButtonEventArgs e )
        {
            try {
                // Clicking the tooltip moves to tab 1, the tab whose selection stops
                // ShowNewMessageToolTip from showing new tooltips.
                MainTabControl.SelectedIndex = 1;
            }
            catch { }
        }

        #endregion

        #region visitor icon management

        private void InitVisitorIcon ()
        {
            // The pool maps each default icon name to true when the name is free. Clearing and
            // refilling it frees every name. With VisitorIconCount 3 the keys are defaulticon1,
            // defaulticon2 and defaulticon3.
            if ( VisitorIconDict == null ) {
                VisitorIconDict = new Dictionary<string, bool>();
            }

            VisitorIconDict.Clear();
            for ( int i = 1; i <= VisitorIconCount; i++ ) {
                VisitorIconDict.Add( "defaulticon" + i.ToString(), true );
            }
        }

        private string GetVisitorIconFullName ( bool IsLarge, bool IsGray )
        {
            try {
                string result = "";
                // This call takes a free name out of the pool, so each call to this method uses up
                // an icon name. Release it with the bare prefix through ReleaseVisitorIconName.
                string defaulticonprename = GetVisitorIconPreName();
                if ( !string.IsNullOrEmpty( defaulticonprename ) ) {
                    // The four checks exclude each other, so exactly one suffix is applied. For
                    // example, with defaulticon1 free, large and not gray gives
                    // "defaulticon1_40.jpg", and small gray gives "defaulticon1_gray.jpg". An
                    // empty pool gives "".
                    if ( !IsLarge && !IsGray ) {
                        result = defaulticonprename + ".jpg";
                    }
                    if ( !IsLarge ) {
                        if ( IsGray ) {
                            result = defaulticonprename + "_gray.jpg";
                        }
                    }
                    if ( IsLarge ) {
                        if ( !IsGray ) {
                            result = defaulticonprename + "_40.jpg";
                        }
                    }
                    if ( IsLarge ) {
                        if ( IsGray ) {
                            result = defaulticonprename + "_40_gray.jpg";
                        }
                    }
                }
                return result;
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "类：LCServiceMainGrid_New , 方法：GetVisitorIconName(bool IsLarge, bool IsGray)" );
                return "";
            }
        }

        /// <summary>
        /// 获取头像前缀名称给电子空间
        /// </summary>
        /// <returns></returns>
        public string GetIconPreNameforDragbleLabel ()
        {
            // The first key the enumeration finds free is returned and marked taken; "" means
            // every name is in use. The method returns right after the write, so the enumerator
            // never advances after the dictionary has changed.
            try {
                string result = "";
                foreach ( string key in VisitorIconDict.Keys ) {
                    if ( VisitorIconDict[key] == true ) {
                        result = key;
                        VisitorIconDict[key] = false;
                        return result;
                    }
                }
                return result;
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "类：LCServiceMainGrid_New , 方法：GetIconPreNameforDragbleLabel()" );
                return "";
            }
        }

        private string GetVisitorIconPreName ()
        {
            // This draws from the same VisitorIconDict pool as GetIconPreNameforDragbleLabel and
            // works the same way, so the two methods never hand out the same free name twice.
            try {
                string result = "";
                foreach ( string key in VisitorIconDict.Keys ) {
                    if ( VisitorIconDict[key] == true ) {
                        result = key;
                        VisitorIconDict[key] = false;
                        return result;
                    }
                }
                return result;
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "类：LCServiceMainGrid_New , 方法：GetVisitorIconName()" );
                return "";
            }
        }

        private void ReleaseVisitorIconName ( string iconname )
        {
            // Only a bare pool key such as "defaulticon1" frees a name. A full file name such as
            // "defaulticon1_40.jpg" is not a key and is ignored, as is any unknown name.
            if ( VisitorIconDict.ContainsKey( iconname ) ) {
                VisitorIconDict[iconname] = true;
            }
        }

        private void SaveChatCellType ( int i )
        {
            try {
                // Without loaded settings, or with no tables, nothing is changed or written.
                if ( LCUser.SettingData == null || LCUser.SettingData.Tables.Count == 0 ) {
                    return;
                }
                // Every row of the first table whose Name is ChatCellType gets the new value;
                // other rows are untouched.
                foreach ( DataRow dr in LCUser.SettingData.Tables[0].Rows ) {
                    string strname = dr["Name"].ToString();
                    switch ( strname ) {
                        case "ChatCellType":
                            dr["Value"] = i;
                            break;
                    }
                }
                // The folder is created before writing, because WriteXml cannot create missing
                // directories. It uses the same translated UserId as settingFileUrl, so the folder
                // and the file path agree.
                string dir = SpecialSymbolTranslater.Translate( LCUser.UserId );
                if ( !Directory.Exists( GetFileAbsoluteUrl( dir ) ) ) {
                    Directory.CreateDirectory( GetFileAbsoluteUrl( dir ) );
                }

                // The whole DataSet is written along with its schema, so all settings in it are
                // saved, not only ChatCellType.
                LCUser.SettingData.WriteXml( settingFileUrl, System.Data.XmlWriteMode.WriteSchema );
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "SaveChatCellType" );
            }
        }

        private string settingFileUrl {
            get {
                // The path is rebuilt from LCUser.UserId on every access, so it always follows the
                // user who is logged in at that moment.
                return GetFileAbsoluteUrl( SpecialSymbolTranslater.Translate( LCUser.UserId ) + "\\" + "Setting.dat" );
            }
        }

        private void RefreshCellMode ( int keepcount )
        {
            try {
                // Sessions are collected first and closed after the loop, so chatlist.Children is
                // not changed while it is being enumerated.
                Dictionary<Guid, TestVisitor> removelist = new Dictionary<Guid, TestVisitor>();
                int i = 0;
                // Embedded chats are kept in chatlist order up to keepcount, and the rest are
                // marked for closing. For example, with keepcount 2 and labels for A, B, C, D all
                // in CellWindowsDict, i runs 1 to 4 and C and D are closed.
                foreach ( UIElement ele in chatlist.Children ) {
                    // CellWindowsDict does not change inside the loop, so this check either stops
                    // at the first element (already at or below keepcount) or never fires.
                    if ( CellWindowsDict.Count <= keepcount )
                        break;
                    if ( ele.GetType() == typeof( LCDragbleLabel ) ) {
                        LCDragbleLabel dl = ( LCDragbleLabel )ele;
                        if ( CellWindowsDict.ContainsKey( dl.ChatSessionId ) ) {
                            i++;
                            if ( i > keepcount ) {
                                removelist.Add( dl.ChatSessionId, dl.visitor );
                            }
                        }
                    }
                }
                if ( removelist.Count > 0 ) {
                    foreach ( Guid sessionid in removelist.Keys ) {
                        TestVisitor visitor = removelist[sessionid];
                        CloseCellWindow( visitor, sessionid );
                    }
                }

                // If no cell is current after closing, the first remaining embedded cell becomes
                // current, and both the cell and its label take on the current look.
                if ( CurrentCellWindow == null && CellWindowsList.Count > 0 ) {
                    CurrentCellWindow = CellWindowsList[0];
                    CurrentCellWindow.GetCurWinAppearance();
                    if ( DragableLabelDict.ContainsKey( CurrentCellWindow.winid ) ) {
                        DragableLabelDict[CurrentCellWindow.winid].SetCurrentAppearance( "" );
                    }
                }
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "RefreshCellMode" );
            }
        }

        public void SortByDifferentCondition1 ()
        {
        }

        public void SortByDifferentCondition ()
        {
            // The label order is rebuilt on the UI thread at ContextIdle. A temporary table
            // snapshots each started chat with a rank taken from its face icon; rows are then
            // selected by Sort ascending and ChatStart newest first, and the labels are re-added
            // in that order.
            this.Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart( delegate() {
                try {
                    DataSet ds = new DataSet();
                    DataTable dt = new DataTable();
                    dt.Columns.Add( "ChatSessionID", typeof( Guid ) );
                    dt.Columns.Add( "VisitorID", typeof( Guid ) );
                    dt.Columns.Add( "UnReadCount", typeof( int ) );
                    dt.Columns.Add( "IconfullName", typeof( string ) );
                    dt.Columns.Add( "ChatStart", typeof( DateTime ) );
                    dt.Columns.Add( "Color", typeof( string ) );
                    dt.Columns.Add( "HotKeyNO", typeof( int ) );
                    dt.Columns.Add( "Sort", typeof( int ) );
                    foreach ( LCDragbleLabel dl in DragableLabelDict.Values ) {
                        // Only labels whose chat has started and whose session has an entry in
                        // ChatSuitDict get a row. Because chatlist is cleared below, any other
                        // label disappears from the panel.
                        if ( dl.IsChatStarted == true &&
                            ChatSuitDict.ContainsKey( new Guid( dl.ChatSessionId.ToString() ) ) ) {
                            DataRow dataRow = dt.NewRow();
                            dataRow["ChatSessionID"] = dl.ChatSessionId;
                            // DataRow lookup by column name falls back to a case-insensitive
                            // match, so "visitorID" fills the VisitorID column.
                            dataRow["visitorID"] = dl.visitor.VisitorId;
                            dataRow["ChatStart"] = dl.ChatSuit.ChatStart;
                            dataRow["Color"] = dl.ChatSuit.Color;
                            dataRow["HotKeyNO"] = dl.ChatSuit.HotKeyNO;
                            dataRow["UnReadCount"] = dl.ChatSuit.UnReadCount;
                            dataRow["IconfullName"] = dl.ChatSuit.IconfullName;
                            // The ranks are: waiting icon 0, large color 1, other icons 2, large
                            // gray 3, small gray 4. "_40_gray.jpg" is tested before "_gray.jpg"
                            // because a name like "defaulticon2_40_gray.jpg" contains both;
                            // checking the broader suffix first would give it 4 instead of 3.
                            // IndexOf > 0 also means a suffix at position 0 does not count.
                            if ( !string.IsNullOrEmpty( dl.Img_faceicon.Source.ToString().Trim() ) ) {
                                if ( dl.Img_faceicon.Source.ToString().Trim().IndexOf( "_40.jpg" ) > 0 ) {
                                    dataRow["Sort"] = 1;
                                } else if ( dl.Img_faceicon.Source.ToString().IndexOf( "_wait.jpg" ) > 0 ) {
                                    dataRow["Sort"] = 0;
                                } else if ( dl.Img_faceicon.Source.ToString().IndexOf( "_40_gray.jpg" ) > 0 ) {
                                    dataRow["Sort"] = 3;
                                } else if ( dl.Img_faceicon.Source.ToString().IndexOf( "_gray.jpg" ) > 0 ) {
                                    dataRow["Sort"] = 4;
                                } else {
                                    dataRow["Sort"] = 2;
                                }
                            }
                            dt.Rows.Add( dataRow );
                        }
                    }
                    // An empty filter selects all rows; only the sort expression has an effect.
                    DataRow[] drs = dt.Select( "", "Sort ASC,ChatStart DESC" );
                    if ( drs.Length > 0 && drs != null ) {
                        // The panel is emptied and then refilled in rank order.
                        chatlist.Children.Clear();
                        for ( int j = 0; j < drs.Length; j++ ) {
                            // Each row came from a DragableLabelDict value keyed by its
                            // ChatSessionId, so the indexer finds the label again.
                            LCDragbleLabel dl = DragableLabelDict[new Guid( drs[j]["ChatSessionID"].ToString() )];
                            if ( !chatlist.Children.Contains( dl ) ) {
                                // A WPF element can have only one parent, so the label is detached
                                // from any other ContainerGrid or ContainerPanel before it is
                                // added.
                                RemoveDragbleLabelParent( dl );
                                chatlist.Children.Add( dl );
                            }
                        }
                    }
                }
                catch ( Exception ex ) {
                    // Errors here are shown to the user as an alert instead of being logged.
                    ShowAlertBox( "", ex, AlertType.Error );
                }
            } ) );
        }

        /// <param name="cell"></param>
        /// <remarks>
        /// 把聊天试图从主框架里面弹出来，创建新窗体，
        /// 移除之前其他容器引用
        /// 移除之前引用窗体类型的引用
        /// 添加新引用窗体的引用
        /// 刷新主框架的视图
        /// 改变窗体按钮
        /// </remarks>
        public void PopIndependentCell ( LCCellChatWinDow cell )
        {
            // An independent window already registered for this id is reused, for instance one
            // kept by HideIndependentCell while its chat is still running; otherwise a new one is
            // created.
            LCServiceSubWindow indepwin = GetIndependentWinFromDict( IndependentCellDict, cell.winid );
            if ( indepwin == null ) {
                indepwin = CreateIndependentWin( cell );
            }
            // The window is registered first. The cell then leaves all four embedded and hidden
            // collections, and its label leaves chatlist and moves from DragableLabelDict to
            // IndependentDragbleLabelDict. chatingcount is read after the label has been removed.
            JoinIndepentWinToDict( IndependentCellDict, indepwin );

            RemoveCellFromDictAndList( cell.winid, cell );
            LCDragbleLabel dragblelabel = GetDragbleLabelFromDict( DragableLabelDict, cell.winid );
            RemoveDragableLabelFromContainer( chatlist, dragblelabel );
            chatingcount = chatlist.Children.Count;
            RemoveDragbleFromDict( DragableLabelDict, cell.winid );
            JoinDragbleLabelToDict( IndependentDragbleLabelDict, dragblelabel );

            // The grid is laid out again only after the cell has left CellWindowsList, so the
            // remaining cells fill the freed space. The window is shown before the toolbar and
            // visitor info are refreshed and the labels re-sorted.
            RefreshCellInGrid();
            sendhotkeychanged = true;
            indepwin.Show();
            RefreshChatToolbar();
            RefreshVisitorInfo();
            SortByDifferentCondition();
        }

        public void PushIndependentCell ( LCCellChatWinDow cell, LCServiceSubWindow win )
        {
            // The window is removed from IndependentCellDict before ExecuteOnChatSubWindowClose
            // runs on it.
            RemoveIndepentWinFromDict( IndependentCellDict, win );
            this.ExecuteOnChatSubWindowClose( win, new DefaultEventArgs() );

            // The cell rejoins only the hidden collections, not CellWindowsList, so
            // RefreshCellInGrid does not place it in the grid.
            JoinCellToDictAndList( cell );

            // The cell goes back to using the main editor Rtb_EditZone, shows its title bar again,
            // and is marked as not independent.
            cell.Editor = Rtb_EditZone;
            cell.ShowTitleBar();
            cell.IsIndependent = false;
            sendhotkeychanged = true;

            LCDragbleLabel dragblelabel = GetDragbleLabelFromDict( IndependentDragbleLabelDict, cell.winid );
            // The label goes back into chatlist before chatingcount is read, so the count includes
            // it. It then moves back to DragableLabelDict and loses its current and highlight
            // looks.
            AddDragbleLabelToContainer( chatlist, dragblelabel );
            chatingcount = chatlist.Children.Count;
            RemoveDragbleFromDict( IndependentDragbleLabelDict, cell.winid );
            JoinDragbleLabelToDict( DragableLabelDict, dragblelabel );
            dragblelabel.RemoveCurrentAppearance();
            dragblelabel.RemoveHighlightBorder();

            RefreshChatToolbar();
            RefreshVisitorInfo();
            SortByDifferentCondition();
        }

        private void RemoveCellFromDictAndList ( Guid chatsessionid, LCCellChatWinDow cell )
        {
            // The cell is removed from whichever of the four collections hold it; missing entries
            // are ignored.
            RemoveCellFromDict( this.CellWindowsDict, chatsessionid );
            RemoveCellFromDict( this.HiddenCellWindowsDict, chatsessionid );
            RemoveCellFromList( this.CellWindowsList, cell );
            RemoveCellFromList( this.HiddenCellWindowsList, cell );
        }

        private void JoinCellToDictAndList ( LCCellChatWinDow cell )
        {
            // A cell returning from an independent window joins only the hidden dictionary and
            // list.
            JoinCellToDict( this.HiddenCellWindowsDict, cell );
            JoinCellToList( this.HiddenCellWindowsList, cell );
        }

        private void RefreshCellInGrid ()
        {
            try {
                // SplitGrid overwrites the starting values of 1 through its out parameters, and
                // LocatedCell places the embedded cells into that row and column layout.
                int rowcount = 1; int columncount = 1;
                SplitGrid( PanelGrid, cellwindowscount, out rowcount, out columncount );
                LocatedCell( CellWindowsList, cellwindowscount, rowcount, columncount );
            }
            catch ( Exception ex ) {
                ShowAlertBox( "", ex, AlertType.Error );
            }
        }

        #region for send file

        /// <summary>
        /// Upload file
        /// </summary>
        /// <param name="e"></param>
        /// <param name="cell"></param>
        public void SendFile ( DefaultEventArgs e, LCCellChatWinDow cell )
        {
            // e.MyMessage carries the local path of the file to send.
            FileInfo file = new FileInfo( e.MyMessage );
            if ( file == null || !file.Exists ) {
                ShowAlertBox( GetDynamicString( "Error_S_SendFile" ), GetDynamicString( "Error_S_SendFile_Desc" ), AlertType.Warning );
                return;
            }

            // Files larger than 1,048,576 bytes (1 MiB) are refused; a file of exactly that size
            // is allowed.
            if ( file.Length > 1048576L ) {
                ShowAlertBox( GetDynamicString( "A_FileUpLimit" ), GetDynamicString( "A_FileUpLimitInfo" ), AlertType.Warning );
                return;
            }

            FileEntity fen = new FileEntity();
            fen.FileSize = file.Length;
            fen.FileName = file.Name;
            // A screen capture keeps the Guid already carried in e.MyGuid, so the uploaded file
            // uses that id; any other file gets a new Guid.
            if ( e.MyId == (int)VELTARIX.WPF.ScreenCropping.EnumDefaultFileNameToUpload.ScreenCatch ) {
                fen.FileId = e.MyGuid;
            } else {
                Guid fileid = Guid.NewGuid();
                fen.FileId = fileid;
            }
            fen.CompanyId = LCUser.CompanyId;
            fen.AutoUserId = LCUser.AutoUserId;
            // The whole file is read into memory, and a null result is reported the same way as a
            // missing file.
            byte[] filecontent = StreamFile( e.MyMessage );
            if ( filecontent == null ) {
                ShowAlertBox( GetDynamicString( "Error_S_SendFile" ), GetDynamicString( "Error_S_SendFile_Desc" ), AlertType.Warning );

                return;
            }

            fen.FileContent = filecontent;
            // Dimensions are measured, and the message sent through the cell, only after the
            // upload succeeds. Width and height start at -1 and are passed on as TestPicWH leaves
            // them. With a null cell the file is uploaded but no message is sent.
            if ( LC_UpdateFile( fen ) ) {
                int width = -1;
                int height = -1;
                TestPicWH( e.MyMessage, filecontent, out width, out height );

                if ( cell != null ) {
                    // Screen captures go through SendFile1, and all other files through SendFile.
                    if ( e.MyId == (int)VELTARIX.WPF.ScreenCropping.EnumDefaultFileNameToUpload.ScreenCatch ) {
                        cell.SendFile1( fen.FileId, fen.FileName, e.MyMessage, width, height );
                    } else {
                        cell.SendFile( fen.FileId, fen.FileName, e.MyMessage, width, height );
                    }
                }
            } else {
                ShowAlertBox( GetDynamicString( "Error_S_UploadFile" ), GetDynamicString( "Error_S_UploadFile_Desc" ), AlertType.Warning );
            }
        }

        #endregion

        public void SetSendHotKey ( int typeindex, object sender )
        {
            try {
                // Case 0 makes Ctrl+Enter send, with AcceptsReturn true so plain Enter adds a new
                // line. Case 1 makes Enter send, with AcceptsReturn false. The first hotkey row is
                // updated, and the hotkeys are unregistered and registered again so the new key
                // takes effect. Any other value skips the switch but still saves and applies the
                // hotkeys.
                switch ( typeindex ) {
                    case 0:
                        Rtb_EditZone.RichTextBox.AcceptsReturn = true;
                        if ( LCUser.HotketData != null ) {
                            DataRow dr = LCUser.HotketData.Tables[0].Rows[0];
                            dr["SendMessage"] = "CTRL + ENTER";
                            UnRegisterHotKey( this, new DefaultEventArgs() );
                            RegisiterHotKey( this, new DefaultEventArgs() );
                        }
                        sendhotkeychanged = true;
                        break;
                    case 1:
                        Rtb_EditZone.RichTextBox.AcceptsReturn = false;
                        if ( LCUser.HotketData != null ) {
                            DataRow dr = LCUser.HotketData.Tables[0].Rows[0];
                            dr["SendMessage"] = "ENTER";
                            UnRegisterHotKey( this, new DefaultEventArgs() );
                            RegisiterHotKey( this, new DefaultEventArgs() );
                        }
                        sendhotkeychanged = true;
                        break;

                }
                // The setting is saved to disk, then applied to the main toolbar through UseCTRL
                // and to every independent window. Any exception in this method is swallowed.
                SaveHotkeyData();
                this.UseCTRL = GetSendMessageHotkey( bmi_sendall, bmi_sendcurrent );
                SetIndepenSendHotkey();
            }
            catch { }
        }

        /// <summary>
        /// 热键数据存入用户目录下的Hotkey.dat
        /// </summary>
        private void SaveHotkeyData ()
        {
            // Hotkey.dat is written with its schema into the same per-user folder as Setting.dat,
            // and the folder is created first if needed.
            if ( LCUser.HotketData == null ) {
                return;
            }
            string dir = GetFileAbsoluteUrl( SpecialSymbolTranslater.Translate( LCUser.UserId ) );
            if ( !Directory.Exists( dir ) ) {
                Directory.CreateDirectory( dir );
            }
            LCUser.HotketData.WriteXml( dir + "\\Hotkey.dat", System.Data.XmlWriteMode.WriteSchema );
        }

        public void SetIndepenSendHotkey ()
        {
            // Each open independent window reloads its send hotkey.
            foreach ( LCServiceSubWindow win in IndependentCellDict.Values ) {
                win.SetSendHotkey();
            }
        }

        private void JoinDragbleLabelToDict ( Dictionary<Guid, LCDragbleLabel> dictionary, LCDragbleLabel dl )
        {
            // A null label is ignored. Labels are keyed by ChatSessionId, and an existing entry is
            // replaced, so each session has at most one label in a dictionary.
            if ( dl == null ) {
                return;
            }
            if ( dictionary == null ) {
                dictionary = new Dictionary<Guid, LCDragbleLabel>();
            }
            if ( !dictionary.ContainsKey( dl.ChatSessionId ) ) {
                dictionary.Add( dl.ChatSessionId, dl );
            } else {
                dictionary[dl.ChatSessionId] = dl;
            }
        }

        private void RemoveDragbleFromDict ( Dictionary<Guid, LCDragbleLabel> dictionary, Guid chatsessionid )
        {
            // A null dictionary or an empty id does nothing, and a missing key is ignored.
            if ( dictionary == null || chatsessionid == Guid.Empty ) {
                return;
            }
            if ( dictionary.ContainsKey( chatsessionid ) ) {
                dictionary.Remove( chatsessionid );
            }
        }

        private LCDragbleLabel GetDragbleLabelFromDict ( Dictionary<Guid, LCDragbleLabel> dictionary, Guid chatsessionid )
        {
            // Null is returned for an empty id, a null dictionary, or an id that is not present.
            if ( chatsessionid == Guid.Empty ) {
                return null;
            }
            LCDragbleLabel dl = null;
            if ( dictionary != null && dictionary.ContainsKey( chatsessionid ) ) {
                dl = dictionary[chatsessionid];
            }
            return dl;
        }

        private void RemoveDragableLabelFromContainer ( ContainerPanel container, LCDragbleLabel dl )
        {
            try {
                // The label is removed only if the panel actually contains it.
                if ( container == null || dl == null ) {
                    return;
                }
                if ( container.Children.Contains( dl ) ) {
                    container.Children.Remove( dl );
                }
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "RemoveDragableLabelFromContainer" );
            }
        }

        /// <summary>
        /// 向容器panel添加dragableLabel
        /// 如果不存在，则添加
        /// </summary>
        /// <param name="container"></param>
        /// <param name="dl"></param>
        public void AddDragbleLabelToContainer ( ContainerPanel container, LCDragbleLabel dl )
        {
            try {
                if ( container == null || dl == null ) {
                    return;
                }
                // The Contains check stops the same label from being added twice, which WPF would
                // reject.
                if ( !container.Children.Contains( dl ) ) {
                    container.Children.Add( dl );
                }
            }
            catch ( Exception ex ) {
                UserErrorLog.Log( ex, "AddDragbleLabelToContainer" );
            }
        }

        //Window
        private void JoinIndepentWinToDict ( Dictionary<Guid, LCServiceSubWindow> dictionary, LCServiceSubWindow win )
        {
            // Windows are keyed by their ChatSessionId; a null window is ignored and an existing
            // entry is replaced.
            if ( win == null ) {
                return;
            }
            if ( dictionary == null ) {
                dictionary = new Dictionary<Guid, LCServiceSubWindow>();
            }
            if ( !dictionary.ContainsKey( win.ChatSessionId ) ) {
                dictionary.Add( win.ChatSessionId, win );
            } else {
                dictionary[win.ChatSessionId] = win;
            }
        }

        private void RemoveIndepentWinFromDict ( Dictionary<Guid, LCServiceSubWindow> dictionary, LCServiceSubWindow win )
        {
            // Nothing happens for a null dictionary or window, a window with an empty
            // ChatSessionId, or an id that is not present.
            if ( dictionary == null || win == null ) {
                return;
            }
            if ( win.ChatSessionId != Guid.Empty && dictionary.ContainsKey( win.ChatSessionId ) ) {
                dictionary.Remove( win.ChatSessionId );
            }
        }

        private LCServiceSubWindow GetIndependentWinFromDict ( Dictionary<Guid, LCServiceSubWindow> dictionary, Guid chatsessionid )
        {
            if ( dictionary == null && chatsessionid != Guid.Empty ) {
                return null;
            }
            // The window registered for the session is returned, or null when there is none.
            if ( dictionary.ContainsKey( chatsessionid ) ) {
                return dictionary[chatsessionid];
            }
            return null;
        }

        private LCServiceSubWindow CreateIndependentWin ( LCCellChatWinDow cell )
        {
            LCServiceSubWindow indepwin = null;
            // The new window opens at a fixed 620 by 550 size, centered on screen. It is not shown
            // here; PopIndependentCell shows it.
            indepwin = new LCServiceSubWindow( OperationType.ServiceIndependentCell, this, cell );
            indepwin.Width = 620;
            indepwin.Height = 550;
            indepwin.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            return indepwin;
        }

        public void HideIndependentCell ( LCServiceSubWindow win )
        {
            // The main window is brought to the front first.
            if ( serviceMainWindow != null ) {
                serviceMainWindow.Activate();
            }

            // A window is dropped from IndependentCellDict only when its chat has ended. A running
            // chat keeps its window registered, so PopIndependentCell can reuse it.
            if ( win.Cell != null && win.Cell.IsChatEnded ) {
                RemoveIndepentWinFromDict( IndependentCellDict, win );
            }

            ShowAlertBox( "Closed Cell" );
        }

        private void JoinCellToDict ( Dictionary<Guid, LCCellChatWinDow> dictionary, LCCellChatWinDow cell )
        {
            if ( dictionary == null ) {
                dictionary = new Dictionary<Guid, LCCellChatWinDow>();
            }

            // Cells are keyed by winid; an existing entry is replaced.
            if ( !dictionary.ContainsKey( cell.winid ) ) {
                dictionary.Add( cell.winid, cell );
            } else {
                dictionary[cell.winid] = cell;
            }
        }

        private void RemoveCellFromDict ( Dictionary<Guid, LCCellChatWinDow> dictionary, Guid chatsessinid )
        {
            // A null dictionary or a missing key does nothing.
            if ( dictionary == null ) {
                return;
            }

            if ( dictionary.ContainsKey( chatsessinid ) ) {
                dictionary.Remove( chatsessinid );
            }
        }

        private void JoinCellToList ( List<LCCellChatWinDow> list, LCCellChatWinDow cell )
        {
            if ( list == null ) {
                list = new List<LCCellChatWinDow>();
            }

            // The Contains check keeps each cell in the list at most once.
            if ( !list.Contains( cell ) ) {
                list.Add( cell );
            }
        }

        private void RemoveCellFromList ( List<LCCellChatWinDow> list, LCCellChatWinDow cell )
        {

            // A null list, or a cell that is not in the list, does nothing.
            if ( list == null ) {
                return;
            }

            if ( list.Contains( cell ) ) {
                list.Remove( cell );
            }
        }

        /// <summary>
        /// Change the Robot Button state of the main toolbar and all independent windows
        /// </summary>
        /// <param name="ischecked"></param>
        public void RefreshRobotButton ( bool ischecked )
        {
            // The main toolbar button is set only when its state differs, which avoids firing its
            // Checked or Unchecked handlers for nothing.
            if ( ChatToolBar1.Btn_Robot.IsChecked.Value != ischecked ) {
                ChatToolBar1.Btn_Robot.IsChecked = ischecked;
            }

            // Each independent window's robot button is set without a check, through its hosted
            // LCPopChatWindow.
            foreach ( LCServiceSubWindow subwin in IndependentCellDict.Values ) {
                ( ( LCPopChatWindow )subwin.mg ).ChatToolBar1.Btn_Robot.IsChecked = ischecked;
            }
        }

        /// <summary>
        /// 从原父容器中移除dragableLabel
        /// </summary>
        /// <param name="ele"></param>
        private void RemoveDragbleLabelParent ( LCDragbleLabel ele )
        {
            // Only ContainerGrid and ContainerPanel parents are handled, and both checks are exact
            // type comparisons. A label with any other parent, or with no parent, is left as it
            // is.
            if ( ele != null && ele.Parent != null ) {
                Type parenttype = ele.Parent.GetType();
                if ( parenttype == typeof( ContainerGrid ) ) {
                    ( ele.Parent as ContainerGrid ).Children.Remove( ele );
                    return;
                }
                if ( parenttype == typeof( ContainerPanel ) ) {
                    ( ele.Parent as ContainerPanel ).Children.Remove( ele );
                }
            }
        }

        #endregion

        #region 心跳检测

        /// <summary>
        /// 定期检测连接到服务端的TCP链路
        /// </summary>
        private void OfflineChecker_Check ()
        {
            // While a reconnect is running, every check returns at once.
            if ( OfflineChecker_Reconnecting ) {
                //正在重联
                return;
            }

            if ( OfflineChecker_NeedReconnect == false ) {
                //连接正常
                try {
                    // Only the minute field is compared, so at most one heartbeat goes out per
                    // clock minute. For example, a check at 10:05:10 sends, one at 10:05:40 does
                    // not, and one at 10:06:00 sends again.
                    if ( OfflineChecker_LastCheck != LCUser.curWinSystemDateTime.Minute ) {
                        OfflineChecker_LastCheck = LCUser.curWinSystemDateTime.Minute;
                        //发送消息检测
                        string messagestring = MessageClass.GetSocketTest( LCUser.CompanyId,LCUser.AutoUserId, LCUser.TCPClient.ClientSession.ID.ID);
                        byte[] sendmsg = LCUser.TCPClient.ServerCoder.GetEncodingBytes( messagestring );
                        int sendbytecount = LCUser.TCPClient.ClientSession.ClientSocket.Send( sendmsg );
                        if ( sendbytecount <= 0 ) {
                            ErrorLoger.Log( "客服发送心跳失败！返回值为:", "sendbytecount=" + sendbytecount.ToString() );
                        }

                        // The failure count is reset after any send that did not throw, even one
                        // that sent zero bytes.
                        OfflineChecker_SocketTestFail = 0;
                    }
                }
                catch ( System.Net.Sockets.SocketException ex ) {
                    //发送心跳数据时异常，非BeginReceive异步触发，检测是否需要重联
                    OfflineChecker_SocketTestFail++;
                    // NeedReconnect is set once the count exceeds 10, meaning on the eleventh
                    // consecutive SocketException.
                    if ( OfflineChecker_SocketTestFail > 10 ) {
                        OfflineChecker_NeedReconnect = true;

                        ErrorLoger.Log( ex, "心跳发送失败已经连续10次，重新连接" );
                    }
                }
                catch ( Exception ) {
                    // Any other error sets LastCheck to -1, which never equals a minute value, so
                    // the next call tries to send again.
                    OfflineChecker_LastCheck = -1;
                }

                //检测BeginRecieve异步是否发生异常，导致接收数据得不到处理，所以无法通过应答来检测
                if ( ( LCUser.LastServerFeeback != DateTime.MinValue ) && OfflineChecker_NeedReconnect == false ) {
                    DateTime noresponsetime = LCUser.LastServerFeeback;
                    DateTime reconectetime = noresponsetime.AddMinutes( 3 );
                    if ( reconectetime < LCUser.curWinSystemDateTime ) {
                        ErrorLoger.Log( "检测到 LastServerFeeback 已经3分钟没有更新", "LastServerFeeback=" + LCUser.LastServerFeeback.ToString() + "||curWinSystemDateTime=" + LCUser.curWinSystemDateTime.ToString() );
                        OfflineChecker_NeedReconnect = true;
                    }
                }
            } else {
                // The reconnect count is reset and Reconnecting is set before the network check
                // runs, so calls that arrive during the reconnect return early.
                OfflineChecker_ReconnectCount = 0;
                OfflineChecker_Reconnecting = true;
                OfflineChecker_CheckNetwork();
            }
        }

        #endregion
    }
}
