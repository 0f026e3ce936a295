/*
 * Wraps the live-chat web service calls used by the agent console and opens or switches the
 * console's tabs and child windows. Most service methods first check that LCService is set. They
 * then pass the current user's AuthCode, CompanyId and AutoUserId, deserialize the returned string
 * with Serializer.ConvertToObject, and either return the result, store it on LCUser, or bind it to
 * a grid. Failures are mostly logged through UserErrorLog or shown with ShowAlertBox rather than
 * rethrown, and null or an empty value stands for "nothing fetched". Child windows such as
 * SubmitKnowledgeWindow and VisitorInfoWindow are kept in fields and reused while their
 * PresentationSource is still live.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LiveChat.Entities;
using LiveChat.CustomControls;
using System.Windows.Controls.Primitives;
using System.Media;
using System.ServiceModel;
using System.Timers;
using System.Data;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Threading;
using MessageFactory = LiveChat.Entities.MessageFactory;
using System.ServiceModel.Channels;
using System.IO;
using System.ServiceModel.Security;
using System.Runtime.CompilerServices;

namespace LiveChat.UserControls
{
    /// <summary>
    /// Service主控台
    /// </summary>
    public partial class LCServiceMainGrid_New : UserControl
    {
        #region -- MessageBubble

        /// <summary>
        /// 发送文件
        /// </summary>
        /// <param name="e"></param>
        public void SendFile(DefaultEventArgs e)
        {
            // e.MyMessage carries the local file path here; the same path is later read into bytes
            // and passed to the chat windows.
            FileInfo fileinfo = new FileInfo(e.MyMessage);

            if (fileinfo == null || !fileinfo.Exists)
            {
                ShowAlertBox(GetDynamicString("Error_S_SendFile"), GetDynamicString("Error_S_SendFile_Desc"), AlertType.Critical);
                return;
            }
            // The limit is 1024 * 1024 = 1,048,576 bytes; a file of exactly that size passes, and
            // one byte more is rejected before anything is read or uploaded.
            if (fileinfo.Length > 1024 * 1024)//1048576
            {
                ShowAlertBox(GetDynamicString("A_FileUpLimit"), GetDynamicString("A_FileUpLimitInfo"), AlertType.Critical);
                return;
            }
            FileEntity file = new FileEntity
            {
                FileSize = fileinfo.Length,
                FileName = fileinfo.Name
            };

            // A screen capture keeps the Guid supplied with the event as its file id, so the
            // upload and any later reference to that capture share one id; every other file gets a
            // fresh Guid.
            if (e.MyId == (int)VELTARIX.WPF.ScreenCropping.EnumDefaultFileNameToUpload.ScreenCatch)
            {
                file.FileId = e.MyGuid;
            }
            else
            {
                file.FileId = Guid.NewGuid();
            }
            file.CompanyId = LCUser.CompanyId;
            file.AutoUserId = LCUser.AutoUserId;

            byte[] content;
            // StreamFile returns null on any read error, which is reported with the same alert as
            // a missing file.
            content = StreamFile(e.MyMessage);

            if (content == null)
            {
                ShowAlertBox(GetDynamicString("Error_S_SendFile"), GetDynamicString("Error_S_SendFile_Desc"), AlertType.Critical);
                return;
            }
            file.FileContent = content;
            //首先上传文件
            bool isdone = LC_UpdateFile(file);
            if (isdone)
            {
                // Both sizes start at -1 and are passed on unchanged unless TestPicWH sets them.
                int widht = -1;
                int height = -1;

                TestPicWH(e.MyMessage, content, out widht, out height);

                // With cell windows open, an ordinary file goes to every window in
                // CurrentCellWindowList. A screen capture goes through SendFile1 and then returns,
                // so only the first window in the list receives it. Without cell windows the
                // single CurrentCellWindow, if any, is used instead.
                if (CurrentCellWindowList.Count > 0)
                {
                    foreach (LCCellChatWinDow item in CurrentCellWindowList)
                    {
                        if (e.MyId == (int)VELTARIX.WPF.ScreenCropping.EnumDefaultFileNameToUpload.ScreenCatch)
                        {
                            item.SendFile1(file.FileId, file.FileName, e.MyMessage, widht, height);
                            return;
                        }
                        else
                        {
                            item.SendFile(file.FileId, file.FileName, e.MyMessage, widht, height);
                        }
                    }
                }
                else if (CurrentCellWindow != null)
                {
                    if (e.MyId == (int)VELTARIX.WPF.ScreenCropping.EnumDefaultFileNameToUpload.ScreenCatch)
                    {
                        CurrentCellWindow.SendFile1(file.FileId, file.FileName, e.MyMessage, widht, height);
                    }
                    else
                    {
                        CurrentCellWindow.SendFile(file.FileId, file.FileName, e.MyMessage, widht, height);
                    }
                }
            }
            else
            {
                ShowAlertBox(GetDynamicString("Error_S_UploadFile"), GetDynamicString("Error_S_UploadFile_Desc"), AlertType.Critical);
            }
        }

        /// <summary>
        /// Reads the whole file into a buffer sized from the stream length. Any exception, such as
        /// a missing file or denied access, yields null instead of propagating.
        /// </summary>
        private byte[] StreamFile(string filename)
        {
            try
            {
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read); //创建文件流   

                byte[] file = new byte[fs.Length]; //用来存储文件字节数据   

                // Convert.ToInt32 limits the read count to int range; SendFile's 1 MB check keeps
                // lengths far below that.
                fs.Read(file, 0, Convert.ToInt32(fs.Length)); //将文件写入字节数据中   

                fs.Close(); //关闭文件流   

                return file;
            }
            catch
            {
                return null;
            }
        }


        #endregion

        #region 打开知识库

        public void SendGetKnowledge()
        {
            // Sends a request over the user's connection for this company's and agent's knowledge
            // base; nothing is returned here.
            LCUser.Send(MessageClass.GetDownKnowledgeMessage(LCUser.CompanyId, LCUser.AutoUserId));
        }

        /// <summary>
        /// 从服务器获取到知识库
        /// </summary>
        /// <param name="e"></param>
        private void ReceiveDownloadKnowledgeResult(DefaultEventArgs e)
        {
            // The result is forwarded only when the knowledge control exists; otherwise it is
            // dropped.
            if (serviceKnowledge != null)
            {
                serviceKnowledge.ProcessResult(e);
            }
        }

        public void InsertKnowledgeToMessageBox(string title, string content, RichEditor editor)
        {
            // Appends only the content text at the end of the editor's existing text.
            editor.RichTextBox.AppendText(content);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 从服务器拉取设置数据
        /// </summary>
        private void GetAllSetting()
        {
            // The outer try stops at the first failing call after company data. LC_GetSetting and
            // LC_GetPageSetting have no catch of their own, so a failure in LC_GetSetting skips
            // the page setting, group data and rejected words.
            try
            {
                // Company data is fetched inside its own try, so a failure there is logged and the
                // remaining settings are still requested.
                try
                {
                    LC_GetCompany();
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "LC_GetCompany");
                }
                LC_GetSetting();
                LC_GetPageSetting();
                LC_GetData();
                LC_GetRejectedWords();
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "GetAllSetting");
            }
        }

        private void LC_GetRejectedWords()
        {
            try
            {
                if (LCService != null)
                {
                    string rejectedStr = m_LCService.LC_GetRejectedWords(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
                    // An empty or whitespace reply returns early and leaves any existing
                    // RejectedWords list as it was.
                    if (rejectedStr.Trim() == "")
                    {                        
                        return;
                    }
                    // A non-empty reply replaces the list with its comma-separated entries,
                    // dropping empty entries; for example "a,,b," becomes ["a", "b"].
                    LCUser.RejectedWords = new List<string>();
                    LCUser.RejectedWords.AddRange(rejectedStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetRejectedWords");
            }
        }

        private void LC_GetCompany()
        {
            if (LCService != null)
            {
                string returnValue = m_LCService.LC_GetCompany(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
                LCUser.CompanyEntity = Serializer.ConvertToObject(returnValue, typeof(TestCompany)) as TestCompany;

                // Time left before the company's service expires, measured against the client
                // system time held on LCUser.
                TimeSpan span = LCUser.CompanyEntity.ExpiredDate - LCUser.curWinSystemDateTime;

                // Warns only when expiry is still ahead and at most 7 whole days away. Example: 3
                // days 5 hours left gives Days = 3 and the day message; 10 hours left gives Days =
                // 0 and the "today" message with the HH:mm expiry time. Eight days left, or an
                // expiry already passed (Ticks <= 0), shows nothing.
                if (span.Ticks > 0 && span.Days <= 7)
                {
                    if (span.Days > 0)
                    {
                        ShowAlertBox(string.Format(GetDynamicString("Prompt_ServiceExpired_Day"), span.Days), "", AlertType.Information);
                    }
                    else
                    {
                        ShowAlertBox(string.Format(GetDynamicString("Prompt_ServiceExpired_ToDay"), LCUser.CompanyEntity.ExpiredDate.ToString("HH:mm")), "", AlertType.Information);
                    }
                }
            }
        }

        /// <summary>
        /// 获取服务器设置信息
        /// </summary>
        private void LC_GetSetting()
        {
            if (LCService != null)
            {
                string returnValue = m_LCService.LC_GetSetting(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
                // The cast with as leaves Setting null if the deserialized object is not a
                // TestSystemSetting.
                LCUser.Setting = Serializer.ConvertToObject(returnValue, typeof(TestSystemSetting)) as TestSystemSetting;
            }
        }

        public void LC_SubmitKnowledge(KnowledgeClass myclass)
        {
            try
            {
                if (LCService != null)
                {
                    string knowledgeid = "";
                    string title = "";
                    // The service returns the new knowledge id and title through out parameters
                    // along with the success flag; the knowledge item is sent as a serialized
                    // string.
                    bool isdone = m_LCService.LC_ServiceSubmitKnowledge(out knowledgeid, out title, LCUser.AuthCode,
                        LCUser.CompanyId, LCUser.AutoUserId, Serializer.ConvertToString(myclass));
                    // The result is forwarded only while the submit window still has a live
                    // PresentationSource, meaning it has not been closed. After that the knowledge
                    // list is downloaded again so the new entry can appear.
                    if (SubmitKnowledgeWindow != null && PresentationSource.FromVisual(SubmitKnowledgeWindow) != null
                            && !PresentationSource.FromVisual(SubmitKnowledgeWindow).IsDisposed)
                    {
                        (SubmitKnowledgeWindow.mg as LCServiceSubmitKnowledge).ProcessResult(isdone,knowledgeid,title);
                        if (serviceKnowledge != null)
                        {
                            serviceKnowledge.SendDownload();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the service call, is reported as a warning and
                // not rethrown.
                ShowAlertBox("LCServiceMainGrid_New", "LC_SubmitKnowledge", GetDynamicString("Error_S_SubmitKnow"), GetDynamicString("Error_S_SubmitKnow"), ex, AlertType.Warning);
            }
        }

        /// <summary>
        /// 获取页面配置
        /// </summary>
        private void LC_GetPageSetting()
        {
            if (LCService != null)
            {
                string returnValue = m_LCService.LC_GetPageSetting(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
                LCUser.PageSetting = Serializer.ConvertToObject(returnValue, typeof(TestPageSetting)) as TestPageSetting;
            }
        }

        /// <summary>
        /// 获取当前客服的Chat List
        /// </summary>
        /// <returns>List</returns>
        public List<LCUserChatSessionClass> LC_GetUserChat()
        {
            if (LCService != null)
            {
                string returnValue = m_LCService.LC_GetUserChat(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
                // An empty reply and a missing service both give null, so callers must treat null
                // as "no chats".
                if (returnValue != "")
                {
                    return Serializer.ConvertToObject(returnValue, typeof(List<LCUserChatSessionClass>)) as List<LCUserChatSessionClass>;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取Chatlog DataSet
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet LC_GetUserChatLog(Guid chatid)
        {
            if (LCService != null)
            {
                string returnValue = m_LCService.LC_GetUserChatLog(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, chatid);
                if (returnValue != "")
                {
                    return Serializer.ConvertToObject(returnValue, typeof(DataSet)) as DataSet;
                }
            }
            return null;
        }


        /// <summary>
        /// 获取访客轨迹
        /// </summary>
        /// <param name="visitorid"></param>
        /// <returns></returns>
        public DataSet LC_GetVisitorTrack(Guid visitorid)
        {
            try
            {
                if (LCService != null)
                {
                    // The visitor id is sent as a string together with a fixed trailing argument
                    // of 0.
                    string returnValue = m_LCService.LC_ServiceGetTrack40(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, visitorid.ToString(), 0);
                    DataSet tds = Serializer.ConvertToObject(returnValue,
                        typeof(DataSet)) as DataSet;
                    return tds;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetVisitorTrack");
            }

            return null;
        }

        /// <summary>
        /// 获取访客浏览历史
        /// </summary>
        public DataSet LC_GetVisitorHistory(Guid vcid, int pagesize, int currentpage, out int rowcount)
        {
            rowcount = 0;
            try
            {
                if (LCService != null)
                {
                    // The total row count comes back through the out parameter and is also copied
                    // to the visitor info control.
                    string returnValue = m_LCService.LC_GetVisitorHistory(out rowcount, LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId,
                                        vcid, pagesize, currentpage);
                    DataSet tds = Serializer.ConvertToObject(returnValue,
                        typeof(DataSet)) as DataSet;
                    (VisitorInfoWindow.mg as LCServiceVisitorInfo).rowcount = rowcount;

                    return tds;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetVisitorHistory");
            }
            return null;
        }

        /// <summary>
        /// 获取访客聊天历史
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="currentpage"></param>
        /// <param name="rowcount"></param>
        /// <returns></returns>
        public DataSet LC_GetVisitorChatHistory(Guid vcid, int pagesize, int currentpage, out int rowcount)
        {
            rowcount = 0;
            try
            {
                if (LCService != null)
                {
                    string returnValue = m_LCService.LC_GetVisitorChatHistory(out rowcount, LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId,
                                        vcid, pagesize, currentpage);
                    DataSet tds = Serializer.ConvertToObject(returnValue,
                        typeof(DataSet)) as DataSet;
                    (VisitorInfoWindow.mg as LCServiceVisitorInfo).ChatHistory_rowcount = rowcount;
                    return tds;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetVisitorChatHistory");
            }

            return null;
        }


        /// <summary>
        ///  根据访客邮箱获取访客名片
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public TestVisitorCard LC_GetVisitorCard(string email)
        {
            try
            {
                if (LCService != null)
                {
                    string returnValue = m_LCService.LC_GetVisitorCard(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, email);
                    TestVisitorCard card = Serializer.ConvertToObject(returnValue,
                        typeof(TestVisitorCard)) as TestVisitorCard;
                    return card;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "GetVisitorCard() " + email);
            }
            return null;
        }

        public bool IsSaveVisitorCard(int companyid, int autouserid, string email, string initEmail, Guid visitorcardid, DataSet vc_dataset, out bool isNew, out string returnInfo)
        {
            // The out values are given defaults first. When the service is missing or throws, the
            // caller gets isNew = false, the "update failed" text and a false result.
            isNew = false;
            returnInfo = GetDynamicString("Error_UpdateFailed");
            try
            {
                if (LCService != null)
                {
                    return m_LCService.LC_SaveVisitorCard(out isNew, out returnInfo, LCUser.AuthCode, companyid, autouserid, email, initEmail, visitorcardid, vc_dataset);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "保存失败SaveVisitorCard()" + email);
            }
            return false;
        }

        /// <summary>
        /// 获取数据NEW
        /// </summary>
        private void LC_GetData()
        {
            try
            {
                if (LCService != null)
                {
                    string onlines;
                    // The final argument is 0. The reply string holds a serialized DataSet with
                    // group and user tables, and the out string holds online entries.
                    string returnValue = m_LCService.LC_MonitorGetGroupUsers(out onlines,
                        LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, 0);

                    if (returnValue != "")
                    {
                        DataSet userstatus = Serializer.ConvertToObject(returnValue, typeof(DataSet)) as DataSet;

                        // Each table is taken from the DataSet when present; when absent, the
                        // existing table on LCUser is cleared, not replaced.
                        if (userstatus.Tables.Contains("GroupListEntity"))
                        {
                            LCUser.GroupsList = userstatus.Tables["GroupListEntity"];
                        }
                        else
                        {
                            LCUser.GroupsList.Clear();
                        }

                        if (userstatus.Tables.Contains("UserListEntity"))
                        {
                            LCUser.UsersList = userstatus.Tables["UserListEntity"];
                        }
                        else
                        {
                            LCUser.UsersList.Clear();
                        }
                        if (onlines != null && onlines.Length > 0)
                        {

                            // Wrapping the list in commas means every entry, including the first
                            // and last, is enclosed by commas; for example "3,15" becomes
                            // ",3,15,". A null or empty list yields an empty string.
                            TempLoadedOnlineUser = "," + onlines + ",";
                        }
                        else
                        {
                            TempLoadedOnlineUser = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetData");
            }
        }

        public string LC_GetOfflineMessagesById(Guid messageId)
        {
            try
            {
                if (LCService != null)
                {
                    string returnValue = m_LCService.LC_GetMessageInfoById(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, messageId);
                    return returnValue;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetOfflineMessagesById() ");
            }
            // An empty string is the result both when the service is missing and when the call
            // fails.
            return "";
        }

        /// <summary>
        /// 获取离线留言
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="userid"></param>
        public void LC_GetOfflineMessages(int companyid, int userid, int pagesize, int currentpage)
        {
            try
            {
                if (LCService != null)
                {
                    // The total count and page count are written straight into the
                    // OfflineMessageCount and OfflineMessagePageCount fields by the service call,
                    // then copied to the offline message grid.
                    string returnValue = m_LCService.LC_ServiceGetOfflineMessage(out OfflineMessageCount, out OfflineMessagePageCount,
                         LCUser.AuthCode, LCUser.CompanyId, LCUser.User.AutoUserId, pagesize, currentpage);

                    mg_offlinemessages.RecordCount = OfflineMessageCount;
                    mg_offlinemessages.PageCount = OfflineMessagePageCount;

                    DataSet tds = null;
                    if (returnValue.Trim() != "")
                    {
                        tds = Serializer.ConvertToObject(returnValue, typeof(DataSet)) as DataSet;
                    }
                    else
                    {
                        tds = null;
                    }

                    // A blank reply binds null, so the grid is bound even when there are no
                    // messages. RebindOfflineMessage is cleared only after a successful bind.
                    mg_offlinemessages.BindData(tds);
                    mg_offlinemessages.dataSet = tds;
                    RebindOfflineMessage = false;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetOfflineMessages");
                ShowAlertBox("LCServiceMainGrid_New", "LC_GetOfflineMessages", GetDynamicString("Error_S_GetOM"),
                    GetDynamicString("Error_S_GetOM_Desc"), ex, AlertType.Warning);
            }
        }

        /// <summary>
        /// 按大件list参数条件删除离线留言
        /// </summary>
        /// <param name="strCondition">JsonString[]</param>
        /// <returns>是否删除成功</returns>
        public bool DeleteOfflineMessage(string strCondition)
        {
            try
            {
                if (LCService != null)
                {
                    // strCondition is passed through unchanged; the success flag comes from the
                    // service.
                    return m_LCService.DeleteOfflineMessage(LCUser.AuthCode, LCUser.CompanyId,
                         LCUser.AutoUserId, strCondition);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "DeleteOfflineMessage 删除失败!");
                ShowAlertBox("LCServiceMainGrid_New", "DeleteOfflineMessage", GetDynamicString("Error_S_DelOM"),
                    GetDynamicString("Error_S_DelOM_Desc"), ex, AlertType.Warning);
            }
            return false;
        }

        /// <summary>
        /// 处理离线留言的locker
        /// </summary>
        /// <param name="messageid"></param>
        /// <param name="islockoperation"></param>
        public void LC_ProcessOfflineMessageLocker(Guid messageid, bool islockoperation)
        {
            if (LCService != null)
            {
                // The service replies with a message string. Once the end markers are stripped, it
                // is dispatched through MessageFactory as if it had arrived on the message
                // connection. An empty reply dispatches nothing.
                string res = LCService.LC_GetOfflineMessageLocker(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, messageid, islockoperation);
                if (res != "")
                {
                    res = res.Replace(MessageClass.MessageEndTag, "");
                    res = res.Replace(MessageClass.MessageEnd, "");
                    MessageFactory.Instance(res).dispatch(null);
                }
            }
        }


        /// <summary>
        /// 获取聊天记录
        /// </summary>
        /// <param name="rch_ip">IP</param>
        /// <param name="rch_name">name</param>
        /// <param name="rch_chatid">chatid</param>
        /// <param name="rch_start">开始时间</param>
        /// <param name="rch_end">结束时间</param>
        /// <param name="rch_pagesize">pagesize</param>
        /// <param name="rch_curpage">cur_page</param>
        public void LC_GetChatHistory(string rch_ip, string rch_name, string rch_chatid,
            DateTime rch_start, DateTime rch_end, int rch_pagesize, int rch_curpage)
        {
            if (LCService != null)
            {
                int rowCount = 0;
                string retValue = LCService.LC_ServiceGetHistory(out rowCount,
                    LCUser.AuthCode, LCUser.CompanyId,
                    LCUser.AutoUserId, rch_ip, rch_name,
                    rch_chatid, rch_start, rch_end, rch_pagesize, rch_curpage);

                // The total row count from the service sets the history grid's RecordCount before
                // binding the current page.
                DataSet tds = Serializer.ConvertToObject(retValue, typeof(DataSet)) as DataSet;

                mg_history.RecordCount = rowCount;
                mg_history.BindData(tds);
            }
        }

        public void AsyncLC_GetChatHistoryByVCardidAndServer(LCCellChatWinDow win, Guid visitorcardid, int autoUserId, int companyid, string rch_ip, string rch_name, string rch_chatid, DateTime rch_start, DateTime rch_end, int rch_pagesize, int rch_curpage)
        {
            if (LCService != null)
            {
                // Starts the call asynchronously. The chat window is passed as the async state so
                // the callback knows which window to fill.
                LCService.BeginLC_GetChatHistoryByVisitorAndService(LCUser.AuthCode,
                    visitorcardid, companyid, autoUserId,
                    rch_ip, rch_name,
                    rch_chatid, rch_start, rch_end, rch_pagesize, rch_curpage
                    , new AsyncCallback(AsyncLC_GetChatHistoryByVCardidAndServer_Callback), win);

            }
        }

        private void AsyncLC_GetChatHistoryByVCardidAndServer_Callback(IAsyncResult ar)
        {
            // The callback may run off the UI thread, so all work, including EndLC, is queued on
            // the dispatcher at ContextIdle priority before any window is touched.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                LCCellChatWinDow win = ar.AsyncState as LCCellChatWinDow;
                try
                {
                    int rowCount = 0;
                    string retValue = m_LCService.EndLC_GetChatHistoryByVisitorAndService(out rowCount, ar);

                    DataSet tds = Serializer.ConvertToObject(retValue, typeof(DataSet)) as DataSet;

                    if (ar.AsyncState.GetType() == typeof(LCCellChatWinDow))
                    {
                        win = ar.AsyncState as LCCellChatWinDow;
                    }

                    // On success the window receives the history DataSet. On any exception it
                    // receives null, so it is always called once per completed request as long as
                    // the state is a chat window.
                    if (win != null)
                    {
                        win.WriteLastMessages(tds);
                    }
                }
                catch
                {
                    if (win != null)
                    {
                        win.WriteLastMessages(null);
                    }
                }
            }));
        }

        /// <summary>
        /// 获取访客和客服的聊天记录       
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="autoUserId"></param>
        /// <param name="rch_ip">IP</param>
        /// <param name="rch_name">name</param>
        /// <param name="rch_chatid">chatid</param>
        /// <param name="rch_start">开始时间</param>
        /// <param name="rch_end">结束时间</param>
        /// <param name="rch_pagesize">pagesize</param>
        /// <param name="rch_curpage">cur_page</param>
        /// <returns></returns>
        public DataSet LC_GetChatHistoryByVCardidAndServer(Guid visitorcardid, int autoUserId, int companyid, string rch_ip, string rch_name, string rch_chatid,
            DateTime rch_start, DateTime rch_end, int rch_pagesize, int rch_curpage)
        {
            if (LCService != null)
            {
                int rowCount = 0;
                // This synchronous form passes the given company and agent ids instead of the
                // logged-in user's, and discards the row count.
                string retValue = LCService.LC_GetChatHistoryByVisitorAndService(out rowCount,
                    LCUser.AuthCode, visitorcardid, companyid, autoUserId,
                    rch_ip, rch_name,
                    rch_chatid, rch_start, rch_end, rch_pagesize, rch_curpage);

                DataSet tds = Serializer.ConvertToObject(retValue, typeof(DataSet)) as DataSet;

                return tds;
            }
            return null;
        }

        /// <summary>
        /// 获取访客与本客服服务过的客户的聊天记录
        /// </summary>
        /// <param name="cardid">访客ID</param>
        /// <param name="autouserid">客服ID</param>
        /// <param name="pagesize">每页大小</param>
        /// <param name="cur_page">当前页</param>
        /// <param name="recordcount">记录条数</param>
        /// <returns></returns>
        public DataSet LC_GetVisitorAndServiceChatHistory(Guid cardid, int autouserid, int pagesize, int cur_page, out int recordcount)
        {
            // Returns a new empty DataSet and a zero count without contacting the service.
            DataSet tds = new DataSet();
            recordcount = 0;
            return tds;
        }

        /// <summary>
        /// 直接从服务器获取对话列表
        /// </summary>
        /// <param name="chatsession"></param>
        public void LC_GetChatLog(Guid chatsession)
        {
            if (LCService != null)
            {
                string returnValue = LCService.LC_ServiceGetChatLog(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, chatsession);

                if (returnValue != "")
                {
                    DataSet tds = Serializer.ConvertToObject(returnValue,
                        typeof(DataSet)) as DataSet;

                    // The cache entry for this session is overwritten on each fetch, so
                    // ChatLogData always holds the latest log; the log is then shown in the
                    // history grid.
                    if (ChatLogData.ContainsKey(chatsession))
                    {
                        ChatLogData[chatsession] = tds;
                    }
                    else
                    {
                        ChatLogData.Add(chatsession, tds);
                    }
                    mg_history.BindChatLogData(tds);
                }
            }
        }

        /// <summary>
        /// 写入聊天记录表
        /// </summary>
        /// <param name="chatsession"></param>
        /// <returns></returns>
        public DataSet LC_GetChatLog(Guid chatsession, bool isforlatestmsg)
        {
            DataSet returnValue = null;
            if (LCService != null)
            {
                string rv = LCService.LC_ServiceGetChatLog(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, chatsession);

                if (rv != "")
                {
                    returnValue = Serializer.ConvertToObject(rv,
                        typeof(DataSet)) as DataSet;

                    // Caches the fetched log like the other overload but returns it instead of
                    // binding it. Null is returned when the service is missing or the reply is
                    // empty, and in that case the cache is left untouched.
                    if (ChatLogData.ContainsKey(chatsession))
                    {
                        ChatLogData[chatsession] = returnValue;
                    }
                    else
                    {
                        ChatLogData.Add(chatsession, returnValue);
                    }
                }

                return returnValue;
            }
            return returnValue;
        }

        public void ModifyPassword()
        {
            // Opens a new password window each time, owned by the main service window.
            new LCServiceSubWindow(OperationType.ServiceModifyPassword, this) { Owner = serviceMainWindow }.Show();
        }

        public void Setting()
        {
            // Tab indexes used here: 0 visitors, 1 chat list, 2 history and offline messages, 3
            // settings.
            MainTabControl.SelectedIndex = 3;
        }

        /// <summary>
        /// 展示离线留言
        /// </summary>
        public void ShowOfflineMessages()
        {
            MainTabControl.SelectedIndex = 2;
            // Inside the history tab, index 1 is the offline message page and index 0 the chat
            // history page.
            tabControl2.SelectedIndex = 1;
        }

        /// <summary>
        /// 展示访客实时监控
        /// </summary>
        public void ShowVisitorGrid(Guid visitorid)
        {
            MainTabControl.SelectedIndex = 0;
            if (VisitorsMainGrid != null)
            {
                VisitorsMainGrid.SelectVisitor(visitorid);
            }
        }

        /// <summary>
        /// 在联系人中打开聊天监控列表
        /// </summary>
        public void ShowChatListGrid()
        {
            MainTabControl.SelectedIndex = 1;
            ShowWindow();
        }


        public void ShowChatHistory(string strChatId)
        {
            MainTabControl.SelectedIndex = 2;
            tabControl2.SelectedIndex = 0;
        }

        /// <summary>
        /// 提交到知识库
        /// </summary>
        public void Show_SubmitKnowledge()
        {
            Show_SubmitKnowledge(-1);
        }

        /// <summary>
        /// 提交到知识库
        /// </summary>
        public void Show_SubmitKnowledge(int targetDir)
        {
            // Creates a new submit window only when there is none or its PresentationSource is
            // gone or disposed. Otherwise it reuses the open window, resets its operation and
            // re-initialises it with the target directory. Calling without an argument passes -1.
            if (SubmitKnowledgeWindow == null || PresentationSource.FromVisual(SubmitKnowledgeWindow) == null
                || PresentationSource.FromVisual(SubmitKnowledgeWindow).IsDisposed)
            {
                SubmitKnowledgeWindow = new LCServiceChildWindow(OperationType.ServiceSubmitKnowledge, this, targetDir);
                SubmitKnowledgeWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                SubmitKnowledgeWindow.Height = 400;
                SubmitKnowledgeWindow.Width = 500;
            }
            else
            {
                SubmitKnowledgeWindow.Operate = OperationType.ServiceSubmitKnowledge;
                SubmitKnowledgeWindow.Init(targetDir);
            }
            SubmitKnowledgeWindow.Show();
        }

        /// <summary>
        /// 打开访客详情窗体
        /// </summary>
        /// <param name="tabindex"></param>
        /// <param name="visitor"></param>
        public void ShowVisitorInfo(int tabindex, TestVisitor visitor)
        {
            // The tab index and visitor are stored on the control first, so they are already set
            // when the window is created or Init is called.
            InfoWindowTabIndex = tabindex;
            InfoWindowVisitor = visitor;

            if (VisitorInfoWindow == null || PresentationSource.FromVisual(VisitorInfoWindow) == null
                || PresentationSource.FromVisual(VisitorInfoWindow).IsDisposed)
            {
                VisitorInfoWindow = new LCServiceChildWindow(OperationType.ServiceViewVisitorInfo, this);
                VisitorInfoWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                VisitorInfoWindow.Height = 650;
                VisitorInfoWindow.Width = 850;
                VisitorInfoWindow.Show();
            }
            else
            {
                // For an open window, Show comes before Init, and Activate brings it to the front
                // after re-initialising.
                VisitorInfoWindow.Operate = OperationType.ServiceViewVisitorInfo;
                VisitorInfoWindow.Show();
                VisitorInfoWindow.Init();
                VisitorInfoWindow.Activate();
            }
        }
        #endregion

        #region --注册快捷键

        public event DefaultEvent OnUnRegisterHotKey;

        public event DefaultEvent OnRegisterHotKey;

        public bool HotkeyRegistered
        {
            get { return hotkeyRegistered; }
            set { hotkeyRegistered = value; }
        }

        public void RegisiterHotKey(object sender, DefaultEventArgs e)
        {
            // The hotkey events are raised only when someone has subscribed; otherwise
            // registration requests are ignored.
            if (OnRegisterHotKey != null)
            {
                OnRegisterHotKey(sender, e);
            }
        }

        public int GetMessageHotkeyId
        {
            get { return getmessagehotkeyid; }
            set { getmessagehotkeyid = value; }
        }

        public int ScreenSnapHotkeyId
        {
            get { return screensnaphotkeyid; }
            set { screensnaphotkeyid = value; }
        }

        #endregion

        #region --分窗参数

        public void UnRegisterHotKey(object sender, DefaultEventArgs e)
        {
            if (OnUnRegisterHotKey != null)
            {
                OnUnRegisterHotKey(sender, e);
            }
        }

        /// <summary>
        /// 切换模式
        /// </summary>
        /// <param name="iscellmode">true:分窗模式,false:标签页模式</param>
        /// <param name="winnum">聊天窗口数量</param>
        public void SwitchMode(bool iscellmode, int winnum)
        {
            // IsNormalMode takes the cell-mode flag, and the window count becomes the new cell
            // maximum. Send-to-all is unchecked, and it is disabled when only one window is
            // allowed.
            IsNormalMode = iscellmode;
            int oldMode = maxcellwindowscount;
            maxcellwindowscount = winnum;
            Chk_SendAll.IsChecked = false;
            Chk_SendAll.IsEnabled = !(winnum == 1);
            // Cells are rearranged only when the maximum shrinks; for example 4 → 2 refreshes to 2
            // cells, while 2 → 4 does not. The chosen count is saved either way.
            if (oldMode > winnum)
            {
                RefreshCellMode(winnum);
            }
            SaveChatCellType(winnum);
            if (iscellmode)
            {
                ChatView = ChatViews.Cell;
            }
            else
            {
                ChatView = ChatViews.TabPage;
            }
        }

        public void SwitchPopButton(bool isnormal)
        {
            // Both visible and hidden cell windows are told about the mode change, so a hidden
            // window shows the right button when it is shown again.
            foreach (LCCellChatWinDow item in CellWindowsList)
            {
                item.RaiseChangeModeEvent(isnormal);
            }
            foreach (LCCellChatWinDow item in HiddenCellWindowsList)
            {
                item.RaiseChangeModeEvent(isnormal);
            }
        }

        public void SwitchToPopChatWin(LCCellChatWinDow cell, TestVisitor visitor)
        {
            // On the first pop-out, the previous visitor is the current one, so the branch below
            // then affects this visitor.
            if (LastVisitorOfPopWindow == null)
            {
                LastVisitorOfPopWindow = visitor;

            }

            // If the previously popped visitor still has a chat, it is placed back into the cell
            // layout with one more cell than currently counted, and its drag label loses the
            // current-window appearance. DragableLabelDict must hold a label for that chat session
            // id, or the indexer throws.
            if (LCUser.MyChatVisitorLists.ContainsKey(LastVisitorOfPopWindow.VisitorId))
            {
                Guid oldAreaId = LCUser.MyChatVisitorLists[LastVisitorOfPopWindow.VisitorId];
                UpdateChatWindowsLayout(LastVisitorOfPopWindow, oldAreaId, cellwindowscount + 1);

                Guid winid = Guid.Empty;

                winid = GetChatSessionId(LastVisitorOfPopWindow.VisitorId);
                LCDragbleLabel lcd = DragableLabelDict[winid];
                lcd.RemoveCurrentAppearance();

            }
            // The new visitor's cell is closed in the layout before it becomes current.
            // SwitchCurrent and LeaveCurrent run before CurrentCellWindow changes, and
            // EnterCurrent runs after, so leave and enter apply to the old and new windows.
            CloseCellWindow(visitor, cell.winid);
            GetVisitorChatColor(visitor);
            SwitchCurrent();
            LeaveCurrent();
            CurrentCellWindow = cell;
            EnterCurrent();

            if (CurrentCellWindow != null)
            {
                UpdateCurrentVisitorInfo(CurrentCellWindow.Visitor);
            }
            else
            {
                UpdateCurrentVisitorInfo(null);
            }
            ShowIndependentWindow(cell, visitor);
            // The cell's label is refreshed and moved into chatlist only if it isn't already
            // there. It is detached from its old parent first, because a WPF element can have only
            // one parent.
            LCDragbleLabel label = DragableLabelDict[cell.winid];
            RefreshDragableLabel(label, visitor);
            if (!chatlist.Children.Contains(label))
            {
                RemoveDragbleLabelParent(label);
                chatlist.Children.Add(label);
            }
            // Remembered so the next pop-out can restore this visitor to the cell layout.
            LastVisitorOfPopWindow = visitor;

        }

        public void ShowIndependentWindow(LCCellChatWinDow cell, TestVisitor visitor)
        {
        }
        public void RestoreControls(LCCellChatWinDow parentcell, RichEditor chatlogbox
              , Grid editgrid, Popup knowledgepopup)
        {
            // Restores the chat log box, the knowledge popup and the edit grid. Each element must
            // already be detached from its previous parent, since adding an element that still has
            // a parent throws in WPF.
            RestoreChatlogBox(parentcell, chatlogbox);
            RestorePopup(parentcell, knowledgepopup);
            RestoreEditZone(editgrid);
        }

        private void RestoreChatlogBox(LCCellChatWinDow parentcell, RichEditor chatlogbox)
        {
            // Back in the cell's chat log grid, the box takes row 1 across 3 columns.
            parentcell.chatlogwindow.Children.Add(chatlogbox);
            chatlogbox.SetValue(Grid.RowProperty, 1);
            chatlogbox.SetValue(Grid.ColumnSpanProperty, 3);
        }

        private void RestoreEditZone(Grid editgrid)
        {
            // The edit grid returns to LayoutRoot at column 1, row 2.
            LayoutRoot.Children.Add(editgrid);
            editgrid.SetValue(Grid.ColumnProperty, 1);
            editgrid.SetValue(Grid.RowProperty, 2);
        }


        #endregion

    }

}
