/*
 * Receives live-chat events for the agent's main grid and turns them into UI updates. Most
 * incoming handlers queue their work on the control's Dispatcher at ContextIdle priority, so the
 * UI is touched on its own thread. Each chat is looked up by ChatSessionId in three places, in
 * this order: cells shown in the grid (CellWindowsDict), cells kept hidden
 * (HiddenCellWindowsDict), and popped-out sub-windows (IndependentCellDict). Visitor data lives in
 * LCUser.VisitorDict_All and LCUser.ServiceVisitorViewPageTable, which is locked while edited.
 * After the web root arrives, settings load, toolbar functions are switched by bit flags, and open
 * chats are re-fetched from LCService.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using LiveChat.ToolKit;
using LiveChat.Entities;
using LiveChat.CustomControls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Drawing;
namespace LiveChat.UserControls
{
    /// <summary>
    /// LCServiceMainGrid_New.xaml 的交互逻辑
    /// </summary>
    public partial class LCServiceMainGrid_New : UserControl
    {
        //接收消息
        private void ReceiveVisitorMessage(string sendertitle, LiveChat.Entities.UserMessageEventArgs e)
        {
            // The body runs later on the UI thread, so this method returns before the message is
            // shown. The first character of e.Message selects the action and the rest is the
            // payload, so Message must hold at least one character.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
  {
    // '0' is chat text: Substring(1) drops the selector and "\r\n" ends the line. For example
    // "0Hello" is written as "Hello\r\n".
    if (e.Message[0] == '0')
    {
        try
        {
                    // Only the first dictionary that holds the session is used, so a session
                    // listed in more than one place is handled as a visible cell.
                    if (CellWindowsDict.ContainsKey(e.ChatSessionId))
                    {
                        try
                        {

                            // A sender of "m" (any case) is written as a monitor line; any other
                            // sender is written as a visitor line.
                            LCCellChatWinDow currentCell = CellWindowsDict[e.ChatSessionId];
                            if (e.Sender.ToLower() == "m")
                            {
                                currentCell.WriteMonitorMessage(e.Color, e.Size, sendertitle, e.IsAutoReply, e.KnowledgeId, e.Message.Substring(1) + "\r\n");
                            }
                            else
                            {
                                currentCell.WriteVisitorMessage(e.Color, e.Size, sendertitle, isAuto, e.KnowledgeId, e.Message.Substring(1) + "\r\n");
                            }

                            // DragableLabelDict must also hold this session, or the indexer throws
                            // and the outer catch shows the alert.
                            LCDragbleLabel currentCellLabel = DragableLabelDict[e.ChatSessionId];
                            currentCellLabel.ShowPrompting();
                            // Only visible cells restamp ChatStart and trigger
                            // SortByDifferentCondition, so the grid order follows the latest
                            // message time.
                            currentCellLabel.ChatSuit.ChatStart = LCUser.curWinSystemDateTime;
                            //updat ui
                            ShowNewMessageToolTip(1);
                            //sort
                            SortByDifferentCondition();
                            // The main window flashes and OnReceiveVisitorChatMessage is raised
                            // only after the text is written and the label updated, so subscribers
                            // see the new state.
                            LCUser.FlashWindow(serviceMainWindow, new DefaultEventArgs());
                            if (OnReceiveVisitorChatMessage != null)
                            {
                                OnReceiveVisitorChatMessage(this, e);
                            }
                        }
                        catch (MissingMethodException mine)
                        {
                            ShowAlertBox(
                                "LCServiceMainGrid_New",
                                "ReceiveVisitorMessage",
                                GetDynamicString("Error_ReceiveMessage_Process"),
                                GetDynamicString("Error_ReceiveMessage_Process_Desc"),
                                mine,
                                AlertType.Error
                                );
                        }
                        catch (Exception ex)
                        {
                            ShowAlertBox(
                                "LCServiceMainGrid_New",
                                "ReceiveVisitorMessage",
                                GetDynamicString("Error_ReceiveMessage_Process"),
                                GetDynamicString("Error_ReceiveMessage_Process_Desc"),
                                ex,
                                AlertType.Error
                                );
                        }
                    }
                    else if (HiddenCellWindowsDict.ContainsKey(e.ChatSessionId))
                    {
                        // Hidden cells get the same text, but their label also shows an unread
                        // count, because the agent cannot see the cell.
                        LCCellChatWinDow hiddenWindow = HiddenCellWindowsDict[e.ChatSessionId];
                        if (e.Sender.ToLower() == "m")
                        {
                            hiddenWindow.WriteMonitorMessage(e.Color, e.Size, sendertitle, e.IsAutoReply, e.KnowledgeId, e.Message.Substring(1) + "\r\n");
                        }
                        else
                        {
                            hiddenWindow.WriteVisitorMessage(e.Color, e.Size, sendertitle, isAuto, e.KnowledgeId, e.Message.Substring(1) + "\r\n");
                        }
                        LCDragbleLabel currentLabel = DragableLabelDict[e.ChatSessionId];
                        currentLabel.ShowPrompting();
                        currentLabel.ShowUnreadCount();
                        //updat ui
                        ShowNewMessageToolTip(1);
                        LCUser.FlashWindow(serviceMainWindow, new DefaultEventArgs());
                        if (OnReceiveVisitorChatMessage != null) { OnReceiveVisitorChatMessage(this, e); }
                    }
                    else if (IndependentCellDict.ContainsKey(e.ChatSessionId))
                    {
                        // A popped-out chat flashes its own sub-window, not the main window; when
                        // its Cell is null, nothing is written and no event is raised.
                        LCServiceSubWindow indCell = IndependentCellDict[e.ChatSessionId];
                        LCCellChatWinDow currentSubCell = indCell.Cell;
                        if (indCell.Cell != null)
                        {
                            if (e.Sender.ToLower() == "m")
                            {
                                currentSubCell.WriteMonitorMessage(e.Color, e.Size, sendertitle, e.IsAutoReply, e.KnowledgeId, e.Message.Substring(1) + "\r\n");
                            }
                            else
                            {
                                currentSubCell.WriteVisitorMessage(e.Color, e.Size, sendertitle, isAuto, e.KnowledgeId, e.Message.Substring(1) + "\r\n");
                            }
                            LCUser.FlashWindow(indCell, new DefaultEventArgs());
                            if (OnReceiveVisitorChatMessage != null) { OnReceiveVisitorChatMessage(this, e); }
                        }
                    }
                // Sound is taken from column 1 of row 5 in the "Prompting" table, converted to
                // bool. It plays even when no dictionary held the session.
                if (Convert.ToBoolean(LCUser.PromptingData.Tables["Prompting"].Rows[5][1]))
                {
                    SoundPrompt(5);
                }
        }
        catch (System.MissingMethodException mine)
        {
            ShowAlertBox(
                               "LCServiceMainGrid_New",
                               "ReceiveVisitorMessage",
                               GetDynamicString("Error_ReceiveMessage_Process"),
                               GetDynamicString("Error_ReceiveMessage_Process_Desc"),
                               mine,
                               AlertType.Error
                               );
        }
        catch (Exception ex)
        {
            ShowAlertBox(
                   "LCServiceMainGrid_New",
                   "ReceiveVisitorMessage",
                   GetDynamicString("Error_ReceiveMessage_Process"),
                   GetDynamicString("Error_ReceiveMessage_Process_Desc"),
                   ex,
                   AlertType.Error
                   );
        }
    }
    else if (e.Message[0] == '1')
    {
        // '1' shows the typing prompt on whichever cell holds the session. These branches have no
        // try, so an exception here escapes to the Dispatcher.
        if (CellWindowsDict.ContainsKey(e.ChatSessionId))
        {
            LCCellChatWinDow currentCell = CellWindowsDict[e.ChatSessionId];
            currentCell.ShowInputPrompt();
        }
        else if (HiddenCellWindowsDict.ContainsKey(e.ChatSessionId))
        {
            LCCellChatWinDow currentCell = HiddenCellWindowsDict[e.ChatSessionId];
            currentCell.ShowInputPrompt();
        }
        else if (IndependentCellDict.ContainsKey(e.ChatSessionId))
        {
            LCServiceSubWindow indCell = IndependentCellDict[e.ChatSessionId];
            if (indCell.Cell != null)
            {
                LCCellChatWinDow currentSubCell = indCell.Cell;
                currentSubCell.ShowInputPrompt();
            }
        }
    }
    else if (e.Message[0] == '2')
    {
        //闪窗屏
        if (CellWindowsDict.ContainsKey(e.ChatSessionId))
        {
            // '2' is a nudge: the cell shakes against its host window, the main window for grid
            // and hidden cells or the sub-window for a popped-out chat, and that window flashes.
            LCCellChatWinDow currentCell = CellWindowsDict[e.ChatSessionId];
            currentCell.ShowNudge(serviceMainWindow);
            LCUser.FlashWindow(serviceMainWindow, new DefaultEventArgs());
        }
        else if (HiddenCellWindowsDict.ContainsKey(e.ChatSessionId))
        {
            LCCellChatWinDow currentCell = HiddenCellWindowsDict[e.ChatSessionId];
            currentCell.ShowNudge(serviceMainWindow);
            LCUser.FlashWindow(serviceMainWindow, new DefaultEventArgs());
        }
        else if (IndependentCellDict.ContainsKey(e.ChatSessionId))
        {
            LCServiceSubWindow indCell = IndependentCellDict[e.ChatSessionId];
            if (indCell.Cell != null)
            {
                LCCellChatWinDow currentSubCell = indCell.Cell;
                currentSubCell.ShowNudge(indCell);
                LCUser.FlashWindow(indCell, new DefaultEventArgs());
            }
        }
      // The nudge uses the same row 5 sound setting as chat text.
      if (Convert.ToBoolean(LCUser.PromptingData.Tables["Prompting"].Rows[5][1]))
        {
            SoundPrompt(5);
        }
    }
    else if (e.Message[0]=='5')
    {
        // '5' hides the typing prompt that '1' showed. Any other first character does nothing.
        if (CellWindowsDict.ContainsKey(e.ChatSessionId))
        {
            LCCellChatWinDow currentCell = CellWindowsDict[e.ChatSessionId];
            currentCell.HideInputPrompt();
        }
        else if (HiddenCellWindowsDict.ContainsKey(e.ChatSessionId))
        {
            LCCellChatWinDow currentCell = HiddenCellWindowsDict[e.ChatSessionId];
            currentCell.HideInputPrompt();
        }
        else if (IndependentCellDict.ContainsKey(e.ChatSessionId))
        {
            LCServiceSubWindow indCell = IndependentCellDict[e.ChatSessionId];
            if (indCell.Cell != null)
            {
                LCCellChatWinDow currentSubCell = indCell.Cell;
                currentSubCell.HideInputPrompt();
            }
        }
    }
  });
        }

        private void ReceiveMonitorMessage(LiveChat.Entities.UserMessageEventArgs e)
        {


        }
        #region 特殊操作
        /// <summary>
        /// 当客服端收到消息时执行特殊操作
        /// </summary>
        /// <param name="e"></param>
        private void UserMessageProcessor_OnReceiveVisitorChatMessage(object sender, LiveChat.Entities.UserMessageEventArgs e)
        {
            // Any exception from ReceiveMessage is shown as an alert instead of escaping to the
            // event source.
            try{ReceiveMessage(e);}
            catch(Exception ex)
            {
                ShowAlertBox(
                    "LCServiceMainGrid_New",
                    "UserMessageProcessor_OnReceiveVisitorChatMessage",
                    GetDynamicString("Error_ReceiveMessage_Process"),
                    GetDynamicString("Error_ReceiveMessage_Process_Desc"),
                    ex,
                    AlertType.Error
                    );
            }
        }
        /// <summary>
        /// 当访客请求对话时执行特殊操作
        /// </summary>
        /// <param name="e"></param>
        public void UserMessageProcessor_OnJoinVisitor(object sender, LiveChat.Entities.MessageEventArgs e)
        {
            // e.MyParams must be an object array with the visitor at index 0. JoinVisitor gets
            // true here and false from OnReceiveVisitorData.
            TestVisitor vnow = ((Object[])e.MyParams)[0] as TestVisitor;
            JoinVisitor(vnow,true);
        }
        /// <summary>
        /// 当访客状态发生改变时执行特殊操作
        /// </summary>
        /// <param name="e"></param>
        private void UserMessageProcessor_OnVisitorChangeStatus(object sender, LiveChat.Entities.VisitorChangeStatusEventArgs e)
        {
            // Runs on the calling thread, not the Dispatcher; errors are only logged.
            try
            {
                // A visitor not yet in VisitorDict_All is fetched with GetSpecifiedVisitor instead
                // of updated.
                if (LCUser.VisitorDict_All != null && LCUser.VisitorDict_All.ContainsKey(e.VisitorId))
                {
                    // A negative VisitorStatus means "no status change": status, service id and
                    // table rows are skipped, but Lang and ResetInfo still apply.
                    if (e.VisitorStatus > -1)
                    {
                        LCUser.VisitorDict_All[e.VisitorId].Status = e.VisitorStatus;
                        if (e.ResetInfo)
                        {
                            LCUser.VisitorDict_All[e.VisitorId].VisitorName = e.VisitorName;
                            LCUser.VisitorDict_All[e.VisitorId].VisitorEmail = e.VisitorEmail;
                        }
                        LCUser.VisitorDict_All[e.VisitorId].ServiceUserId = e.ServiceId;
                        DataRow[] tsr;
                        if (LCUser.ServiceVisitorViewPageTable != null)
                        {
                            lock (LCUser.ServiceVisitorViewPageTable)
                            {
                                // Rows are found by a Select filter on the Guid text, and only the
                                // first match is changed. The lock covers both the search and the
                                // writes.
                                tsr = LCUser.ServiceVisitorViewPageTable.Select("VisitorId='" + e.VisitorId.ToString() + "'");
                                if (tsr != null && tsr.Length > 0)
                                {
                                    tsr[0]["VisitorStatus"] = e.VisitorStatus.ToString();
                                    if (e.ResetInfo)
                                    {
                                        tsr[0]["VisitorName"] = e.VisitorName;
                                        tsr[0]["VisitorEmail"] = e.VisitorEmail;
                                    }
                                }
                            }
                        }
                        // When the visitor goes offline, the location in the view table is read
                        // again so that visitor's province/city category count is decreased.
                        if (e.VisitorStatus == VisitorStatus.Offline)
                        {
                            if (LCUser.ServiceVisitorViewPageTable != null)
                            {
                                lock (LCUser.ServiceVisitorViewPageTable)
                                {
                                    DataRow[] gc = LCUser.ServiceVisitorViewPageTable.Select("VisitorId='" + e.VisitorId.ToString() + "'");
                                    if (gc != null && gc.Length > 0)
                                    {
                                        VisitorCategoryDiminish(GetProvinceCity(gc[0]["VisitorLocation"].ToString()));
                                    }
                                }
                            }
                        }
                    }
                    // A non-empty Lang is stored and also pushed to that visitor's open chat
                    // through ChangeVisitorChatLanguage.
                    if (e.Lang != "")
                    {
                        LCUser.VisitorDict_All[e.VisitorId].Lang = e.Lang;
                        ChangeVisitorChatLanguage(e.VisitorId, e.Lang);
                    }
                }
                else
                {
                    GetSpecifiedVisitor(e.VisitorId);
                }
                // The open visitor card is refreshed only when it shows the same visitor and
                // ResetInfo is set.
                if (e.ResetInfo && Cur_VisitorInfo != null && Cur_VisitorInfo.visitor != null && Cur_VisitorInfo.visitor.VisitorId == e.VisitorId)
                {
                    Cur_VisitorInfo.RefreshVisitor();
                }
                // ResetInfo refreshes every name display and every popped-out window, since the
                // new name may appear in several of them.
                if (e.ResetInfo)
                {
                    RefreshVisitorInfo();
                    RefreshForIndependentWin();
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "UserMessageProcessor_OnVisitorChangeStatus");
            }
        }
        /// <summary>
        /// 刷新独立窗口
        /// </summary>
        private void RefreshForIndependentWin()
        {
            // Each sub-window refresh has its own try, so one failing window is logged and the
            // rest still update.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                if (IndependentCellDict.Count > 0)
                {
                    foreach (LCServiceSubWindow item in IndependentCellDict.Values)
                    {
                        try
                        {
                            item.RefreshForLanguage();
                            item.Cell.RefreshVisitorName();
                            item.Cell.RefreshForLanguage();
                            // The exact-type check matches LCPopChatWindow only, not types derived
                            // from it.
                            if (item.mg != null && item.mg.GetType() == typeof(LCPopChatWindow))
                            {
                                ((LCPopChatWindow)(object)item.mg).RefreshForLanguage();
                            }
                            // The window title is copied from the cell's title text after the cell
                            // refreshed it, so the order of these steps matters.
                            item.subwintitletext.Text = item.Cell.TitleText.Text;
                            item.Title = item.subwintitletext.Text;
                        }
                        catch (Exception ex) { UserErrorLog.Log(ex, "RefreshForIndependentWin 在改变弹出对话窗语言时"); }
                    }
                }
            });
        }
        /// <summary>
        /// 刷新访客名片信息
        /// </summary>

        public void RefreshVisitorInfo()
        {
            // Labels are refreshed for every chat, but grid and hidden cells are skipped once
            // IsChatEnded is true.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                (ThreadStart)delegate()
                {
                    try
                    {
                        foreach (LCDragbleLabel de in DragableLabelDict.Values)
                        {
                            de.RefreshVisitorName();
                        }
                        foreach (LCCellChatWinDow ce in CellWindowsDict.Values)
                        {
                            if (!ce.IsChatEnded)
                            {
                                ce.RefreshVisitorName();
                            }
                        }
                        foreach (LCCellChatWinDow hce in HiddenCellWindowsDict.Values)
                        {
                            if (!hce.IsChatEnded)
                            {
                                hce.RefreshVisitorName();
                            }
                        }
                        // Popped-out chats are reached through their labels; each label's
                        // ChatSessionId must be a key in IndependentCellDict.
                        foreach (LCDragbleLabel idle in IndependentDragbleLabelDict.Values)
                        {
                            idle.RefreshVisitorName();
                            // One exception here ends the whole loop, because the only try wraps
                            // all the loops.
                            LCServiceSubWindow ilt = IndependentCellDict[idle.ChatSessionId];
                            if (ilt != null)
                            {
                                ilt.RefreshForLanguage();
                                ilt.Cell.RefreshVisitorName();
                                ilt.Cell.RefreshForLanguage();
                                if (ilt.mg != null && ilt.mg.GetType() == typeof(LCPopChatWindow))
                                {
                                    ((LCPopChatWindow)(object)ilt.mg).RefreshForLanguage();
                                }
                                ilt.subwintitletext.Text = ilt.Cell.TitleText.Text;
                                ilt.Title = ilt.subwintitletext.Text;
                            }
                        }
                        // The visitor card is refreshed last, after every chat display has its new
                        // name.
                        if (Cur_VisitorInfo != null && Cur_VisitorInfo.visitor != null)
                        {
                            Cur_VisitorInfo.RefreshVisitor();
                        }
                    }
                    catch (Exception ex) { UserErrorLog.Log(ex, "RefreshVisitorInfo"); }
                });
        }
        /// <summary>
        /// The visitor-info panel counts as shown when its rendered width is over 92; any exception
        /// reads as not shown.
        /// </summary>
        public bool IsVInfoDisplay
        {
            get
            {
                try
                {
                    return Bd_Vinfo.ActualWidth > 92;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Only grid cells are relabelled here; hidden and popped-out cells are not touched.
        /// </summary>
        private void RefreshChatCellWin()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                (ThreadStart)delegate()
                {
                    if (CellWindowsDict.Count > 0)
                    {
                        foreach (LCCellChatWinDow ce in CellWindowsDict.Values)
                        {
                            try
                            {
                                ce.RefreshForLanguage();
                            }
                            catch (Exception ex) { UserErrorLog.Log(ex, "RefreshForIndependentWin 在改变弹出对话窗语言时"); }
                        }
                    }
                });
        }
        /// <summary>
        /// 当访客对话时执行特殊操作
        /// </summary>
        /// <param name="e"></param>
        private void UserMessageProcessor_OnReceiveVisitorChatRequest(object sender, LiveChat.Entities.MessageEventArgs e)
        {
            // The main window flashes before the chat control is built.
            LCUser.FlashWindow(serviceMainWindow, new DefaultEventArgs());
            // MyParams holds the visitor at 0, the session Guid at 1 and the request time string
            // at 2. The Guid is unboxed, so anything else at index 1 throws.
            TestVisitor vnow = ((Object[])e.MyParams)[0] as TestVisitor;
            Guid chatsessionid = (Guid)((Object[])e.MyParams)[1];
            string vrequesttime = ((Object[])e.MyParams)[2] as string;
            CreateChatControl(vnow.VisitorId, false, e);
            // The request sound is read from row 1 of the "Prompting" table, not row 5 as for
            // messages.
            if (Convert.ToBoolean(LCUser.PromptingData.Tables["Prompting"].Rows[1][1]))
            {
                SoundPrompt(1);
            }
        }
        /// <summary>
        /// Gives keyboard focus back: the main edit box when the main window is active, otherwise
        /// the editor of every active popped-out window that has a cell.
        /// </summary>
        void GetFocusBack()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                if (serviceMainWindow != null)
                {
                    if (serviceMainWindow.IsActive)
                    {
                        FocusOnEditBox();
                    }
                    else
                    {
                        if (IndependentCellDict != null)
                        {
                            foreach (LCServiceSubWindow indwin in IndependentCellDict.Values)
                            {
                                if (indwin.IsActive && indwin.Cell != null)
                                {
                                    indwin.Cell.FocusOnEditor();
                                }
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Works like OnJoinVisitor, but passes false to JoinVisitor.
        /// </summary>
        private void UserMessageProcessor_OnReceiveVisitorData(object sender, LiveChat.Entities.MessageEventArgs e)
        {
            TestVisitor vnow = ((Object[])e.MyParams)[0] as TestVisitor;
            JoinVisitor(vnow, false);
        }
        private void UserMessageProcessor_OnReceiveVisitorList(object sender, LiveChat.Entities.MessageEventArgs e)
        {

        }
        private void UserMessageProcessor_OnReceivedUnreplyMessageCount(object sender, LiveChat.Entities.MessageEventArgs e)
        {

        }

        /// <summary>
        /// 当收到系统Webroot时执行特殊操作
        /// </summary>
        /// <param name="e"></param>
        private void UserMessageProcessor_OnReceivedWebRoot(object sender, LiveChat.Entities.MessageEventArgs e)
        {
            // A web root counts as valid only when it is longer than 5 characters. For example
            // "http:" (5) is rejected and an alert shows the data received.
            if (e.Message != "" && e.Message.Length > 5)
            {
                // Busy and Invisible are kept after connecting; any other status is reported as
                // Online.
                if (LCUser.Status != UserStastus.Busy && LCUser.Status != UserStastus.Invisible)
                {
                    GetServiceUserStatusProcess(UserStastus.Online, false);
                }
                else
                {
                    GetServiceUserStatusProcess(LCUser.Status, false);
                }
                // Settings load before SetFunctions, because SetFunctions reads
                // LCUser.Setting.ServiceFunctions.
                GetAllSetting();
                SetFunctions();
            }
            else //读取WebRoot错误
            {
                ShowAlertBox(GetDynamicString("Error_GetWebroot"), GetDynamicString("Error_GetWebroot") + "\r\nData:" + e.Message, AlertType.Error);
            }
            // The form is marked open and open chats are fetched even when the web root was
            // rejected.
            LCUser.IsMainFormOpened = true;
            TryGetChatingList();
        }

        //读取聊天记录
        public DataSet LC_TryGetChatingLog(Guid chatsessionid)
        {
            // Asks LCService for the chat's log as XML and parses it; returns null when LCService
            // is null or when any step throws, after logging it.
            try
            {
                if (LCService != null)
                {
                    string templog = LCService.LC_MonitorGetChatLogs(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, chatsessionid, false);

                    return ConvertXMLToDataSet(templog);
                }
            }
            catch (Exception ex)
            { UserErrorLog.Log(ex, "LC_TryGetChatingLog"); }
            return null;
        }
        //XML转换为对象
        private DataSet ConvertXMLToDataSet(string xmlData)
        {
            // Only an empty string returns null here; text that is not valid XML throws.
            if (xmlData == "")
            {
                return null;
            }

            StringReader stream = null;
            XmlTextReader reader = null;
            try
            {
                DataSet xmlDS = new DataSet();
                stream = new StringReader(xmlData);

                reader = new XmlTextReader(stream);
                // With XmlResolver set to null, the reader does not load external resources such
                // as DTDs named in the XML.
                reader.XmlResolver = null;

                xmlDS.ReadXml(reader);

                return xmlDS;
            }
            catch (Exception e)
            {
                // The exception goes on to the caller; the finally still closes the reader first.
                throw e;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
        }
        /// <summary>
        /// 重连后访问这里读取未关闭的聊天
        /// </summary>
        private void TryGetChatingList()
        {
            // Rebuilds chats that are still open on the server, for example after reconnecting, by
            // replaying them as accepted chats.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                try
                {
                    string chatlist = LCService.LC_GetServiceChatingList(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);

                    if (chatlist.Trim() != "")
                    {
                        // The list arrives serialized and is turned back into a DataSet; only the
                        // first table is read.
                        DataSet templist = LiveChat.Entities.Serializer.ConvertToObject(chatlist, typeof(DataSet)) as DataSet;
                        if (templist != null && templist.Tables.Count > 0 && templist.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i < templist.Tables[0].Rows.Count; i++)
                            {
                                DataRow row = templist.Tables[0].Rows[i];
                                // Each row needs ChatSessionId, VisitorId and ChatId. A value that
                                // is not a Guid throws, the catch logs it, and the remaining rows
                                // are skipped.
                                Guid chatsessionid = new Guid(row["ChatSessionId"].ToString());
                                Guid visitorid = new Guid(row["VisitorId"].ToString());
                                LC_GetSpecifiedVisitor(visitorid);
                                //创建服务窗口
                                LCUser.LastChatingList.Add(chatsessionid, visitorid);
                                StartChatWithVisitorAcception(row["ChatId"].ToString(), chatsessionid, visitorid);
                            }
                        }
                    }
                }
                catch (Exception ex) { UserErrorLog.Log(ex, "TryGetChatingList"); }
            });
        }
        /// <summary>
        /// 依据Setting设定可用功能
        /// </summary>
        private void SetFunctions()
        {
            // ServiceFunctions is a bit mask; with no setting or no value, the mask is 0 and every
            // optional function is turned off.
            int flag = (LCUser.Setting != null) && LCUser.Setting.ServiceFunctions.HasValue ? LCUser.Setting.ServiceFunctions.Value : 0;
            // A cleared bit hides its toolbar button by setting MaxWidth to 0. Bits are 1 file
            // transfer, 2 screen snap, 4 robot, 8 keyword prompting. For example, flag 5 keeps
            // file transfer and robot, hides screen snap and turns keyword prompting off.
            if ((flag & 1) <= 0)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                    (ThreadStart)delegate()
                    {
                        Chattoolbar.BtnCol_FileTransfer.MaxWidth = 0;
                        Chattoolbar.UpdateLayout();
                    });
            }
            if ((flag & 2) <= 0)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                    (ThreadStart)delegate()
                    {
                        Chattoolbar.BtnCol_ScreenSnap.MaxWidth = 0;
                        Chattoolbar.UpdateLayout();
                    });
            }
            if ((flag & 4) <= 0)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                    (ThreadStart)delegate()
                    {
                        Chattoolbar.BtnCol_Robet.MaxWidth = 0;
                        Chattoolbar.UpdateLayout();
                    });
            }
            // Bit 8 has no button; clearing it only sets AutoPromptingKeyword to false.
            if ((flag & 8) <= 0)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                        (ThreadStart)delegate()
                        {
                            AutoPromptingKeyword = false;
                        });
            }
        }
        private void UserMessageProcessor_OnDisconnectedServer(object sender, LiveChat.Entities.MessageEventArgs e)
        {
        }
        private void UserMessageProcessor_OnLogoutService(object sender, LiveChat.Entities.UserEventArgs e)
        {

        }


        private void UserMessageProcessor_OnMessage(object sender, LiveChat.Entities.MessageEventArgs e)
        {

        }
        private void UserMessageProcessor_DownloadKnowledgeEvent(object sender, LiveChat.Entities.DefaultEventArgs e)
        {
            ReceiveDownloadKnowledgeResult(e);
        }
        private void UserMessageProcessor_OnUserMessage(object sender, LiveChat.Entities.UserMessageEventArgs e)
        {
            ReceiveMessage(e);
        }
        private void UserMessageProcessor_OnAddToBlackList(object sender, LiveChat.Entities.ChatSessionEventArgs e)
        {

            // The grid is sorted again after the blacklist change is applied.
            ReceiveAddBlack(e);
            SortByDifferentCondition();
        }
        #endregion

        #region 逻辑方法
        /// <summary>
        /// 更新聊天窗口布局
        /// </summary>
        /// <param name="visitor"></param>
        /// <param name="chatsessionid"></param>
        /// <param name="cellwindowscount"></param>
        public void UpdateChatWindowsLayout(LiveChat.Entities.TestVisitor visitor, System.Guid chatsessionid, int cellwindowscount)
        {
            // Counts above maxcellwindowscount do not add a cell; ReplaceCell puts the chat into
            // an existing cell instead.
            if (cellwindowscount <= maxcellwindowscount)
            {
                // Counts 1 to 6 pass through unchanged with true. For example, a count of 3 under
                // a maximum of 4 calls New_ChatWindowsLayout(3, …, true).
                switch (cellwindowscount)
                {
                    case 1:
                        New_ChatWindowsLayout(1, visitor, chatsessionid, true);
                        break;
                    case 2:
                        New_ChatWindowsLayout(2, visitor, chatsessionid, true);
                        break;
                    case 3:
                        New_ChatWindowsLayout(3, visitor, chatsessionid, true);
                        break;
                    case 4:
                        New_ChatWindowsLayout(4, visitor, chatsessionid, true);
                        break;
                    case 5:
                        New_ChatWindowsLayout(5, visitor, chatsessionid, true);
                        break;
                    case 6:
                        New_ChatWindowsLayout(6, visitor, chatsessionid, true);
                        break;
                    default:
                        // A count that is within the maximum but outside 1..6, such as 0, falls
                        // back to layout 0 with false.
                        New_ChatWindowsLayout(0, visitor, chatsessionid, false);
                        break;
                }
            }
            else
            {
                ReplaceCell(chatsessionid);
            }
        }
        /// <summary>
        /// 将聊天隐藏窗口分割窗口形式展现
        /// </summary>
        public void SplitChatWindowIntoCells()
        {
            // Moves hidden cells into the grid only in normal mode, taking the first hidden cell
            // each time while free slots remain.
            if (IsNormalMode)
            {
                // The loop ends only when the hidden list empties or cellwindowscount reaches the
                // maximum, so ShowChatCell on the label must change one of them.
                while (HiddenCellWindowsList.Count > 0 && cellwindowscount < maxcellwindowscount)
                {
                    LCCellChatWinDow hiddencellwin = HiddenCellWindowsList[0];
                    LCDragbleLabel currentlabel = DragableLabelDict[hiddencellwin.winid];
                    currentlabel.ShowChatCell();
                }
            }
        }
        /// <summary>
        /// 将当前Cell窗口置为最低优先级
        /// </summary>
        private void LeaveCurrent()
        {
            // Blurs the current cell; EnterCurrent below focuses it. Both do nothing when no cell
            // is current.
            if (CurrentCellWindow != null)
            {
                CurrentCellWindow.OnBlur();
            }
        }
        private void EnterCurrent()
        {
            if (CurrentCellWindow != null)
            {
                CurrentCellWindow.OnFocus();
            }
        }
        #endregion
    }
}
