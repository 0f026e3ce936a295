/*
 * Shows one visitor conversation as a cell inside the main service grid, and keeps the chat
 * session id used to send and end that chat. Incoming, outgoing, monitor, robot and history
 * messages all go through the same chain: MessageConverter, TranslateHTMLTag, RestoreInputHTMLTag,
 * then entity escaping and HtmlToXamlConverter, which produces blocks appended to ChatLogBox. The
 * message editor belongs to the main grid and is shared by every cell, so OnBlur saves this cell's
 * draft and OnFocus restores it whenever the current cell changes. After service and visitor
 * messages, known knowledge keywords are turned into hyperlinks whose hover fills a knowledge
 * popup. When automatic replies are on, a visitor message also triggers a knowledge lookup that is
 * written and sent back as a robot message. Mouse handlers drag the cell within its parent grid,
 * and the pop command detaches it as an independent window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Windows.Markup;

using LiveChat.Entities;
using LiveChat.ToolKit;
using LiveChat.CustomControls;

namespace LiveChat.UserControls
{
    /// <summary>
    /// Interaction logic for LCCellChatWinDow.xaml
    /// </summary>
    public partial class LCCellChatWinDow : UserControl
    {//聊天窗口
        /// <summary>
        /// Set only by the parameterised constructor. GetDynamicString and most writers dereference
        /// it without a check, while the close command, GetLastMessage and the drag error paths
        /// test it first.
        /// </summary>
        public LCServiceMainGrid_New MainGrid;
        public TestVisitor Visitor;
        public string _name;//聊天窗口的名字
        public string maincolor;//聊天窗口的颜色
        /// <summary>
        /// Copied from ChatSuit.HotKeyNO and used to build the element name, so hotkey 3 gives
        /// "Cell_3".
        /// </summary>
        public int _winNO = 0;
        /// <summary>
        /// These four flags are read right after MainGrid.GetMoveDirection is called, to choose the
        /// outer border thickness of a non-current cell.
        /// </summary>
        public bool CanMoveDown = false;
        public bool CanMoveUp = false;
        public bool CanMoveLeft = false;
        public bool CanMoveRight = false;
        /// <summary>
        /// Filled in the constructor from the visitor's entry in the request list, or else in the
        /// my-chat list. It stays Guid.Empty when neither list holds the visitor, and it is the
        /// session id passed on every send and on the end-chat message.
        /// </summary>
        public Guid winid;//当前聊天窗口对应的会话id
        /// <summary>
        /// Becomes true through EndChat or EndChatByService. After that, SendMessage only
        /// refocuses, focus and blur stop saving or restoring the draft, and closing the cell no
        /// longer sends an end-chat message.
        /// </summary>
        public bool IsChatEnded = false;
        /// <summary>
        /// Backing delegate for the OnChangeMode event. The accessors combine handlers into it and
        /// remove them from it, and RaiseChangeModeEvent invokes it.
        /// </summary>
        private ServiceChangeModeEvent gx;

        /// <summary>
        /// Thread started by ShowNudge to run MyNudge. MyNudge reads it back to end that thread.
        /// </summary>
        private Thread tempTH;
        public TestVisitorCard VisitorCard;
        public string CellColor;
        public int CellHotKey;

        public TextBlock TitleText;
        /// <summary>
        /// The main grid's edit box, assigned in the constructor. Every cell points at the same
        /// editor, which is why each cell keeps its own draft in _editMessage.
        /// </summary>
        public RichEditor Editor;
        public LCServiceSubWindow parentwindow;
        /// <summary>
        /// Set by ServiceIndependentCell. The drag handlers return at once while it is true.
        /// </summary>
        public bool IsIndependent = false;

        // 输入框消息缓存
        private ChatSuit ChatSuit = null;
        /// <summary>
        /// Snapshot of this cell's unsent draft, taken from the shared editor on blur. Null means
        /// there is nothing to restore.
        /// </summary>
        private FlowDocument _editMessage = null;
        public FlowDocument EditMessage
        {
            get { return _editMessage; }
            set { _editMessage = value; }
        }

        /// <summary>
        /// Clears the shared editor first, so that a draft left by another cell never mixes with
        /// this one. With no snapshot, the editor is simply left empty. Exceptions are logged and
        /// not rethrown.
        /// </summary>
        private void RestoreEditMessage()
        {
            try
            {
                // 清空Editor
                Editor.m_RTB.Document.Blocks.Clear();
                // 复制最后一个客服输入的文本
                if (_editMessage != null)
                {
                    Block[] blocks = new Block[_editMessage.Blocks.Count];
                    _editMessage.Blocks.CopyTo(blocks, 0);
                    Editor.m_RTB.Document.Blocks.AddRange(blocks);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "RestoreEditMessage");
            }
        }

        /// <summary>
        /// Reads the editor's HTML and converts it back into a FlowDocument. Empty HTML sets the
        /// snapshot to null, so an empty editor is restored as empty. If the conversion throws, the
        /// previous snapshot stays and the error is only logged.
        /// </summary>
        private void SetEditMessage()
        {
            try
            {
                var html = Editor.SimpleHTML;
                if (!string.IsNullOrEmpty(html))
                {
                    _editMessage = HtmlToXamlConverter.ConvertHtmlToXaml(html);
                }
                else
                {
                    _editMessage = null;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "SetEditMessage");
            }
        }

        private void  ClearEditMessage()
        {
            _editMessage = null;
        }

        /// <summary>
        /// Called at the end of a successful SendMessage. Dropping the snapshot keeps the next
        /// OnFocus from putting already-sent text back into the editor.
        /// </summary>
        private void SentMessage()
        {
            ClearEditMessage();
        }

        /// <summary>
        /// Callers blur the old current cell before calling this, so the old draft is saved before
        /// RestoreEditMessage clears the editor. Ended chats skip the restore.
        /// </summary>
        public void OnFocus()
        {
            if (!IsChatEnded)
            {
                RestoreEditMessage();
            }
        }

        /// <summary>
        /// Saves the draft only while the chat is open. A cell whose chat has ended keeps whatever
        /// snapshot it last had.
        /// </summary>
        public void OnBlur()
        {
            if (!IsChatEnded)
            {
                SetEditMessage();
            }
        }

        //IE8内核表情
        public string RegexModel_IE = @"<IMG(?!<IMG).*?(\d+)\.png['\""].*?\s*?/?>";
        //FF内核表情
        public string RegexModel_FF = @"<img(?!<img).*?(\d+)\.png['\""].*?\s*?/?>";

        //自动弹出知识库记录的关键词集合
        private string strKeyword = "";

        //聊天日志本颜色定义
        private Color ServiceTitleColor = Color.FromRgb(15, 125, 00);
        /// <summary>
        /// Each role has a title colour for its header line and a chat colour for the body blocks.
        /// The writers below pick between these and the Old variants.
        /// </summary>
        private Color ServiceChatColor = Color.FromRgb(51, 51, 51);

        private Color MonitorTitleColor = Color.FromRgb(227, 108, 10);
        private Color MonitorChatColor = Color.FromRgb(51, 51, 51);

        private Color VisitorTitleColor = Color.FromRgb(00, 103, 199);
        private Color VisitorChatColor = Color.FromRgb(51, 51, 51);

        /// <summary>
        /// The Old colours replace the live ones when a writer gets isOld or isOldLog true, so
        /// history and reloaded entries show in dark gray.
        /// </summary>
        private Color OldServiceTitleColor = Colors.DarkGray;
        private Color OldServiceChatColor = Colors.DarkGray;

        private Color OldVisitorTitleColor = Colors.DarkGray;
        private Color OldVisitorChatColor = Colors.DarkGray;

        private Color OldMonitorTitleColor = Colors.DarkGray;
        private Color OldMonitorChatColor = Colors.DarkGray;

        /// <summary>
        /// Cleared by the close command and by ServiceIndependentCell. While false, SetCurrent and
        /// mouse clicks no longer make this cell current.
        /// </summary>
        public bool CanSetCurrent = true;//聊天窗口是否可以被选择

        //提示状态
        public bool allowprompting = true;

        //知识库索引文件名
        private string Knowledge_FileName = "";

        //记录鼠标停留的秒数
        private System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

       /// <summary>
        /// 窗口内关键字
        /// </summary>
        public static DependencyProperty KeyWordProperty = DependencyProperty.Register("KeyWord", typeof(String), typeof(LiveChat.UserControls.LCCellChatWinDow), new FrameworkPropertyMetadata(" 关键词"));

        /// <summary>
        /// Set to the text of the hovered keyword link in link_key_MouseEnter. Until the first
        /// hover it holds the default from the property metadata.
        /// </summary>
        public string KeyWord
        {
            get { return (string)GetValue(KeyWordProperty); }
            set { SetValue(KeyWordProperty, value); }
        }

        /// <summary>
        /// Builds only the XAML. MainGrid, ChatSuit, Visitor and the storyboards stay null, so the
        /// message and drag methods need the other constructor.
        /// </summary>
        public LCCellChatWinDow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setup order matters here. MainGrid must be assigned before the first GetDynamicString
        /// call (the title), and ChatLogBox must exist before GetChatWinNO. The PopUpHide and
        /// PopUpShow storyboards must be resolvable from resources, because their Completed events
        /// are hooked at once.
        /// </summary>
        public LCCellChatWinDow(ChatSuit chatsuit, TestVisitor visitor, LCServiceMainGrid_New maingrid, bool isshowpopbtn,string iconname)
        {
            InitializeComponent();

            this.ChatSuit = chatsuit;

            //获取当前访客的会话id
            Guid vsid = Guid.Empty;
            // The pending request list is checked before the accepted-chat list.
            // RemoveChatSessionID checks them in the opposite order.
            if (LCUser.VisitorChatRequestList.ContainsKey(visitor.VisitorId))
            {
                vsid = LCUser.VisitorChatRequestList[visitor.VisitorId];
            }
            else if (LCUser.MyChatVisitorLists.ContainsKey(visitor.VisitorId))
            {
                vsid = LCUser.MyChatVisitorLists[visitor.VisitorId];
            }

            // The show and hide storyboards drive the fade of the keyword knowledge popup in the
            // link hover handlers.
            SB_PopHide = (Storyboard)TryFindResource("PopUpHide");
            SB_PopHide.Completed += new EventHandler(gridFadeOutStoryBoard_Completed);

            SB_PopShow = (Storyboard)TryFindResource("PopUpShow");
            SB_PopShow.Completed += new EventHandler(gridFadeInStoryBoard_Completed);


            this.winid = vsid;
            this.Visitor = visitor;

            //添加访客语言显示
            VisitorChangeLanguage(this.Visitor.Lang);

            // The hotkey number drives both the element name and, through GetChatWinNO, the number
            // text and background image.
            _winNO = this.ChatSuit.HotKeyNO;
            this._name = "Cell_" + _winNO.ToString();

            MainGrid = maingrid;

            // _parentGrid is the coordinate space for dragging. It is also the grid the cell
            // re-adds itself to when a drag starts.
            _parentGrid = MainGrid.PanelGrid;
            this.SetValue(Window.NameProperty, this._name);
            // The editor is borrowed from the main grid, not created here, so clearing it affects
            // whichever cell is using it.
            Editor = maingrid.Rtb_EditZone;
            GetChatWinNO(this.ChatSuit.HotKeyNO);
            TitleText = titlelabel;
            // For a visitor with no name, the localized visitor role and anonymous suffix are
            // joined and inserted into the S_ChatWith template. Otherwise the visitor's name is
            // inserted.
            this.titlelabel.Text = string.Format(GetDynamicString("S_ChatWith"), string.IsNullOrEmpty(visitor.VisitorName) ? GetDynamicString("Role_Visitor") + GetDynamicString("S_AnonymousVisitor") : visitor.VisitorName);

            // Gives the log box a reference back to this cell.
            ChatLogBox.parent = this;
            GetColorTheme(this.ChatSuit.Color);
            CellColor = this.ChatSuit.Color;

            // These handlers implement click-to-select and the drag of the cell inside the parent
            // grid.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(RCCellChatWinDow_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(RCCellChatWinDow_MouseLeftButtonUp);
            this.MouseMove += new MouseEventHandler(RCCellChatWinDow_MouseMove);
            this.MouseLeave += new MouseEventHandler(RCCellChatWinDow_MouseLeave);
            this.Loaded += new RoutedEventHandler(RCCellChatWinDow_Loaded);
            this.MouseEnter += new MouseEventHandler(RCCellChatWinDow_MouseEnter);

            //初始化聊天日志本，添加请求更多聊天记录按钮
            InitBlock();

            //初始添加命令实现方法
            this.CommandBindings.Add(new CommandBinding(CellPopCommand, CellPopCommandExecuted));
            this.CommandBindings.Add(new CommandBinding(CellCloseCommand, CellCloseCommandExecuted));
            this.CommandBindings.Add(new CommandBinding(CellPushCommand, CellPushCommandExecuted));
            // Runs last. SetIcon queues the image load on the dispatcher and records the name
            // prefix that GrayFaceIcon later uses.
            SetIcon(iconname);
        }

        /// <summary>
        /// Uses the same title rule as the constructor, so it can be called after the visitor's
        /// name becomes known.
        /// </summary>
        public void RefreshVisitorName()
        {
            this.titlelabel.Text = string.Format(GetDynamicString("S_ChatWith"), string.IsNullOrEmpty(Visitor.VisitorName) ? GetDynamicString("Role_Visitor") + GetDynamicString("S_AnonymousVisitor") : Visitor.VisitorName);
        }

        #region 命令实现

        private void CellPopCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //当前窗口独立
            ServiceIndependentCell();

        }

        /// <summary>
        /// CanSetCurrent is cleared first so the closing cell cannot be reselected. If the cell is
        /// current, its draft is saved. An open chat gets an end message, sent while winid is still
        /// valid, and then EndChat removes the session. The main grid then drops the cell and sorts
        /// the remaining ones again.
        /// </summary>
        private void CellCloseCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (MainGrid != null)
            {
                CanSetCurrent = false;

                if (this == MainGrid.CurrentCellWindow)
                {
                    OnBlur();
                }
                
                // Closing an ended chat skips the message, so the server is told at most once per
                // cell.
                if (!this.IsChatEnded)
                {
                    //关闭进行中的聊天窗口即结束该聊天
                    LCUser.Send(MessageClass.GetServiceEndChatMessage(this.winid, LCUser.CompanyId, this.Visitor.VisitorId, LCUser.AutoUserId));
                    EndChat();
                }
                // The visitor and session id are passed so the main grid can find what belongs to
                // this cell.
                MainGrid.CloseCellWindow(this.Visitor, this.winid);

                //重新排序
                MainGrid.SortByDifferentCondition();
            }
        }
        public static RoutedUICommand cellpushCommand = new RoutedUICommand("CellPush", "CellPushCommand", typeof(LCCellChatWinDow));
        private void CellPushCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            MessageBox.Show("Push Chat Window!");
        }

        /// <summary>
        /// The routed commands are owned by this type and bound in the constructor, so they execute
        /// only when routed through a cell.
        /// </summary>
        private static RoutedUICommand cellpopCommand = new RoutedUICommand("CellPop", "CellPopCommand", typeof(LCCellChatWinDow));
        public static RoutedUICommand CellPopCommand
        {
            get
            {
                return LCCellChatWinDow.cellpopCommand;
            }
        }
        private static RoutedUICommand cellcloseCommand = new RoutedUICommand("CellClose", "CellCloseCommand", typeof(LCCellChatWinDow));
        public static RoutedUICommand CellCloseCommand
        {
            get
            {
                return LCCellChatWinDow.cellcloseCommand;
            }
        }

        static public RoutedUICommand CellPushCommand
        {
            get
            {
                return LCCellChatWinDow.cellpushCommand;
            }
        }

        #endregion

        /// <summary>
        /// 初始化聊天日志本
        /// </summary>
        private void InitBlock()
        {
            //添加请求更多聊天记录按钮
            Hyperlink link = new Hyperlink(new Run(GetDynamicString("Link_GetLastHistory")));
            // The link paragraph is named LinkArea so getlastLink_MouseLeftButtonDown and
            // RefreshForLanguage can find it among the log blocks.
            link.MouseLeftButtonDown += new MouseButtonEventHandler(getlastLink_MouseLeftButtonDown);
            link.Cursor = Cursors.Hand;
            link.Foreground = new SolidColorBrush(Colors.Gray);
            Paragraph paragraph = new Paragraph();
            paragraph.Name = "LinkArea";
            paragraph.Inlines.Add(link);
            Run runTemp = new Run("\r\n");
            paragraph.Inlines.Add(runTemp);
            ChatLogBox.m_RTB.Document.Blocks.Add(paragraph);


            //加入一行空白，聊天记录从空白行开始
            Paragraph paragraph1 = new Paragraph();
            // The writers colour and append to the last block. This empty paragraph keeps the
            // first message title out of the link paragraph.
            ChatLogBox.m_RTB.Document.Blocks.Add(paragraph1);
        }

        /// <summary>
        /// 点击获取更多聊天记录链接
        /// </summary>
        private void getlastLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The link paragraph is removed before history is requested, so history can be fetched
            // once per cell. The loop breaks right after Remove so it never keeps enumerating the
            // collection it just changed.
            foreach (Paragraph pr in ChatLogBox.m_RTB.Document.Blocks)
            {
                if (pr.Name == "LinkArea")
                {
                    ChatLogBox.m_RTB.Document.Blocks.Remove(pr);
                    break;
                }
            }
            GetLastMessage();
        }


        /// <summary>
        /// All localized text comes from the main grid, so every caller needs MainGrid to be set.
        /// </summary>
        private string GetDynamicString(string key)
        {
            return MainGrid.GetDynamicString(key);
        }

        /// <summary>
        /// The visitor card is looked up by e-mail once and cached in VisitorCard. With no card,
        /// nothing is requested, and the history link has already been removed by the caller.
        /// </summary>
        public void GetLastMessage()
        {
            if (MainGrid != null)
            {
                if (VisitorCard == null)
                    VisitorCard = MainGrid.LC_GetVisitorCard(Visitor.VisitorEmail);
                if (VisitorCard != null)
                {
                    // The request is asynchronous and passes this cell along with the card, user
                    // and company ids.
                    MainGrid.AsyncLC_GetChatHistoryByVCardidAndServer(this, VisitorCard.VisitorCardId,
                        LCUser.AutoUserId, LCUser.CompanyId, "", "", "",
                        DateTime.MinValue, DateTime.MaxValue, 1, 1);

                }

            }


        }

        /// <summary>
        /// Picks the newest earlier session from whichever table the dataset carries, loads its log
        /// from the main grid's cache or from the server, and writes up to its last 10 text or file
        /// messages, oldest first, ending with a gray end marker. A dataset with no rows in the
        /// chosen table fails at the first index.
        /// </summary>
        public void WriteLastMessages(DataSet ds)
        {
            DataSet dsTemp = ds;
            if (dsTemp != null)
            {
                DataRow[] temprows;
                Guid chatsessionid = Guid.Empty;
                // CacheChatList rows are ordered by CreateTime, and ChatLogListEntities rows by
                // StartTime. In both cases, descending order puts the newest session at index 0.
                if (dsTemp.Tables.Contains("CacheChatList"))
                {
                    temprows = dsTemp.Tables["CacheChatList"].Select("", "CreateTime desc");
                    chatsessionid = new Guid(temprows[0]["ChatSessionId"].ToString());
                }
                else
                {
                    temprows = dsTemp.Tables["ChatLogListEntities"].Select("", "StartTime desc");
                    chatsessionid = new Guid(temprows[0]["SessionId"].ToString());
                }

                DataSet ds_chatlog;
                // Logs already held by the main grid are reused. Only missing ones go to
                // LC_GetChatLog.
                if (MainGrid.ChatLogData.ContainsKey(chatsessionid))
                {
                    ds_chatlog = MainGrid.ChatLogData[chatsessionid];
                }
                else
                {
                    ds_chatlog = MainGrid.LC_GetChatLog(chatsessionid, true);
                }

                // Rows are sorted oldest to newest, so the backward loop below meets the newest
                // messages first.
                DataRow[] rows = ds_chatlog.Tables[0].Select("", "sendtime asc");
                if (rows.Length > 0)
                {
                    // The backward walk pushes the newest eligible rows. Popping the stack then
                    // writes them oldest first. With 25 rows where 3 of the last 13 are neither
                    // text nor file, the loop stops after 13 rows, holding 10, and row 24 is
                    // written last.
                    Stack<DataRow> rowstemp = new Stack<DataRow>();
                    int writecount = 0;

                    //获取10条聊天记录
                    for (int k = rows.Length - 1; k >= 0; k--)
                    {
                        if (writecount >= 10)
                            break;
                        DataRow dr = rows[k];
                        // The first character of Content is the message type. Only '0' (text) and
                        // 'F' (file) rows count toward the 10.
                        if (dr["Content"].ToString()[0].ToString() != "0" && dr["Content"].ToString()[0].ToString() != "F")
                            continue;
                        rowstemp.Push(dr);
                        writecount++;
                    }

                    while (rowstemp.Count > 0)
                    {
                        DataRow dr = rowstemp.Pop();
                        //获取消息id
                        string msgid = dr["LogId"].ToString();
                        DateTime sendtime = System.Convert.ToDateTime(dr["SendTime"]);

                        //获取消息内容
                        string strmain = dr["Content"].ToString();
                        //文字聊天记录特殊处理
                        strmain = strmain.Replace("<br/>", "\r\n");
                        strmain = strmain.Replace("<br />", "\r\n");
                        strmain = strmain.Replace("<br>", "\r\n");

                        //获取发送人类型
                        string sender = dr["Sender"].ToString().ToLower();

                        // Service rows pass the content's type character through, so a service
                        // file row such as "Fid/name" reaches WriteOldServiceMessage as type "F"
                        // and becomes a link. Visitor and other rows are always written as text
                        // type "0".
                        if (sender.ToUpper() == "S")
                        {
                            this.WriteOldChatMessage(strmain[0].ToString(), sender, strmain.Substring(1),sendtime);


                        }
                        else
                        {
                            this.WriteOldChatMessage("0", sender,
                                                 strmain.Substring(1), sendtime);

                        }
                        ChatLogBox.RichTextBox.AppendText("\r\n");
                    }

                    // Grays the last block and appends the localized end marker, which separates
                    // history from the live conversation.
                    ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(Colors.Gray);
                    ChatLogBox.m_RTB.AppendText(GetDynamicString("S_LastChatLog_End"));
                    ChatLogBox.RichTextBox.AppendText("\r\n");
                    ChatLogBox.RichTextBox.AppendText("\r\n");
                }
            }



        }

        /// <summary>
        /// 获取
        /// </summary>
        public void ReWriteCurrentChatLog()
        {
            // Queued at ContextIdle so it runs on the UI thread once pending input and layout work
            // is done. It rebuilds the current session from the main grid's stored log, using live
            // colours through TestWriteChatMessage.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                try
                {
                    DataSet ds = MainGrid.LC_TryGetChatingLog(this.winid);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            // Sender is stored as a character code, so "86" becomes 'V' and then
                            // "V", which TestWriteChatMessage lowercases to the visitor case.
                            string mtype = Convert.ToChar(Convert.ToInt32(dr["Sender"].ToString())).ToString();
                            string strmain = dr["Content"].ToString();

                            TestWriteChatMessage(strmain[0].ToString(), mtype,
                                                strmain.Substring(1),
                                                System.Convert.ToDateTime(dr["SendTime"]));
                        }

                    }
                }
                catch (Exception ex)
                {
                    MainGrid.ShowAlertBox("LCCellChatWindow.xaml.cs", "ReWriteCurrentChatLog", "写聊天记录遇到错误"
                        , "写聊天记录遇到错误", ex, AlertType.Error);
                    UserErrorLog.Log(ex, "ReWriteCurrentChatLog");
                }
            }
            )
            );
        }

        /// <summary>
        /// Writes server-side history entries between a start marker and two blank lines. Type '0'
        /// entries go through the text writer, and type 'F' entries become gray download links.
        /// Entries of any other type are skipped. Errors raise an alert rather than a log entry.
        /// </summary>
        public void WriteOldChatLog(TestChatLog[] oldchatlog)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new ThreadStart(delegate()
                {
                    try
                    {
                        ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(Colors.Gray);
                        ChatLogBox.m_RTB.AppendText(GetDynamicString("S_LastChatLog_Start"));
                        ChatLogBox.RichTextBox.AppendText("\r\n");
                        ChatLogBox.RichTextBox.AppendText("\r\n");

                        string strmain;
                        DateTime sendtime;

                        string sendtype;
                        string strmain_temp;
                        foreach (TestChatLog tcl in oldchatlog)
                        {
                            Guid sessionid = tcl.ChatSessionId;
                            string sessionidstr = sessionid.ToString();
                            sendtime = System.Convert.ToDateTime(tcl.SendTime);
                            strmain = tcl.Content;
                            //文字聊天记录特殊处理
                            strmain = strmain.Replace("<br/>", "\r\n");
                            strmain = strmain.Replace("<br />", "\r\n");
                            strmain = strmain.Replace("<br>", "\r\n");

                            char sender = tcl.Sender;
                            sendtype = sender.ToString().ToLower();


                            strmain.Split('|');
                            switch (strmain[0].ToString())
                            {
                                case "0":
                                    strmain_temp = strmain.Substring(1);
                                    strmain_temp = MessageConverter.TransferMessageForRTB(strmain_temp);
                                    strmain_temp = TranslateHTMLTag(strmain_temp);
                                    strmain_temp = RestoreInputHTMLTag(strmain_temp);
                                    strmain_temp = strmain_temp.Replace("<br/>", "\r\n");
                                    this.WriteOldChatMessage("0", sendtype, strmain_temp, sendtime);

                                    break;
                                case "F":
                                    string[] filestr = strmain.Substring(1).Split('/');//获取文件jpg和rar信息
                                    string url = LCUser.WebRoot;
                                    if (!url.EndsWith("/"))
                                    {
                                        url += "/";
                                    }
                                    // Both parts are percent-encoded. Content "F42/my file.rar"
                                    // gives FileId=42&FileName=my%20file.rar.
                                    url = url + "GetFile.aspx?FileId=" + Uri.EscapeDataString(filestr[0]) + "&FileName=" + Uri.EscapeDataString(filestr[1]);

                                    // The link text and the target are both the full URL. The
                                    // leading text is the localized template with the send time.
                                    this.WriteFileLink(Colors.Gray, string.Format(GetDynamicString("M_SendFileAndLink"), sendtime.ToString(GetDynamicString("Message_SendTime_Format"))), url, url);

                                    break;

                            }
                        }
                        ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(Colors.Gray);
                        ChatLogBox.RichTextBox.AppendText("\r\n");
                        ChatLogBox.RichTextBox.AppendText("\r\n");
                    }
                    catch (Exception ex)
                    {
                        MainGrid.ShowAlertBox("LCCellChatWindow", "WriteOldChatLog", GetDynamicString("Error_LastChatLog"),
                            GetDynamicString("Error_LastChatLog"), ex, AlertType.Error);
                    }
                }
                )); 
        }

        /// <summary>
        /// Normalizes the content, then dispatches on the lowercased sender: s, v, m or r. Any
        /// other sender is ignored. The three-argument overloads it calls pass isOld true, so
        /// everything is drawn in the history colours.
        /// </summary>
        private void WriteOldChatMessage(string mtype, string usertype, string content,DateTime sendTime)
        {
            try
            {
                //转换其他字符串处理
                content = MessageConverter.TransferMessageForRTB(content);

                //转换空格及回车符
                content = this.TranslateHTMLTag(content);

                //还原聊天记录中文字
                content = RestoreInputHTMLTag(content);

                content = content.Replace("<br/>", "\r\n");
                
                switch (usertype.ToLower())
                {
                    case "s"://S:客服消息
                        this.WriteOldServiceMessage(mtype, GetDynamicString("Role_Service"), content, sendTime);
                        break;
                    case "v"://V:访客消息
                        this.WriteOldVisitorMessage(GetDynamicString("Role_Visitor"), content, sendTime);
                        break;
                    case "m":
                        this.WriteOldMonitorMessage(GetDynamicString("Role_Monitor"), content, sendTime);
                        break;
                    case "r"://上下线时间等知识库索引
                        // Robot content is decoded and stripped to plain text.
                        // "&lt;b&gt;Hi&lt;/b&gt;<br>there" becomes "<b>Hi</b>\r\nthere" and then
                        // "Hi\r\nthere".
                        content = content.Replace("&lt;", "<").Replace("&gt;", ">");
                        content = content.Replace("<br/>", "\r\n");
                        content = content.Replace("<br />", "\r\n");
                        content = content.Replace("<br>", "\r\n");
                        content = Regex.Replace(content, @"<[^>]+>", "", RegexOptions.IgnoreCase);
                        this.WriteOldRobotMessage(mtype, GetDynamicString("Role_Robot"), content,sendTime,true);
                        break;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "WriteOldChatMessage");
            }
        }

        /// <summary>
        /// Same dispatch as WriteOldChatMessage, but every writer gets false for the old flag, so
        /// entries use the live role colours. ReWriteCurrentChatLog uses it to redraw the ongoing
        /// session.
        /// </summary>
        private void TestWriteChatMessage(string mtype, string usertype, string content, DateTime sendTime)
        {
            try
            {
                //转换其他字符串处理
                content = MessageConverter.TransferMessageForRTB(content);

                //转换空格及回车符
                content = this.TranslateHTMLTag(content);

                //还原聊天记录中文字
                content = RestoreInputHTMLTag(content);

                content = content.Replace("<br/>", "\r\n");

                switch (usertype.ToLower())
                {
                    case "s"://S:客服消息
                        this.WriteOldServiceMessage(mtype, GetDynamicString("Role_Service"), content, sendTime,false);
                        break;
                    case "v"://V:访客消息
                        this.WriteOldVisitorMessage(GetDynamicString("Role_Visitor"), content, sendTime,false);
                        break;
                    case "m":
                        this.WriteOldMonitorMessage(GetDynamicString("Role_Monitor"), content, sendTime, false);
                        break;
                    case "r"://上下线时间等知识库索引
                        content = content.Replace("&lt;", "<").Replace("&gt;", ">");
                        content = content.Replace("<br/>", "\r\n");
                        content = content.Replace("<br />", "\r\n");
                        content = content.Replace("<br>", "\r\n");
                        content = Regex.Replace(content, @"<[^>]+>", "", RegexOptions.IgnoreCase);
                        this.WriteOldRobotMessage(mtype, GetDynamicString("Role_Robot"), content, sendTime,false);
                        break;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "TestWriteChatMessage");
            }
        }

        

        /// <summary>
        /// 写入客服消息
        /// </summary>
        public void WriteOldServiceMessage(string mtype, string sender, string str, DateTime sendtime)
        {
            // Defaults to history colours.
            WriteOldServiceMessage(mtype, sender, str, sendtime, true);
        }

       /// <summary>
        /// 写入机器人
       /// </summary>
        public void WriteOldRobotMessage(string mtype, string sender, string str, DateTime sendtime,bool isOld)
        {
            // Only type "0" robot content is written. Anything else adds nothing. The body is
            // wrapped in a div before conversion, and the header uses the service title colours.
            try
            {
                if (mtype == "0")
                {
                    str = "<div>" + str + "</div>";

                    //转换空格及回车符
                    str = TranslateHTMLTag(str);

                    //还原聊天记录中文字
                    str = RestoreInputHTMLTag(str);

                    //写title
                    string dt = sendtime.ToString(GetDynamicString("Message_SendTime_Format"));
                    this.WriteServiceTitle(ChatLogBox, sender, dt, isOld ? OldServiceTitleColor : ServiceTitleColor);

                    //移除上次的空行
                    ChatLogBox.RichTextBox.Document.Blocks.Remove(ChatLogBox.RichTextBox.Document.Blocks.LastBlock);

                    //写客服信息
                    str = str.Replace("&nbsp;", " ");
                    // Escaping & and then undoing it for the bracket entities keeps literal
                    // ampersands while HTML-encoded brackets stay encoded. "a & b &lt;x&gt;"
                    // becomes "a &amp; b &amp;lt;x&amp;gt;" and then "a &amp; b &lt;x&gt;". &nbsp;
                    // is turned into a space first so it is not escaped.
                    str = str.Replace("&", "&amp;");
                    str = str.Replace("&amp;lt;", "&lt;");
                    str = str.Replace("&amp;gt;", "&gt;");
                    FlowDocument f = HtmlToXamlConverter.ConvertHtmlToXaml(str);
                    Block[] b = new Block[f.Blocks.Count];
                    f.Blocks.CopyTo(b, 0);
                    ChatLogBox.m_RTB.Document.Blocks.AddRange(b);
                    ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(isOld ? OldServiceChatColor : ServiceChatColor);

                    //在客服消息中增加一个空白行

                    Run runtemp = new Run("\r\n");
                    Paragraph ptemp = new Paragraph(runtemp);
                    ChatLogBox.m_RTB.Document.Blocks.Add(ptemp);
                }
            }
            catch (Exception ex)
            {
                MainGrid.ShowAlertBox("LCCellChatWindow", "WriteOldChatLog", GetDynamicString("Error_LastChatLog"),
                GetDynamicString("Error_LastChatLog"), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// 写入客服消息
        /// </summary>
        public void WriteOldServiceMessage(string mtype, string sender, string str, DateTime sendtime, bool isOld)
        {
            // Type "0" is rendered as HTML text. Type "f" or "F" is treated as "fileid/filename"
            // and rendered as a gray download link. Other types add nothing, and any failure
            // raises the history error alert.
            try
            {
                
                if (mtype == "0")
                {
                    //转换空格及回车符
                    str = TranslateHTMLTag(str);

                    //还原聊天记录中文字
                    str = RestoreInputHTMLTag(str);

                    //写title
                    string dt = sendtime.ToString(GetDynamicString("Message_SendTime_Format"));
                    this.WriteServiceTitle(ChatLogBox, sender, dt, isOld ? OldServiceTitleColor : ServiceTitleColor);

                    //移除上次的空行
                    ChatLogBox.RichTextBox.Document.Blocks.Remove(ChatLogBox.RichTextBox.Document.Blocks.LastBlock);

                    //写客服信息
                    str = str.Replace("&nbsp;", " ");
                    str = str.Replace("&", "&amp;");
                    str = str.Replace("&amp;lt;", "&lt;");
                    str = str.Replace("&amp;gt;", "&gt;");
                    FlowDocument f = HtmlToXamlConverter.ConvertHtmlToXaml(str);
                    Block[] b = new Block[f.Blocks.Count];
                    f.Blocks.CopyTo(b, 0);
                    ChatLogBox.m_RTB.Document.Blocks.AddRange(b);
                    ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(isOld ? OldServiceChatColor : ServiceChatColor);

                    //在客服消息中增加一个空白行

                    Run runtemp = new Run("\r\n");
                    Paragraph ptemp = new Paragraph(runtemp);
                    ChatLogBox.m_RTB.Document.Blocks.Add(ptemp);
                }
                else if (mtype.ToUpper() == "F")//可能是文件信息
                {
                    // The content is split at '/'. The first part is the file id and the second is
                    // the file name placed in the query string.
                    string[] filestr = str.Split('/');//获取文件jpg和rar信息
                    string url = LCUser.WebRoot;
                    if (!url.EndsWith("/"))
                    {
                        url += "/";
                    }
                    url = url + "GetFile.aspx?FileId=" + Uri.EscapeDataString(filestr[0]) + "&FileName=" + Uri.EscapeDataString(filestr[1]);

                    this.WriteFileLink(Colors.Gray,  string.Format(GetDynamicString("M_SendFileAndLink"), sendtime.ToString(GetDynamicString("Message_SendTime_Format"))), url, url);

                }
            }
            catch (Exception ex)
            {
                MainGrid.ShowAlertBox("LCCellChatWindow", "WriteOldChatLog", GetDynamicString("Error_LastChatLog"),
                GetDynamicString("Error_LastChatLog"), ex, AlertType.Error);
            }
        }


        /// <summary>
        /// Defaults to history colours.
        /// </summary>
        public void WriteOldVisitorMessage(string sender, string str, DateTime sendtime)
        {
            WriteOldVisitorMessage(sender, str, sendtime, true);
        }


        /// <summary>
        /// Visitor content has no type prefix to check and is always rendered as text under a
        /// visitor header with the localized "says" text.
        /// </summary>
        public void WriteOldVisitorMessage(string sender, string str, DateTime sendtime, bool isOldLog)
        {
            try
            {
                this.WriteVisitorTitle(ChatLogBox, sender, GetDynamicString("M_Says"), "\r\n", sendtime, isOldLog ? OldVisitorTitleColor : VisitorTitleColor);

                //转换空格及回车符
                str = TranslateHTMLTag(str);

                //还原聊天记录中文字
                str = RestoreInputHTMLTag(str);
                str = str.Replace("&nbsp;", " ");
                // Content starting with the " KeyWord like /%" condition, which
                // AutoResponseMessage puts into its "more" link and which can come back as a
                // visitor message, is replaced by the localized "more knowledge" text instead of
                // showing the raw condition.
                if (str.StartsWith(" KeyWord like /%"))
                {
                    str = GetDynamicString("Message_Knowledges_More");
                }

                str = str.Replace("&", "&amp;");
                str = str.Replace("&amp;lt;", "&lt;");
                str = str.Replace("&amp;gt;", "&gt;");
                FlowDocument f = HtmlToXamlConverter.ConvertHtmlToXaml(str);
                Block[] b = new Block[f.Blocks.Count];
                f.Blocks.CopyTo(b, 0);
                ChatLogBox.m_RTB.Document.Blocks.AddRange(b);
                ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(isOldLog ? OldVisitorChatColor : VisitorChatColor);

                //在消息中增加一个空白行

                Run runtemp = new Run("\r\n");
                Paragraph ptemp = new Paragraph(runtemp);
                ChatLogBox.m_RTB.Document.Blocks.Add(ptemp);
            }
            catch (Exception ex)
            {
                MainGrid.ShowAlertBox("LCCellChatWindow", "WriteOldChatLog", GetDynamicString("Error_LastChatLog"),
                GetDynamicString("Error_LastChatLog"), ex, AlertType.Error);
            }
        }

        public void WriteOldMonitorMessage(string sender, string str, DateTime sendtime)
        {
            WriteOldMonitorMessage(sender, str, sendtime, true);
        }

        /// <summary>
        /// Same rendering as the visitor writer, but with monitor colours and without the "more"
        /// condition substitution.
        /// </summary>
        public void WriteOldMonitorMessage(string sender, string str, DateTime sendtime, bool isOldLog)
        {
            try
            {
                this.WriteMonitorTitle(ChatLogBox, sender, GetDynamicString("M_Says"), "\r\n", sendtime, isOldLog ? OldMonitorTitleColor : MonitorTitleColor);

                //转换空格及回车符
                str = TranslateHTMLTag(str);

                //还原聊天记录中文字
                str = RestoreInputHTMLTag(str);
                str = str.Replace("&nbsp;", " ");
                str = str.Replace("&", "&amp;");
                str = str.Replace("&amp;lt;", "&lt;");
                str = str.Replace("&amp;gt;", "&gt;");
                FlowDocument f = HtmlToXamlConverter.ConvertHtmlToXaml(str);
                Block[] b = new Block[f.Blocks.Count];
                f.Blocks.CopyTo(b, 0);
                ChatLogBox.m_RTB.Document.Blocks.AddRange(b);
                ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(isOldLog ? OldMonitorChatColor : MonitorChatColor);

                //在消息中增加一个空白行

                Run runtemp = new Run("\r\n");
                Paragraph ptemp = new Paragraph(runtemp);
                ChatLogBox.m_RTB.Document.Blocks.Add(ptemp);
            }
            catch (Exception ex)
            {
                MainGrid.ShowAlertBox("LCCellChatWindow", "WriteOldChatLog", GetDynamicString("Error_LastChatLog"),
                GetDynamicString("Error_LastChatLog"), ex, AlertType.Error);
            }
        }

        #region 聊天窗口快捷键提示

        /// <summary>
        /// 显示或隐藏热捷键
        /// </summary>
        public void ShowHideHotketHint(bool isshow)
        {
            // Opens or closes the pop, close and number hints together.
            ShowPopupHint(isshow);
            ShowCloseHint(isshow);
            ShowNumHint(isshow);
        }


        /// <summary>
        /// 显示或隐藏热捷键
        /// </summary>
        public void ShowPopupHint(bool isshow)
        {
            // The pop hint is never opened in normal mode, whatever isshow says.
            if (MainGrid.IsNormalMode == true)
            {
                PopUpHotkeyPop.IsOpen = false;
            }
            else
            {
                PopUpHotkeyPop.IsOpen = isshow;
            }
        }

        public void ShowCloseHint(bool isshow)
        {
            CloseHotkeyPop.IsOpen = isshow;
        }

        public void ShowNumHint(bool isshow)
        {
            // The number badge image and text are refreshed only for hotkeys 1 to 9. For higher
            // numbers the popup still opens with whatever it already shows.
            if (this.ChatSuit.HotKeyNO <= 9)
            {
                GetHintBg();
                DrawHotkeyNO();
            }
            NumHotkeyPop.IsOpen = isshow;
        }

        private void GetHintBg()
        {
            string colorname = this.ChatSuit.Color;
            // Only the six known colour names change the badge image. Any other name leaves it as
            // it was.
            switch (colorname)
            {
                case "yellow":
                    Img_HotkeyNO.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/Alt_yellow.png", UriKind.Relative));
                    break;
                case "blue":
                    Img_HotkeyNO.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/Alt_blue.png", UriKind.Relative));
                    break;
                case "green":
                    Img_HotkeyNO.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/Alt_green.png", UriKind.Relative));
                    break;
                case "red":
                    Img_HotkeyNO.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/Alt_red.png", UriKind.Relative));
                    break;
                case "violet":
                    Img_HotkeyNO.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/Alt_violet.png", UriKind.Relative));
                    break;
                case "orange":
                    Img_HotkeyNO.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/Alt_orange.png", UriKind.Relative));
                    break;
            }
        }

        private void DrawHotkeyNO()
        {
            // Hotkey 3 gives "Alt+3".
            LB_HotkeyNO.Content = string.Format("Alt+{0}", this.ChatSuit.HotKeyNO.ToString());
        }
        #endregion


        /// <summary>
        /// Maps the visitor's language tag to a client language type. "zh-CN" and "zh-TW" (in any
        /// case) map to the two Chinese types, and any other non-empty tag maps to English. A null
        /// visitor or empty tag falls back to the client's own language, and so does any exception.
        /// </summary>
        public int GetChatLanguage
        {
            get
            {
                try
                {
                    if (Visitor == null || string.IsNullOrEmpty(Visitor.Lang))
                        return LCUser.ClientLanugage;
                    else
                    {
                        switch (Visitor.Lang.ToLower())
                        {
                            case "zh-cn":
                                return ClientLanguageType.Simplified_Chinese;
                            case "zh-tw":
                                return ClientLanguageType.Traditional_Chinese;
                            default:
                                return ClientLanguageType.English;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The inner try keeps any failure while building the log text, such as a null
                    // Visitor reaching Visitor.Lang, from escaping the getter.
                    try
                    {
                        UserErrorLog.Log(ex, "GetChatLanguage " + (Visitor == null ? "Visitor Null" : "Visitor Not Null") + ", Visitor Lang:" + (string.IsNullOrEmpty(Visitor.Lang) ? "IsNullOrEmpty" : Visitor.Lang));
                    }
                    catch { }
                    return LCUser.ClientLanugage;
                }
            }
        }

        /// <summary>
        /// Builds the flag image name from two parts: a prefix for the client's own language (0 →
        /// "CN_", 1 → "TW_", else "EN_") and a suffix for the visitor's language. Client language 1
        /// with visitor "en-US" gives "TW_en.png". An empty language leaves the image unchanged.
        /// The work runs later on the dispatcher.
        /// </summary>
        public void VisitorChangeLanguage(string language)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
              new ThreadStart(delegate()
              {
                  try
                  {
                      if (!string.IsNullOrEmpty(language))
                      {
                          string pngname = "";
                          switch (LCUser.ClientLanugage)
                          {
                              case 0:
                                  pngname = "CN_";
                                  break;
                              case 1:
                                  pngname = "TW_";
                                  break;
                              default:
                                  pngname = "EN_";
                                  break;
                          }

                          // An unknown visitor tag takes its suffix from the client language, so
                          // client 0 with visitor "fr" gives "CN_sc.png".
                          switch (language.ToLower())
                          {
                              case "zh-cn":
                                  pngname += "sc.png";
                                  break;
                              case "zh-tw":
                                  pngname += "tw.png";
                                  break;
                              case "en-us":
                                  pngname += "en.png";
                                  break;
                              default:
                                  switch (LCUser.ClientLanugage)
                                  {
                                      case 0:
                                          pngname += "sc.png";
                                          break;
                                      case 1:
                                          pngname += "tw.png";
                                          break;
                                      default:
                                          pngname += "en.png";
                                          break;
                                  }
                                  break;
                          }

                          this.IMG_Language.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/" + pngname, UriKind.Relative));
                      }
                  }
                  catch (Exception ex)
                  {
                      UserErrorLog.Log(ex, "VisitorChangeLanguage " + language);
                  }
              }
              ));
        }


        public event ServiceChangeModeEvent OnChangeMode
        {
            // Both accessors are synchronized on the instance, so concurrent subscribe and
            // unsubscribe calls are serialized.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.gx = (ServiceChangeModeEvent)Delegate.Combine(this.gx, value);

            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.gx = (ServiceChangeModeEvent)Delegate.Remove(this.gx, value);

            }
        }

        /// <summary>
        /// Wraps the flag in ServiceChangeModeEventArgs. Nothing happens when no handler is
        /// attached.
        /// </summary>
        public void RaiseChangeModeEvent(bool isnormal)
        {
            if (gx != null)
                gx(this, new ServiceChangeModeEventArgs(isnormal));
        }


        /// <summary>
        /// Does what EndChat does, and also writes a red notice with the current time and grays the
        /// visitor icon.
        /// </summary>
        public void EndChatByService()
        {
            this.IsChatEnded = true;
            RemoveChatSessionID(this.Visitor.VisitorId);

            AppendString(GetDynamicString("M_ChatEndByServiceExit2"), Colors.Red, LCUser.curWinSystemDateTime);

            HideInputPrompt();
            GrayFaceIcon();
        }

        /// <summary>
        /// 结束聊天
        /// </summary>
        public void EndChat()
        {
            // Marks the chat ended, drops the visitor's session entry and hides the typing notice.
            // The log and icon are left as they are.
            this.IsChatEnded = true;
            RemoveChatSessionID(this.Visitor.VisitorId);
            HideInputPrompt();
        }


        /// <summary>
        /// Removes the entry from the first list that holds the visitor, checking the my-chat list
        /// first. A visitor present in both lists loses only the my-chat entry.
        /// </summary>
        public void RemoveChatSessionID(Guid visitorid)
        {
            if (LCUser.MyChatVisitorLists.ContainsKey(visitorid))
            {
                LCUser.MyChatVisitorLists.Remove(visitorid);
            }
            else if (LCUser.VisitorChatRequestList.ContainsKey(visitorid))
            {
                LCUser.VisitorChatRequestList.Remove(visitorid);
            }
        }

        private delegate void WriteNudgeDelegate();

        /// <summary>
        /// Writes the nudge notice first. Then, on the dispatcher, it stores the window to shake
        /// and starts tempTH, which queues MyNudge's work back onto the UI thread.
        /// </summary>
        public void ShowNudge(Window customWindow)
        {
            AppendString(GetDynamicString("Message_Nudge"), Colors.Gray, LCUser.curWinSystemDateTime);

            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new ThreadStart(delegate()
                {
                    ctWindow = customWindow;
                    tempTH = new Thread(new ThreadStart(this.MyNudge));
                    tempTH.Start();
                }
                ));
        }
        public Window ctWindow;

        private delegate void MyNudgeDelegate();

        private void MyNudge()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new ThreadStart(delegate()
                {
                    // A minimized or maximized window is first set to Normal, so that changes to
                    // Left and Top move it on screen.
                    if (ctWindow.WindowState != WindowState.Normal)
                        ctWindow.WindowState = WindowState.Normal;
                    double left = ctWindow.Left;
                    double top = ctWindow.Top;

                    double lefttemp = 0;

                    // Even passes shift the window by +2,+2 and odd passes by -2,-2, giving 13
                    // moves one way and 12 the other over 25 passes. Afterwards the saved position
                    // is put back.
                    for (int i = 0; i < 25; i++)
                    {
                        if (lefttemp == 0)
                        {
                            lefttemp = 1;
                            ctWindow.Left = left + 2;
                            ctWindow.Top = top + 2;
                        }
                        else
                        {
                            lefttemp = 0;
                            ctWindow.Left = left - 2;
                            ctWindow.Top = top - 2;
                        }
                        Thread.Sleep(0);
                    }

                    ctWindow.Left = left;
                    ctWindow.Top = top;

                    tempTH.Abort();
                }
                ));
        }

        /// <summary>
        /// Queued on the dispatcher. It appends "text [time]" in the given colour, adds two line
        /// breaks and scrolls to the end.
        /// </summary>
        public void AppendString(string str, Color color, DateTime dt)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
               new ThreadStart(delegate()
               {
                   ChatLogBox.m_RTB.AppendText(str + " " + "[" + dt.ToString(GetDynamicString("Message_SendTime_Format")) + "]");
                   ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(color);
                   ChatLogBox.m_RTB.AppendText("\r\n");
                   ChatLogBox.m_RTB.AppendText("\r\n");
                   ChatLogBox.m_RTB.ScrollToEnd();
               }
               ));
        }


        /// <summary>
        /// Dispatcher-queued variant that always uses blue, used for files sent from this cell.
        /// </summary>
        private void WriteFileLink(string text, string linkText, string url)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
               new ThreadStart(delegate()
               {
                   WriteFileLink(Colors.Blue, text, linkText, url);
               }
               ));
        }

        /// <summary>
        /// Builds one paragraph holding optional plain text and a hyperlink, followed by two line
        /// breaks.
        /// </summary>
        private void WriteFileLink(Color color, string text, string linkText, string url)
        {
            try
            {
                Paragraph p = new Paragraph();

                if (!string.IsNullOrEmpty(text))
                {
                    Run textrun = new Run(text);
                    textrun.Foreground = new SolidColorBrush(color);
                    p.Inlines.Add(textrun);
                }

                Hyperlink link = new Hyperlink(new Run(linkText));
                // The Uri constructor requires an absolute URL. Anything else throws, and the
                // catch reports the failing URL in the alert.
                link.NavigateUri = new Uri(url);
                link.MouseLeftButtonDown += new MouseButtonEventHandler(textLink_MouseLeftButtonDown);
                link.Cursor = Cursors.Hand;
                link.Foreground = new SolidColorBrush(color);
                p.Inlines.Add(link);

                ChatLogBox.m_RTB.Document.Blocks.Add(p);
                ChatLogBox.m_RTB.AppendText("\r\n");
                ChatLogBox.m_RTB.AppendText("\r\n");
                ChatLogBox.m_RTB.ScrollToEnd();
            }
            catch (Exception ex)
            {
                MainGrid.ShowAlertBox("LCCellChatWinDow", "WriteFileLink", GetDynamicString("Error_Message_WriteLink"),
                   string.Format(GetDynamicString("Error_Message_WriteLink_Desc"), url), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// Clicks are handled through MouseLeftButtonDown rather than navigation. The open is
        /// queued on the dispatcher and uses the hyperlink's NavigateUri.
        /// </summary>
        private void textLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
               new ThreadStart(delegate()
               {
                   Hyperlink link = sender as Hyperlink;
                   if (link != null)
                       OpenLink(link.NavigateUri.ToString());
               }
               ));
        }

        /// <summary>
        /// Launches the named browser executable with the URL. Any start failure is shown as a
        /// message box with the exception text.
        /// </summary>
        private void OpenLink(string url)
        {
            try
            {
                Process.Start("Iexplore.exe", url);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows the typing notice with the visitor's name in the localized template.
        /// HideInputPrompt clears both the text and the visibility.
        /// </summary>
        public void ShowInputPrompt()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
               new ThreadStart(delegate()
               {
                   this.promptMessage.Visibility = Visibility.Visible;
                   this.promptMessageLabel.Content = string.Format(GetDynamicString("Message_VisitorTyping"), this.Visitor.VisitorName);
               }
               ));

        }

        public void HideInputPrompt()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
             new ThreadStart(delegate()
             {
                 this.promptMessageLabel.Content = "";
                 this.promptMessage.Visibility = Visibility.Collapsed;
             }
             ));
        }


        /// <summary>
        /// Order matters: turn off send-all, blur the previous current cell so its draft is saved,
        /// make this cell current, restore its draft, then let the main grid switch and update the
        /// visitor panel. The single-selection branch of the mouse-down handler follows the same
        /// steps.
        /// </summary>
        public void SetCurrent()
        {
            if (CanSetCurrent)
            {
                MainGrid.Chk_SendAll.IsChecked = false;
                if (MainGrid.CurrentCellWindow != null)
                {
                    MainGrid.CurrentCellWindow.OnBlur();
                }

                MainGrid.CurrentCellWindow = this;

                OnFocus();
                MainGrid.AllowSwitchCurrent = true;
                MainGrid.SwitchCurrent();
                MainGrid.UpdateCurrentVisitorInfo(this.Visitor);
            }
        }

        /// <summary>
        /// Only the title bar image and colour names change.
        /// </summary>
        public void UpdateAppearance(string color)
        {
            GetColorTheme(color);
        }


        /// <summary>
        /// GetChatWinNO
        /// </summary>
        public void GetChatWinNO(int num)
        {
            // Numbers above 9 show no number text. Numbers 1 to 9 also pick a matching background
            // image, and any other number leaves the background unchanged.
            if (num > 9)
            {
                this.notext.Text = "";
            }
            else
            {
                this.notext.Text = num.ToString();
            }

            switch (num)
            {
                case 1:
                    ChatLogBox.imgb_background.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/1.png", UriKind.RelativeOrAbsolute));
                    break;
                case 2:
                    ChatLogBox.imgb_background.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/2.png", UriKind.RelativeOrAbsolute));
                    break;

                case 3:
                    ChatLogBox.imgb_background.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/3.png", UriKind.RelativeOrAbsolute));
                    break;
                case 4:
                    ChatLogBox.imgb_background.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/4.png", UriKind.RelativeOrAbsolute));
                    break;
                case 5:
                    ChatLogBox.imgb_background.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/5.png", UriKind.RelativeOrAbsolute));
                    break;

                case 6:
                    ChatLogBox.imgb_background.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/6.png", UriKind.RelativeOrAbsolute));
                    break;
                case 7:
                    ChatLogBox.imgb_background.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/7.png", UriKind.RelativeOrAbsolute));
                    break;
                case 8:
                    ChatLogBox.imgb_background.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/8.png", UriKind.RelativeOrAbsolute));
                    break;

                case 9:
                    ChatLogBox.imgb_background.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/9.png", UriKind.RelativeOrAbsolute));
                    break;
            }
        }

        /// <summary>
        /// GetColorTheme
        /// </summary>
        public void GetColorTheme(string color)
        {
            // The six known colour names set maincolor and the title bar image. An unknown name
            // changes neither, but CellColor still takes the argument.
            string colorname = color;
            switch (colorname)
            {
                case "yellow":
                    this.maincolor = "yellow";
                    this.titlebarimage.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/yellow_big.png", UriKind.Relative));
                    break;
                case "blue":
                    this.maincolor = "blue";
                    this.titlebarimage.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/blue_big.png", UriKind.Relative));
                    break;
                case "green":
                    this.maincolor = "green";
                    this.titlebarimage.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/green_big.png", UriKind.Relative));
                    break;
                case "red":
                    this.maincolor = "red";
                    this.titlebarimage.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/red_big.png", UriKind.Relative));
                    break;
                case "violet":
                    this.maincolor = "violet";
                    this.titlebarimage.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/violet_big.png", UriKind.Relative));
                    break;
                case "orange":
                    this.maincolor = "orange";
                    this.titlebarimage.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/orange_big.png", UriKind.Relative));
                    break;

            }
            this.CellColor = color;
        }


        /// <summary>
        /// 当前窗口外观
        /// </summary>
        public void GetCurWinAppearance()
        {
            // The current cell gets a yellow border that is thicker at the bottom, and a two-band
            // yellow title gradient drawn from bottom to top.
            this.Opacity = 1;
            this.outborder.BorderThickness = new Thickness(1, 1, 1, 2);  
            this.outborder.BorderBrush = new SolidColorBrush(Color.FromRgb(249, 215, 122));

            // The four-stop overload places colour1 at 0, colour3 at 0.5, colour4 at 0.501 and
            // colour2 at 1. That gives a sharp step halfway up the title.
            this.TitleBorder.Background = GetLinearBg(Color.FromRgb(249, 219, 131), Color.FromRgb(255, 248, 227),
                                                   Color.FromRgb(249, 219, 131), Color.FromRgb(252, 234, 185),
                                                   new Point(0.5, 1), new Point(0.5, 0));

            this.TitleBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(249, 215, 122));
        }


        /// <summary>
        /// 非当前窗口外观
        /// </summary>
        public void GetNonCurWinAppearance()
        {
            // GetMoveDirection runs first so the move flags are fresh. A right-movable cell gets
            // 1,1,1,0, a left-movable cell drops its left edge (0,1,1,0), and a cell with neither
            // flag gets 1,1,1,0. When both flags are true, the left check runs last and wins.
            try
            {
                this.Opacity = 1;

                MainGrid.GetMoveDirection(MainGrid.PanelGrid, this);

                if (this.CanMoveRight)
                {
                    this.outborder.BorderThickness = new Thickness(1, 1, 1, 0);
                }

                if (this.CanMoveLeft)
                {
                    this.outborder.BorderThickness = new Thickness(0, 1, 1, 0);
                }

                if (!this.CanMoveRight && !this.CanMoveLeft)
                {
                    this.outborder.BorderThickness = new Thickness(1, 1, 1, 0);
                }

                Color colorTemp1 = Color.FromRgb(201, 201, 201);

                this.outborder.BorderBrush = new SolidColorBrush(colorTemp1);

                this.TitleBorder.Background = GetLinearBg(Color.FromRgb(206, 206, 206), Color.FromRgb(232, 232, 232),
                                                    new Point(0.5, 1), new Point(0.5, 0));

                Color colorTemp2 = Color.FromRgb(231, 231, 231);

                this.TitleBorder.BorderBrush = new SolidColorBrush(colorTemp2);
            }
            catch (Exception ex)
            {
                MainGrid.ShowAlertBox("LCCellChatWindow", "GetNonCurWinAppearance", GetDynamicString("Error_CellChatWindow_Appearance"), GetDynamicString("Error_CellChatWindow_Appearance_Desc"), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// Diagonal gradient from near the top-left corner (0, 0.02) to just past the bottom-right
        /// corner (1.007, 0.99). The colour fades to white at 0.8 and stays white after it.
        /// </summary>
        private LinearGradientBrush GetLinearBg(Color color)
        {
            GradientStopCollection gradientstops = new GradientStopCollection();
            gradientstops.Add(new GradientStop(color, 0));
            gradientstops.Add(new GradientStop(Color.FromRgb(255, 255, 255), 0.800));
            Point p1 = new Point(1.007, 0.990);
            Point p2 = new Point(0.000, 0.020);
            return new LinearGradientBrush(gradientstops, p2, p1);
        }

        /// <summary>
        /// Two stops: color1 at 0, then color2 from 0.8 to the end of the given axis.
        /// </summary>
        private LinearGradientBrush GetLinearBg(Color color1, Color color2, Point startpoint, Point endpoint)
        {
            GradientStopCollection gradientstops = new GradientStopCollection();
            gradientstops.Add(new GradientStop(color1, 0));
            gradientstops.Add(new GradientStop(color2, 0.800));
            return new LinearGradientBrush(gradientstops, startpoint, endpoint);
        }

         private LinearGradientBrush GetLinearBg(Color color1, Color color2,Color color3,Color color4, Point startpoint, Point endpoint)
        {
            GradientStopCollection gradientstops = new GradientStopCollection();
            gradientstops.Add(new GradientStop(color1, 0));
            gradientstops.Add(new GradientStop(color2, 1));
            gradientstops.Add(new GradientStop(color3, 0.50));
            gradientstops.Add(new GradientStop(color4, 0.501));
            LinearGradientBrush gbr = new LinearGradientBrush(gradientstops, startpoint, endpoint);
            return gbr;
        }


        /// <summary>
        /// A null list gives a brush with no stops.
        /// </summary>
        private LinearGradientBrush GetLinearBg(List<GradientStop> gradientstops, Point startpoint, Point endpoint)
        {
            GradientStopCollection gpstop = new GradientStopCollection();
            if (gradientstops != null)
            {
                foreach (GradientStop gpTemp in gradientstops)
                {
                    gpstop.Add(gpTemp);
                }
            }
            return new LinearGradientBrush(gpstop, startpoint, endpoint);
        }


        /// <summary>
        /// Sends the file message as "fileid/filename", the format WriteOldServiceMessage splits
        /// when history is shown. It then writes a blue download link locally and, for png, gif,
        /// jpg and bmp names, also shows the image inline.
        /// </summary>
        public void SendFile(Guid fileid, string filename, string pathName, int w, int h)
        {
            string url = LCUser.WebRoot;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url = url + "GetFile.aspx?FileId=" + fileid.ToString();

            ChatFormSendMessage(LCUser.User.CompanyId, this.winid, "blue", 12, false, MessageType.File + fileid.ToString() + "/" + filename);


            WriteFileLink(string.Format(GetDynamicString("Message_FileLinkText"), LCUser.curWinSystemDateTime.ToString(GetDynamicString("Message_SendTime_Format")), filename), url, url);

            //如果发送的文件是图片，需要显示出来
            if (filename != "")
            {
                if (filename.ToLower().EndsWith(".png") || filename.ToLower().EndsWith(".gif")
                || filename.ToLower().EndsWith(".jpg") || filename.ToLower().EndsWith(".bmp"))
                {
                    string style = "";

                    // Images are capped at 200 on their larger side. 800×600 gives width=200,
                    // 300×300 gives height=200 because h >= w, and 150×100 or an unknown size (-1)
                    // gets no cap.
                    if (h > -1 && w > -1)
                    {
                        if (h > 200 && h >= w)
                        {
                            style = "height=200";
                        }
                        else if (w > 200 && w > h)
                        {
                            style = "width=200";
                        }
                    }

                    // The size cap is put both in the image URL's query and as an attribute on the
                    // img tag.
                    string img = "<img src=\"" + pathName + "?" + style + "\" " + style + " />";
                    FlowDocument f = HtmlToXamlConverter.ConvertHtmlToXaml(img);
                    Block[] b = new Block[f.Blocks.Count];
                    f.Blocks.CopyTo(b, 0);
                    ChatLogBox.m_RTB.Document.Blocks.AddRange(b);
                    Run runtemp = new Run();
                    Paragraph ptemp = new Paragraph(runtemp);
                    ChatLogBox.m_RTB.Document.Blocks.Add(ptemp);
                }
            }
        }

        /// <summary>
        /// Unlike SendFile, nothing is sent or logged. An image file is only inserted into the
        /// shared editor, followed by an empty paragraph.
        /// </summary>
        public void SendFile1(Guid fileid, string filename, string pathName, int w, int h)
        {
            string url = LCUser.WebRoot;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url = url + "GetFile.aspx?FileId=" + fileid.ToString();

            //如果发送的文件是图片，需要显示出来
            if (filename != "")
            {
                if (filename.ToLower().EndsWith(".png") || filename.ToLower().EndsWith(".gif")
                || filename.ToLower().EndsWith(".jpg") || filename.ToLower().EndsWith(".bmp"))
                {
                    string img = "<img src=\"" + pathName + "\" />";
                    FlowDocument f = HtmlToXamlConverter.ConvertHtmlToXaml(img);
                    Block[] b = new Block[f.Blocks.Count];
                    f.Blocks.CopyTo(b, 0);
                    Editor.m_RTB.Document.Blocks.AddRange(b);
                    Run runtemp = new Run();
                    Paragraph ptemp = new Paragraph(runtemp);
                    this.Editor.m_RTB.Document.Blocks.Add(ptemp);
                }
            }
        }

        /// <summary>
        /// Sends as a normal, non-automatic message.
        /// </summary>
        public void SendMessage(string fontcolor, int fontsize, string str, Block[] bc,bool needfocusmainwin)
        {
            this.SendMessage(false, fontcolor, fontsize, str, bc, needfocusmainwin);

        }


        /// <summary>
        /// An ended chat only returns focus, and an empty message raises an alert. Otherwise the
        /// message is written to the log first, local image paths are rewritten to server URLs, and
        /// the message is sent through the main grid. Finally the draft snapshot is cleared.
        /// Failures raise an alert.
        /// </summary>
        public void SendMessage(bool m_isAuto, string fontcolor, int fontsize, string str, Block[] bc, bool needfocusmainwin)
        {
            try
            {
                if (IsChatEnded)
                {
                    if (needfocusmainwin)
                    {
                        MainGrid.FocusOnEditBox();
                    }
                    return;
                }

                if (str == "")
                {
                    MainGrid.ShowAlertBox(GetDynamicString("Message_MustInput"), "",
                        AlertType.Information);
                    if (needfocusmainwin)
                    {
                        MainGrid.FocusOnEditBox();
                    }
                    return;
                }
                

                // The local copy is written before the rewrite, so the log keeps the local file
                // paths for pasted images.
                WriteServiceMessage(fontcolor, 12, GetDynamicString("Message_ME"), str, null, bc);
                string tempfolder = "src='file:///" + System.IO.Path.GetTempPath().Replace("\\", "/");
                string serverfolder = "src='" + LCUser.WebRoot + "GetFile.aspx?Fileid=";
                // The rewrite runs only when the temp-folder prefix is found at a position after
                // the start of the message.
                if (str.IndexOf(tempfolder) > 0)
                {
                    str = Regex.Replace(str, tempfolder, serverfolder, RegexOptions.IgnoreCase);
                    string[] strs = str.Split('?');
                    if (strs != null && strs.Length > 0)
                    {
                        str = "";
                        for (int i = 0; i < strs.Length; i++)
                        {
                            // "Fileid=" is 7 characters and a GUID string is 36, so a following
                            // ".png" sits at 43 to 46. "Fileid=<guid>.png' />" becomes
                            // "Fileid=<guid>' />". Other pieces are joined back unchanged.
                            if (strs[i].Length > 47 && strs[i].PadRight(7, ' ').Substring(0, 7) == "Fileid=" && strs[i].Substring(43, 4) == ".png")
                            {
                                str += "?" + strs[i].ToString().Substring(0, 43) + strs[i].ToString().Substring(47, strs[i].Length - 47);
                            }
                            else
                            {
                                // The first piece came before any '?', so it is the only one added
                                // without a leading '?'.
                                if (i == 0)
                                {
                                    str += strs[i].ToString();
                                }
                                else
                                {
                                    str += "?" + strs[i].ToString();
                                }
                            }
                        }
                    }
                }
                
                // The outgoing text is MessageType.Message followed by the rewritten HTML.
                ChatFormSendMessage(LCUser.User.CompanyId, this.winid, fontcolor, fontsize, m_isAuto, MessageType.Message + str);
                allowprompting = true;
                if (needfocusmainwin)
                {
                    MainGrid.FocusOnEditBox();
                }

                // Runs only after a successful send.
                SentMessage();
            }
            catch (Exception ex)
            {
                MainGrid.ShowAlertBox("LCCellChatWindow", "SendMessage", GetDynamicString("Error_CellChatWindow_Appearance2"), GetDynamicString("Error_CellChatWindow_Appearance2"), ex, AlertType.Error);
            }
        }



        /// <summary>
        /// 写入客服消息
        /// </summary>
        public void WriteServiceMessage(string fontcolor, int fontsize, string sender, string str, string text, Block[] bc)
        {
            // Writes a header stamped with the current time. Pre-built blocks from the editor are
            // inserted as they are, otherwise the text is escaped and appended. After that,
            // keyword links are added if the company's knowledge file exists.
            string dt = LCUser.curWinSystemDateTime.ToString(GetDynamicString("Message_SendTime_Format"));

            this.WriteServiceTitle(ChatLogBox, sender, dt, ServiceTitleColor);
            ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(ServiceChatColor);
            
            str = str.Replace("&nbsp;", " ");
            // When blocks are given they replace the last blank block. Failures are swallowed, but
            // finally still adds the trailing blank paragraph and colours the block before it.
            if (bc != null)
            {
                try
                {
                    //移动上次的空行
                    ChatLogBox.RichTextBox.Document.Blocks.Remove(ChatLogBox.RichTextBox.Document.Blocks.LastBlock);

                    ChatLogBox.RichTextBox.Document.Blocks.AddRange(bc);
                }
                catch (Exception)
                {
                }
                finally
                {
                    //发送后增加空行
                    Run runtemp = new Run("\r\n");
                    Paragraph ptemp = new Paragraph();
                    ptemp.Inlines.Add(runtemp);
                    ChatLogBox.RichTextBox.Document.Blocks.Add(ptemp);
                    ChatLogBox.m_RTB.Document.Blocks.LastBlock.PreviousBlock.Foreground = new SolidColorBrush(ServiceChatColor);
                } 
            }
            else
            {
                // Plain text gets the same & escaping as the other writers before it is appended.
                str = str.Replace("&", "&amp;");
                str = str.Replace("&amp;lt;", "&lt;");
                str = str.Replace("&amp;gt;", "&gt;");
                ChatLogBox.RichTextBox.AppendText(str);

                //发送后增加空行
                Run runtemp = new Run("\r\n");
                Paragraph ptemp = new Paragraph();
                ptemp.Inlines.Add(runtemp);
                ChatLogBox.RichTextBox.Document.Blocks.Add(ptemp);
            }
            ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(ServiceTitleColor);

            // The knowledge file sits next to the executable, so company 42 gives "<exe
            // folder>\Knowledge_42.xml".
            if (File.Exists(GetFileAbsoluteUrl("Knowledge_" + LCUser.CompanyId.ToString() + ".xml")))
            {
                IdentifyKeywordFromMessage();
            }
        }

       


        /// <summary>
        /// A knowledge id of -1 replaces the text with the localized "more knowledge" message. The
        /// font and auto parameters do not affect the output.
        /// </summary>
        public void WriteMonitorMessage(string fontcolor, int fontsize, string sender, bool strAuto, int knowledgeid, string str)
        {
            try
            {
                if (knowledgeid == -1)
                {
                    str = GetDynamicString("Message_Knowledges_More");
                }
                this.WriteMonitorTitle(ChatLogBox, sender, GetDynamicString("M_Says"), "\r\n", LCUser.curWinSystemDateTime, MonitorTitleColor);

                //转换消息中的特殊字符
                str = MessageConverter.TransferMessageForRTB(str);
                str = TranslateHTMLTag(str);
                str = RestoreInputHTMLTag(str);

                //去掉最后的<br>
                if (str.EndsWith("<br>", StringComparison.CurrentCultureIgnoreCase))
                {
                    // One trailing "<br>" and then one trailing "<br/>" are dropped, so "hi<br>"
                    // and "hi<br/>" both become "hi" and no empty line is drawn.
                    str = str.Remove(str.Length - 4);
                }

                if (str.EndsWith("<br/>", StringComparison.CurrentCultureIgnoreCase))
                {
                    str = str.Remove(str.Length - 5);
                }


                // Only "<br/>" becomes a line break here. A "<br>" is left for the HTML converter.
                str = str.Replace("<br/>", "\r\n");
                //空格转换
                str = str.Replace("&nbsp;", " ");

                //写消息
                str = str.Replace("&", "&amp;");
                str = str.Replace("&amp;lt;", "&lt;");
                str = str.Replace("&amp;gt;", "&gt;");
                FlowDocument f = HtmlToXamlConverter.ConvertHtmlToXaml(str);
                Block[] b = new Block[f.Blocks.Count];
                f.Blocks.CopyTo(b, 0);
                ChatLogBox.m_RTB.Document.Blocks.AddRange(b);
                ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(MonitorChatColor);

                //在消息中增加一个空白行

                Run runtemp = new Run("\r\n");
                Paragraph ptemp = new Paragraph(runtemp);
                ChatLogBox.m_RTB.Document.Blocks.Add(ptemp);
            }
            catch (System.Exception ex)
            {
                UserErrorLog.Log(ex, "WriteVisitorMessage()构造方法！");
            }
        }


        /// <summary>
        /// 写入访客消息
        /// </summary>
        public void WriteVisitorMessage(string fontcolor, int fontsize, string sender, bool strAuto, int knowledgeid,string str)
        {
            try
            {
                // The raw text is kept before any rewriting, because AutoResponseMessage searches
                // the original message, including the "more" link condition.
                string strsearch = "";
                strsearch = str;

                if (knowledgeid == -1)
                {
                    str = GetDynamicString("Message_Knowledges_More");
                }

                this.WriteVisitorTitle(ChatLogBox, sender, GetDynamicString("M_Says"), "\r\n", LCUser.curWinSystemDateTime, VisitorTitleColor);

                //转换特殊字符，如img里面的src替换成'
                str = MessageConverter.TransferMessageForRTB(str);
                str = TranslateHTMLTag(str);
                str = RestoreInputHTMLTag(str);

                //去掉最后的<br>
                if (str.EndsWith("<br>", StringComparison.CurrentCultureIgnoreCase))
                {
                    str = str.Remove(str.Length - 4);
                }

                if (str.EndsWith("<br/>", StringComparison.CurrentCultureIgnoreCase))
                {
                    str = str.Remove(str.Length - 5);
                }

                //空格转换
                str = str.Replace("&nbsp;", " ");
                

                str = str.Replace("&", "&amp;");
                str = str.Replace("&amp;lt;", "&lt;");
                str = str.Replace("&amp;gt;", "&gt;");
                FlowDocument f = HtmlToXamlConverter.ConvertHtmlToXaml(str);
                
                Block[] b = new Block[f.Blocks.Count];
                f.Blocks.CopyTo(b, 0);
                ChatLogBox.m_RTB.Document.Blocks.AddRange(b);
                ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(VisitorChatColor);

                //在消息中增加一个空白行

                Run runtemp = new Run("\r\n");
                Paragraph ptemp = new Paragraph(runtemp);
                ChatLogBox.m_RTB.Document.Blocks.Add(ptemp);
                ChatLogBox.m_RTB.ScrollToEnd();
                // A visitor message ends the typing notice.
                this.HideInputPrompt();

                if (File.Exists(GetFileAbsoluteUrl("Knowledge_" + LCUser.CompanyId.ToString() + ".xml")))
                {
                    IdentifyKeywordFromMessage();
                }
                // Runs after keyword scanning, so a knowledgeid of 0 searches the keywords just
                // found in this message.
                this.AutoResponseMessage(knowledgeid, strAuto, strsearch);
            }
            catch (System.Exception ex)
            {
                UserErrorLog.Log(ex, "WriteVisitorMessage()构造方法！");
            }
        }


        /// <summary>
        /// Turns the placeholders back into tags. "a{[(br)]}b" becomes "a&lt;br&gt;b", and
        /// "{[(nbsp;)]}" becomes "&amp;nbsp;". The match is case-sensitive, and only the listed
        /// lower- and upper-case br forms are restored.
        /// </summary>
        public string RestoreInputHTMLTag(string _htmlstr)
        {
            //{[(br)]}

           string regex1 = @"\{\[\(br\)\]\}";
           string regex2 = @"\{\[\(BR\)\]\}";

           string regex3 = @"\{\[\(br /\)\]\}";
           string regex4 = @"\{\[\(BR /\)\]\}";

           string regex5 = @"\{\[\(nbsp;\)\]\}";


           string str = _htmlstr;

           str = Regex.Replace(str, regex1, "<br>");
           str = Regex.Replace(str, regex2, "<BR>");

           str = Regex.Replace(str, regex3, "<br />");
           str = Regex.Replace(str, regex4, "<BR />");

           str = Regex.Replace(str, regex5, "&nbsp;");
           return str;
        }

         private string TranslateHTMLTag(string _htmlstr)
       {
            // The first pattern matches the four literal characters backslash-r-backslash-n, so
            // text "x\r\ny" with real backslashes becomes "x<br>y".
            string regex1 = @"\\r\\n";
            string regex2 = @"\n";


            string str = _htmlstr;

            // The second pattern matches a real line feed, so "a" CR LF "b" becomes "a" CR
            // "<br>b", with the carriage return left in place.
            str = Regex.Replace(str, regex1, "<br>");
            str = Regex.Replace(str, regex2, "<br>");

            return str;
        }


        /// <summary>
        /// Replaces emoticon image tags with a numeric marker, so `&lt;img src="f/12.png" /&gt;`
        /// becomes "(livechatface)12(/livechatface)". Both patterns run case-insensitively, so the
        /// second pass finds what the first left.
        /// </summary>
        private string GetStyledImageExpression(string str)
        {
            MatchCollection matches = Regex.Matches(str, this.RegexModel_IE, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            for (int i = 0; i < matches.Count; i++)
            {
                str = str.Replace(matches[i].Groups[0].Value, "(livechatface)" + matches[i].Groups[1] + "(/livechatface)");
            }

            matches = Regex.Matches(str, this.RegexModel_FF, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            for (int i = 0; i < matches.Count; i++)
            {
                str = str.Replace(matches[i].Groups[0].Value, "(livechatface)" + matches[i].Groups[1] + "(/livechatface)");
            }

            return str;
        }

        /// <summary>
        /// Colours the current last block, then appends "sender [time]" followed by the localized
        /// "says". It records the header block and adds a line break before scrolling.
        /// </summary>
        private void WriteServiceTitle(RichEditor box, string sender, string dt,Color color)
        {
            this.ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(color);
            box.m_RTB.AppendText(sender + " [" + dt + "]" + GetDynamicString("M_Says"));
            // IdentifyKeywordFromMessage later scans only the blocks after this header, which
            // limits keyword links to the newest message.
            LastTitleBlock = ChatLogBox.m_RTB.Document.Blocks.LastBlock;
            box.m_RTB.AppendText("\r\n");
            box.m_RTB.ScrollToEnd();
        }

        /// <summary>
        /// Unlike WriteServiceTitle, no line break is appended after the header, and the say and br
        /// arguments are not used.
        /// </summary>
        private void WriteVisitorTitle(RichEditor box, string sender, string say, string br, DateTime time,Color color)
        {
            this.ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(color);
            string dt = time.ToString(GetDynamicString("Message_SendTime_Format"));
            box.m_RTB.AppendText(sender + " [" + dt + "]" + GetDynamicString("M_Says"));
            LastTitleBlock = ChatLogBox.m_RTB.Document.Blocks.LastBlock;
            box.m_RTB.ScrollToEnd();
        }

        private void WriteMonitorTitle(RichEditor box, string sender, string say, string br, DateTime time, Color color)
        {
            this.ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(color);
            string dt = time.ToString(GetDynamicString("Message_SendTime_Format"));
            box.m_RTB.AppendText(sender + " [" + dt + "]" + GetDynamicString("M_Says"));
            LastTitleBlock = ChatLogBox.m_RTB.Document.Blocks.LastBlock;
            box.m_RTB.ScrollToEnd();
        }

        /// <summary>
        /// Replaces the whole document content of the given box with the RTF text. A null or empty
        /// string throws ArgumentNullException.
        /// </summary>
        private static void LoadRTF(string rtf, RichTextBox richTextBox)
        {
            if (String.IsNullOrEmpty(rtf))
                throw new ArgumentNullException();
            // The StreamWriter writes into the memory stream, which is rewound so TextRange.Load
            // reads from its start.
            TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);

            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter sw = new StreamWriter(ms))
                {
                    sw.Write(rtf);
                    sw.Flush();
                    ms.Seek(0, SeekOrigin.Begin);
                    textRange.Load(ms, System.Windows.DataFormats.Rtf);
                }
            }
        }

        /// <summary>
        /// All outgoing chat text goes through the main grid's SendPromptMessage with this call's
        /// company, session, font and auto flag.
        /// </summary>
        public void ChatFormSendMessage(int companyid, Guid chatsessionid,string fontcolor, int fontsize, bool isAutoReply, string message)
        {
            this.MainGrid.SendPromptMessage(companyid, chatsessionid, fontcolor, fontsize, isAutoReply,
                    message);
        }

        /// <summary>
        /// 重置消息输入框
        /// </summary>
        public void ResetBox()
        {
            // Clears the shared editor, which is the same editor every cell uses.
            this.Editor.m_RTB.Document.Blocks.Clear();
        }

        /// <summary>
        /// 自动回复
        /// </summary>
        private void AutoResponseMessage(int knowledgeid, bool strAuto, string strMessage)
        {
            string key = "";
            string keyhtml = "";

            //去掉图片和换行后的消息文字
            Regex imgRegex = new Regex("<IMG.+?>", RegexOptions.IgnoreCase);
            // Images and line breaks are stripped only to test whether any text remains. A message
            // made only of images gets no automatic reply.
            string textOnly = imgRegex.Replace(strMessage.ToUpper(), "");
            textOnly = textOnly.Replace("\r\n", "");

            //如果是机器人自动回复，需要回复一条看看知识库消息
            if (MainGrid.isAuto == true)
            {
                //如果为空，不回复
                if (textOnly.Trim() == "")
                    return;


                //如果knowledgeid=0，无需相这个访客的自动回复设置，直接过滤关键词回复
                if (knowledgeid == 0)
                {
                    // Uses the keywords IdentifyKeywordFromMessage gathered, separated by spaces.
                    // Keys "price ship" give the filter " KeyWord like '%price%' OR (KeyWord like
                    // '%ship%') " and the display form " KeyWord like /%price%/ OR (KeyWord like
                    // /%ship%/) ".
                    string[] keyStr = strKeyword.Trim().Split(new String[] { " " }, StringSplitOptions.None);
                    string temp = "";
                    string temp2 = "";
                    for (int i = 0; i < keyStr.Length; i++)
                    {
                        if (keyStr[i].Trim() != "")
                        {
                            if (temp == "")
                            {
                                // Single quotes are doubled so that a keyword such as o'clock
                                // stays inside the DataTable filter's string literal.
                                temp = " KeyWord like '%" + keyStr[i].Replace("'", "''") + "%'";
                                temp2 = " KeyWord like /%" + keyStr[i] + "%/";
                            }
                            else
                            {
                                temp += " OR (KeyWord like '%" + keyStr[i].Replace("'", "''") + "%') ";
                                temp2 += " OR (KeyWord like /%" + keyStr[i] + "%/) ";
                            }
                        }
                    }

                    DataRow[] selectrows;
                    if (temp != "")
                    {
                        // Only public items match, sorted by title. With no keywords there is no
                        // query, and the reply is the localized "nothing found" text.
                        selectrows = LCUser.ServiceKnowledgeDataSet.Tables["item"].Select("IsPrivate='false' and (" + temp + ")", "Title asc");
                    }
                    else
                    {
                        selectrows = null;
                    }

                    //如果结果集超过1行，则列出来，供用户选择
                    if (selectrows != null && selectrows.Length > 1)
                    {
                        key = LCUserLanguage.GetDynamicString(GetChatLanguage, "Message_SearchKnowledges_Title");
                        keyhtml = key.Replace("\r\n", "<br/>");

                        for (int i = 0; i < selectrows.Length; i++)
                        {
                            // The list stops at 10 entries. Each entry is a numbered link such as
                            // "1、Title" that calls GetContentByKnowledgeid with the item's id.
                            if (i >= 10)
                                break;

                            DataRow dr = selectrows[i];

                            // keyhtml collects the HTML sent to the visitor, and key collects the
                            // converted text written in the agent's own log.
                            string temp2ForHtml = "<a href=\"#\" style='color:blue' onclick=\"GetContentByKnowledgeid('" + dr["KnowledgeId"].ToString().Trim() + "','" + (i + 1).ToString() + "、" + LCUser.GetLanguageStringForRead(dr["Title"].ToString().Trim(), GetChatLanguage) + "');\">" + (i + 1).ToString() + "、" + LCUser.GetLanguageStringForRead(dr["Title"].ToString().Trim(), GetChatLanguage) + "</a>";
                            keyhtml += temp2ForHtml;

                            temp2ForHtml = HtmlFromXamlConverter.ConvertXamlToString(temp2ForHtml);
                            key += temp2ForHtml;
                            if (i != selectrows.Length - 1)
                            {
                                key += "\r\n";
                                keyhtml += "<br/>";
                            }
                        }

                        //显示更多，“条件搜索知识库”
                        if (selectrows.Length > 10)
                        {
                            // When more than 10 items match, a final link carries the display-form
                            // condition. When that condition comes back, WriteOldVisitorMessage
                            // and the -1 branch below recognize it.
                            key += LCUserLanguage.GetDynamicString(GetChatLanguage, "Message_Knowledges_More2");
                            string menu = keyhtml;
                            keyhtml = menu + "<a href=\"#\" style='color:blue' onclick=\"GetContentByKnowledgeid('more','" + temp2 + "');\">" + LCUserLanguage.GetDynamicString(GetChatLanguage, "Message_Knowledges_More2") + "</a>";
                        }
                    }
                    //显示
                    else if (selectrows != null && selectrows.Length > 0)
                    {
                        // A single match is answered directly with its title and content in the
                        // visitor's language.
                        key = LCUser.GetLanguageStringForRead(selectrows[0]["Title"].ToString().Trim(), GetChatLanguage) + "\r\n" + LCUser.GetLanguageStringForRead(selectrows[0]["Content"].ToString().Trim(), GetChatLanguage);
                        keyhtml = LCUser.GetLanguageStringForRead(selectrows[0]["Title"].ToString().Trim(), GetChatLanguage) + "<br/>" + LCUser.GetLanguageStringForRead(selectrows[0]["Content"].ToString().Trim(), GetChatLanguage);
                    }
                    else
                    {
                        key = LCUserLanguage.GetDynamicString(GetChatLanguage, "Message_SearchKnowledges_Nothing");
                        keyhtml = key;
                    }
                }
                else if (knowledgeid != -1)
                {
                    // A positive id picks that exact item, and the reply is its content. The first
                    // row is used without a count check.
                    DataRow[] selectrows = LCUser.ServiceKnowledgeDataSet.Tables["item"].Select("KnowledgeId='" + knowledgeid + "'", "IsPrivate asc,Title asc");
                    key = LCUser.GetLanguageStringForRead(selectrows[0]["Content"].ToString().Trim(), GetChatLanguage);

                    keyhtml = LCUser.GetLanguageStringForRead(selectrows[0]["Content"].ToString().Trim(), GetChatLanguage);
                }
                else
                {
                    //访客送回的是“更多”链接里的条件：只取其中的关键词，按第一页的条件重新组成
                    string temp = "";
                    // Rebuilds the filter from the returned condition. " KeyWord like /%price%/ OR
                    // (KeyWord like /%ship%/) " yields price and ship, which become a quoted OR
                    // filter as in the first branch.
                    foreach (Match keyMatch in Regex.Matches(strMessage, "KeyWord like /%(.*?)%/", RegexOptions.IgnoreCase))
                    {
                        temp += (temp == "" ? "" : " OR ") + "(KeyWord like '%" + keyMatch.Groups[1].Value.Replace("'", "''") + "%')";
                    }
                    DataRow[] selectrows = temp == "" ? null : LCUser.ServiceKnowledgeDataSet.Tables["item"].Select("IsPrivate='false' and (" + temp + ")", "IsPrivate asc,Title asc");
                    //如果结果集超过1行，则列出来，供用户选择
                    if (selectrows != null && selectrows.Length > 1)
                    {
                        // The loop starts at index 10, so this reply lists only items 11 onward,
                        // numbered from "11、", with no header. With 10 or fewer matches the reply
                        // is empty.
                        for (int i = 10; i < selectrows.Length; i++)
                        {
                            DataRow dr = selectrows[i];
                            string temp2ForHtml = "<a href=\"#\" style='color:blue' onclick=\"GetContentByKnowledgeid('" + LCUser.GetLanguageStringForRead(dr["KnowledgeId"].ToString().Trim(), GetChatLanguage) + "','" + (i + 1).ToString() + "、" + LCUser.GetLanguageStringForRead(dr["Title"].ToString().Trim(), GetChatLanguage) + "');\">" + (i + 1).ToString() + "、" + LCUser.GetLanguageStringForRead(dr["Title"].ToString().Trim(), GetChatLanguage) + "</a>";

                            keyhtml += temp2ForHtml;
                            temp2ForHtml = HtmlFromXamlConverter.ConvertXamlToString(temp2ForHtml);
                            key += temp2ForHtml;
                            if (i != selectrows.Length - 1)
                            {
                                key += "\r\n";
                                keyhtml += "<br/>";
                            }
                        }
                    }
                }
                //显示知识库记录
                WriteServiceMessage("black", 12, GetDynamicString("Role_Robot"), key, null, null);
                // The robot reply goes to the visitor as HTML, with strAuto as the auto-reply
                // flag.
                ChatFormSendMessage(LCUser.User.CompanyId, this.winid, "black", 12, strAuto, MessageType.Message + keyhtml);

                allowprompting = true;

            }
        }


        /// <summary>
        /// 从消息中获取关键字
        /// </summary>
        private void IdentifyKeywordFromMessage()
        {
            // Does nothing unless keyword prompting is on. strKeyword is reset for each scanned
            // message.
            if (!MainGrid.AutoPromptingKeyword)
                return;

            strKeyword = "";

            // The knowledge data and keyword list live in shared LCUser fields, so the first cell
            // to need them loads them for every cell.
            if (LCUser.ServiceKnowledgeDataSet == null)
            {
                this.InitKnowledge();
            }

            if (LCUser.KnowKeywords == null)
            {
                this.InitKnowledgeKeyWords();
            }

            // Without a recorded header block, nothing is scanned.
            Block block = LastTitleBlock;
            if (block != null)
            {
                // The block is advanced before processing, so the header itself is skipped and the
                // last block is included.
                while (block != ChatLogBox.RichTextBox.Document.Blocks.LastBlock)
                {
                    block = block.NextBlock;
                    foreach (string key in LCUser.KnowKeywords)
                    {
                        this.UnderlineKeyword(block, key);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites one paragraph so each keyword occurrence becomes a blue hyperlink whose hover
        /// opens the knowledge popup. Non-paragraph blocks and empty paragraphs are left alone.
        /// </summary>
        private void UnderlineKeyword(Block block, string keyword)
        {
            if (!(block is Paragraph))
                return;

            Paragraph para = block as Paragraph;
            TextRange rangeOfSavedParagraph = new TextRange(para.ContentStart, para.ContentEnd);
            if (string.IsNullOrEmpty(rangeOfSavedParagraph.Text))
                return;

            // Inline UI containers, such as images, are kept out of the list that gets rewritten.
            List<Inline> list = new List<Inline>();
            List<Inline> list2 = new List<Inline>();
            foreach (Inline line in rangeOfSavedParagraph.Start.Paragraph.Inlines)
            {
                if (line.GetType() == typeof(InlineUIContainer))
                {
                    list2.Add(line);
                }
                else
                {
                    list.Add(line);
                }
            }

            string rec = "";
            foreach (Inline line in list)
            {
                    // Line breaks and existing hyperlinks are not split, which keeps keywords
                    // already turned into links from being wrapped again.
                    if (!(line is LineBreak))
                    {
                        if (!(line is Hyperlink))
                        {
                            rangeOfSavedParagraph = new TextRange(line.ContentStart, line.ContentEnd);
                            // Text "ship the order" split on "ship" gives "" and " the order".
                            // That becomes an empty run, a "ship" link and the " the order" run,
                            // all inserted before the original inline.
                            string[] storys = this.SplitSentence(rangeOfSavedParagraph, keyword);
                            
                            //第一个要素：在当前Inline内的 Key之前插入Key之前的文本
                            //第二个要素：在当前Inline内的 Key之前插入Key链接
                            //第三个要素：删除当前Inline
                            //第四个要素：获取最外层的keyword，用于弹出知识库记录
                            if (storys != null && storys.Length > 0)
                            {
                                for (int i = 0; i < storys.Length; i++)
                                {
                                    Run run = new Run(storys[i]);

                                    Run key = new Run(keyword);
                                    Hyperlink link = new Hyperlink(key);
                                    link.Foreground = new SolidColorBrush(Color.FromRgb(0, 81, 195));
                                    link.Cursor = Cursors.Hand;
                                    link.MouseEnter += new MouseEventHandler(link_key_MouseEnter);
                                    link.MouseLeave += new MouseEventHandler(link_key_MouseLeave);

                                    // The original inline is removed after the new runs are
                                    // inserted, and the new runs do not copy its formatting.
                                    para.Inlines.InsertBefore(line, run);
                                    if (i != storys.Length - 1)
                                        para.Inlines.InsertBefore(line, link);
                                }

                            }

                            // Two or more pieces mean at least one occurrence, so the keyword is
                            // recorded for the automatic reply.
                            if (storys != null  && storys.Length > 1)
                            {
                                rec = keyword;
                            }

                            para.Inlines.Remove(line);
                        }
                    }

            }

            // strKeyword is space-separated. A keyword found in several blocks is added once for
            // each block.
            if (rec != "")
            {
                if (strKeyword == "")
                {
                    strKeyword = rec;
                }
                else
                {
                    strKeyword = strKeyword + " " + rec;
                }
            }
        }

        /// <summary>
        /// StringSplitOptions.None keeps empty pieces, so the piece count is always one more than
        /// the number of occurrences. That is why the caller inserts a link between each pair of
        /// pieces.
        /// </summary>
        public string[] SplitSentence(TextRange tr, string splittag)
        {
            string[] storys = null;
            storys = tr.Text.Split(new string[] { splittag }, StringSplitOptions.None);

            return storys;
        }

        /// <summary>
        /// The popup list is rebuilt for each hover.
        /// </summary>
        private void RefreshPopup(string keyword)
        {
            BindKnowledge(keyword);
        }

        /// <summary>
        /// 初始化知识库文件
        /// </summary>
        private void InitKnowledge()
        {
            // The path is rebuilt from the company id. A file that fails to deserialize, or a
            // missing file, leads to a confirm box, and OK checks the toolbar's knowledge base
            // button. The dataset stays null in both cases.
            Knowledge_FileName = GetFileAbsoluteUrl("Knowledge_" + LCUser.CompanyId.ToString() + ".xml");
            if (LCUser.ServiceKnowledgeDataSet == null)
            {
                if (File.Exists(Knowledge_FileName))
                {
                    FileInfo _FileInfo1 = new FileInfo(Knowledge_FileName);
                    try
                    {
                        LCUser.ServiceKnowledgeDataSet = Serializer.ConvertFileToObject(Knowledge_FileName, typeof(DataSet)) as DataSet;
                    }
                    catch
                    {
                        if (MainGrid.ShowConfirmBox(MainGrid.serviceMainWindow, GetDynamicString("S_Know_Download_Confirm"), GetDynamicString("S_Know_Download_Confirm"), TaskDialogIcon.Question, TaskDialogButton.OKCancel) == TaskDialogResult.OK)
                        {
                            MainGrid.ChatToolBar1.KnowledgeBaseButton.IsChecked = true;
                        }
                    }
                }
                else
                {
                    if (MainGrid.ShowConfirmBox(MainGrid.serviceMainWindow, GetDynamicString("S_Know_Download_Confirm2"), GetDynamicString("S_Know_Download_Confirm2"), TaskDialogIcon.Question, TaskDialogButton.OKCancel) == TaskDialogResult.OK)
                    {
                        MainGrid.ChatToolBar1.KnowledgeBaseButton.IsChecked = true;
                    }
                }
            }
        }


        private void InitKnowledgeKeyWords()
        {
            // The list is created even when there is no data. An empty but non-null list stops
            // IdentifyKeywordFromMessage from calling this again.
            LCUser.KnowKeywords = new List<string>();
            if (LCUser.ServiceKnowledgeDataSet == null || LCUser.ServiceKnowledgeDataSet.Tables.Count == 0 || !LCUser.ServiceKnowledgeDataSet.Tables.Contains("item") ||
                LCUser.ServiceKnowledgeDataSet.Tables["item"].Rows.Count == 0)
            {
                return;
            }

            DataRow[] dRows = LCUser.ServiceKnowledgeDataSet.Tables["item"].Select();

            foreach (DataRow dr in dRows)
            {
                try
                {
                    string keywords = dr["KeyWord"].ToString();
                    // Keywords are stored comma-separated, so "price,ship,,refund" yields price,
                    // ship and refund. A row that fails is skipped.
                    if (keywords != null)
                        this.AddKeyWords(keywords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch
                {
                }
            }
        }

        private void AddKeyWords(string[] keys)
        {
            if (LCUser.KnowKeywords == null)
                LCUser.KnowKeywords = new List<string>();

            foreach (string key in keys)
            {
                // Contains is case-sensitive, so "Ship" and "ship" are both kept.
                if (!LCUser.KnowKeywords.Contains(key))
                    LCUser.KnowKeywords.Add(key);
            }
        }


        /// <summary>
        /// Returns the file path inside the folder of the running executable.
        /// </summary>
        private string GetFileAbsoluteUrl(string file)
        {
            string path = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            path = path.Substring(0, path.LastIndexOf("\\"));
            string filePath = path + "\\" + file;
            return filePath;
        }

        private void BindKnowledge(string searchkeyword)
        {
            DataRow[] drs;
            string filter = "";
            // A blank keyword gives an empty filter, which selects every row.
            if (searchkeyword.Trim() != "")
            {
                filter += " (";
                // Each keyword must match a whole comma-separated entry, and all keywords must
                // match because they are joined with AND.
                string[] keywords = searchkeyword.Trim().Split(new String[] { " ", ",", ";" }, StringSplitOptions.None);
                foreach (string keyword in keywords)
                {
                    if (keyword.Trim() != "")
                    {
                        // Commas are wrapped around the column so that only whole entries match.
                        // "ship" gives " ( (',' + KeyWord + ',') like '%,ship,%' ) " after the
                        // trailing "and" is trimmed, which matches "price,ship" but not
                        // "shipping".
                        filter += " (',' + KeyWord + ',') like '%," + keyword.Trim().Replace("'", "''") + ",%' and";
                    }

                }
                //去掉最后的and
                filter = filter.Substring(0, filter.Length - 3);
                filter += ") ";
            }

            //按“已公开——>优先共用知识库——>将知识库标题默认按拼音排序”
            drs = LCUser.ServiceKnowledgeDataSet.Tables["item"].Select(filter, "IsPrivate asc,Title asc");
            // The grid starts with a single star-sized row that stays last and takes up the
            // leftover height.
            PopUpListGrid.Children.Clear();
            PopUpListGrid.RowDefinitions.Clear();
            PopUpListGrid.RowDefinitions.Add(new RowDefinition());

            if (drs != null && drs.Length > 0)
            {
                foreach (DataRow dr in drs)
                {
                    TextBlock tb = new TextBlock();

                    // Titles longer than 25 characters are cut, and the full content is shown in
                    // the tooltip instead.
                    tb.Text = CutTitle(LCUser.GetLanguageStringForRead(dr["Title"].ToString()));
                    // The data row travels in Tag so the click handler can read the title, content
                    // and privacy flag.
                    tb.Tag = dr; //事件触发传把dr赋予给它 
                    TextBlock tt = new TextBlock();
                    tt.Foreground = new SolidColorBrush(Color.FromRgb(101, 101, 101));
                    tt.FontFamily = new FontFamily("微软雅黑");
                    tt.FontSize = 12;
                    tt.FontWeight = FontWeights.Normal;
                    tt.Padding = new Thickness(2, 2, 2, 2);
                    tt.MaxWidth = 300;
                    tt.TextWrapping = TextWrapping.Wrap;
                    tt.Text = LCUser.GetLanguageStringForRead(dr["Content"].ToString());
                    tb.ToolTip = tt;
                    tb.VerticalAlignment = VerticalAlignment.Center;
                    tb.HorizontalAlignment = HorizontalAlignment.Left;
                    tb.TextDecorations = TextDecorations.Underline;
                    tb.Foreground = new SolidColorBrush(Colors.Green);
                    tb.MouseLeftButtonUp += new MouseButtonEventHandler(tb_MouseLeftButtonUp);

                    Image img = new Image();
                    img.Stretch = Stretch.None;
                    img.VerticalAlignment = VerticalAlignment.Center;
                    img.HorizontalAlignment = HorizontalAlignment.Center;
                    // Private entries get the lock icon, and clicking them asks for confirmation
                    // before insertion.
                    if (dr["IsPrivate"].ToString().ToLower() == "true")//私有加锁
                        img.Source = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/KnowledgeBaseItem_lock.png", UriKind.RelativeOrAbsolute));
                    else
                        img.Source = new BitmapImage(new Uri(@"pack://application:,,,/LiveChat.UserControls;component/Images/KnowledgeBaseItem.png", UriKind.RelativeOrAbsolute));

                    Border border = new Border();
                    border.Margin = new Thickness(2, 0, 0, 0);
                    border.Child = img;

                    // Each entry inserts a 22-unit row at index 0 and is placed at Count-2, so
                    // entries land in rows 0, 1, 2… in order while the star row stays last.
                    PopUpListGrid.RowDefinitions.Insert(0, new RowDefinition() { Height = new GridLength(22) });
                    PopUpListGrid.Children.Add(border);
                    PopUpListGrid.Children.Add(tb);
                    border.SetValue(Grid.RowProperty, PopUpListGrid.RowDefinitions.Count - 2);
                    tb.SetValue(Grid.RowProperty, PopUpListGrid.RowDefinitions.Count - 2);
                    tb.SetValue(Grid.ColumnProperty, 1);

                }
            }
        }


        /// <summary>
        /// Private entries close the popup and need an OK first. The title and content are then
        /// inserted into the editor in the visitor's language.
        /// </summary>
        private void tb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //用户知识库标题可能是中文版英文等等，显示在输入框时将内容替换为当前用户语言
            DataRow dr = (sender as TextBlock).Tag as DataRow;
            if (dr["IsPrivate"].ToString().ToLower() == "true")
            {
                this.VisitorInfoPop.IsOpen = false;
                if (MainGrid.ShowConfirmBox(MainGrid.serviceMainWindow, GetDynamicString("S_KnowledgeForm_SendConfirm"), GetDynamicString("S_KnowledgeForm_SendConfirm"), TaskDialogIcon.Question, TaskDialogButton.OKCancel) != TaskDialogResult.OK)
                {
                    return;
                }
            }
            MainGrid.InsertKnowledgeToMessageBox(LCUser.GetLanguageStringForRead(dr["Title"].ToString(),GetChatLanguage), LCUser.GetLanguageStringForRead(dr["Content"].ToString(),GetChatLanguage), this.Editor);
        }


        /// <summary>
        /// Same flow as the button-up handler, but it reads the title and content with the
        /// single-argument GetLanguageStringForRead.
        /// </summary>
        private void tb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //用户知识库标题可能是中文版英文等等，显示在输入框时将内容替换为当前用户语言
            DataRow dr = (sender as TextBlock).Tag as DataRow;
            if (dr["IsPrivate"].ToString().ToLower() == "true")
            {
                this.VisitorInfoPop.IsOpen = false;
                if (MainGrid.ShowConfirmBox(MainGrid.serviceMainWindow, GetDynamicString("S_KnowledgeForm_SendConfirm"), GetDynamicString("S_KnowledgeForm_SendConfirm"), TaskDialogIcon.Question, TaskDialogButton.OKCancel) != TaskDialogResult.OK)
                {
                    return;
                }
            }
            MainGrid.InsertKnowledgeToMessageBox(LCUser.GetLanguageStringForRead(dr["Title"].ToString()), LCUser.GetLanguageStringForRead(dr["Content"].ToString()), this.Editor);
        }

        /// <summary>
        /// A 30-character title becomes its first 25 characters plus "...".
        /// </summary>
        private string CutTitle(string title)
        {
            title = title.Length > 25 ? title.Substring(0, 25) + "..." : title;
            return title;
        }

        /// <summary>
        /// Rebuilds the list for the hovered keyword and starts timing the hover. It cancels any
        /// fade-out, closes the popup and replays the show storyboard.
        /// </summary>
        private void link_key_MouseEnter(object sender, MouseEventArgs e)
        {
            RefreshPopup(((sender as Hyperlink).Inlines.FirstInline as Run).Text);
            KeyWord = ((sender as Hyperlink).Inlines.FirstInline as Run).Text;
            sw.Start();//开始计时
            SB_PopHide.Stop(VisitorInfoPop);

            VisitorInfoPop.IsOpen = false;

            SB_PopShow.Begin(VisitorInfoPop, true);
        }

        /// <summary>
        /// When the pointer did not move onto the popup, the show storyboard is stopped. A hover
        /// longer than one second keeps the popup open and starts the fade-out, while shorter
        /// hovers only stop the show storyboard. The stopwatch is reset each time.
        /// </summary>
        private void link_key_MouseLeave(object sender, MouseEventArgs e)
        {
            sw.Stop();//暂停计时
            if (!IsMouseOverPopup)
            {
                SB_PopShow.Stop(VisitorInfoPop);

                if (sw.ElapsedMilliseconds > 1000)
                {
                    VisitorInfoPop.IsOpen = true;
                    SB_PopHide.Begin(VisitorInfoPop, true);
                }
            }
            sw.Reset();//停止计时
        }

        /// <summary>
        /// Entering the popup stops both storyboards and sets the flag the link leave handler
        /// checks.
        /// </summary>
        private void VisitorInfoPop_MouseEnter(object sender, MouseEventArgs e)
        {
            SB_PopHide.Stop(VisitorInfoPop);
            SB_PopShow.Stop(VisitorInfoPop);
            IsMouseOverPopup = true;
        }

        /// <summary>
        /// Leaving the popup starts the fade-out.
        /// </summary>
        private void VisitorInfoPop_MouseLeave(object sender, MouseEventArgs e)
        {
            IsMouseOverPopup = false;
            SB_PopShow.Stop(VisitorInfoPop);
            SB_PopHide.Begin(VisitorInfoPop, true);
        }

        /// <summary>
        /// Both storyboards are looked up in the constructor, together with their Completed
        /// handlers.
        /// </summary>
        private Storyboard SB_PopShow;
        private Storyboard SB_PopHide;
        
        private bool IsMouseOverPopup = false;
        private void gridFadeOutStoryBoard_Completed(object sender, EventArgs e)
        {
        }

        private void gridFadeInStoryBoard_Completed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Header block of the newest message, set by the three title writers.
        /// </summary>
        private Block LastTitleBlock;
        public LCShadowCellChatWindDow shadowwindow = null;

        private Point _beginPoint = new Point(); //鼠标左键是安下时的位置
        /// <summary>
        /// Pointer position in _parentGrid coordinates at the start of a drag, which MouseMove
        /// measures its offset from.
        /// </summary>
        private Point _marginPoint = new Point();

        public ContainerGrid _parentGrid;

        /// <summary>
        /// Makes the Loaded handler's work run once, since Loaded can fire again after the cell is
        /// removed and re-added during a drag.
        /// </summary>
        private bool _isLoaded = false;

        /// <summary>
        /// Per-cell drag flag, kept alongside the main grid's shared IsCellWindowDraging flag,
        /// which the button-up handler checks.
        /// </summary>
        private bool IsDraging = false;

        /// <summary>
        /// A click selects the cell and starts a drag. Independent cells ignore clicks. Clicks on
        /// the image named Close do not select, and in multi-current mode the cell joins the
        /// current set instead of replacing it.
        /// </summary>
        private void RCCellChatWinDow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //变成独立窗口以后，就不能移动了
                if (IsIndependent)
                    return;

                // Any source that is not an Image counts as a plain click on the cell.
                if (e.OriginalSource.GetType() != typeof(Image))
                {
                    if (CanSetCurrent)
                    {
                        if (MainGrid.AllowMultiCurrentCellWindow == true)
                        {
                            MainGrid.JoinToCurrent(this);
                        }
                        else
                        {
                            if (MainGrid.CurrentCellWindow != null)
                            {
                                MainGrid.CurrentCellWindow.OnBlur();
                            }

                            MainGrid.CurrentCellWindow = this;

                            OnFocus();
                            MainGrid.AllowSwitchCurrent = true;
                            MainGrid.Chk_SendAll.IsChecked = false;
                            MainGrid.SwitchCurrent();
                            MainGrid.UpdateCurrentVisitorInfo(this.Visitor);
                        }
                    }
                }
                else
                {
                    // The close image is excluded so that clicking it does not make a closing cell
                    // current.
                    if ((e.OriginalSource as Image).Name != "Close")
                    {
                        if (CanSetCurrent)
                        {
                            if (MainGrid.AllowMultiCurrentCellWindow == true)
                            {
                                MainGrid.JoinToCurrent(this);
                            }
                            else
                            {
                                if (MainGrid.CurrentCellWindow != null)
                                {
                                    MainGrid.CurrentCellWindow.OnBlur();
                                }

                                MainGrid.CurrentCellWindow = this;

                                OnFocus();

                                MainGrid.AllowSwitchCurrent = true;
                                MainGrid.SwitchCurrent();
                                MainGrid.UpdateCurrentVisitorInfo(this.Visitor);
                            }
                        }
                    }


                }


                // The drag state gets a yellow border on all four sides and a dimmed log.
                this.outborder.BorderThickness = new Thickness(1, 1, 1, 1);

                Color colorTemp1 = Color.FromRgb(249, 215, 122);
                this.outborder.BorderBrush = new SolidColorBrush(colorTemp1);

                // DragBorder is stretched 300 units past each edge of the cell while dragging.
                this.DragBorder.Margin = new Thickness(-300, -300, -300, -300);
                this.ChatLogBox.Opacity = 0.8;



                // Both flags are set, because the button-up handler checks the main grid's flag
                // while MouseMove and MouseLeave check this cell's flag.
                IsDraging = true;
                MainGrid.IsCellWindowDraging = true;
                // Only _marginPoint is used by the move handler.
                _beginPoint = e.GetPosition(this);
                _marginPoint = e.GetPosition(_parentGrid);

                // A shadow is created on the first drag and restyled on later drags.
                if (shadowwindow == null)
                {
                    shadowwindow = new LCShadowCellChatWindDow(this);
                }
                else
                {
                    shadowwindow.GetShadowStyle();
                }

                (this.Parent as ContainerGrid).Children.Remove(this);
                if (this.Parent == null)
                {
                    _parentGrid.Children.Add(this);
                }

                this.Cursor = Cursors.ScrollAll;




            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LCCellChatWinDow.xaml.cs 中：RCCellChatWinDow_MouseLeftButtonDown()方法！");
            }
        }




        /// <summary>
        /// Ends a drag only when the main grid reports one. It restores opacity, cursor and drag
        /// area, releases the shadow, applies the current look and clears both drag flags.
        /// </summary>
        private void RCCellChatWinDow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //变成独立窗口以后，就不能移动了
                if (IsIndependent)
                    return;

                if (MainGrid.IsCellWindowDraging)
                {

                    MainGrid.GetMoveDirection(MainGrid.PanelGrid, this);

                    if (this.CanMoveRight)
                    {
                        this.outborder.BorderThickness = new Thickness(1, 1, 1, 0);
                    }

                    if (this.CanMoveLeft)
                    {
                        this.outborder.BorderThickness = new Thickness(0, 1, 1, 0);
                    }

                    if (!this.CanMoveRight && !this.CanMoveLeft)
                    {
                        this.outborder.BorderThickness = new Thickness(1, 1, 1, 0);
                    }
                    Color colorTemp1 = Color.FromRgb(201, 201, 201);
                    this.outborder.BorderBrush = new SolidColorBrush(colorTemp1);

                    this.ChatLogBox.Opacity = 1;
                    this.Cursor = Cursors.Arrow;
                    this.DragBorder.Margin = new Thickness(0, 0, 0, 0);

                    ReleaseShadow();

                    // Runs after the border lines above, so the current-cell border and title
                    // gradient are what remain.
                    this.GetCurWinAppearance();

                    IsDraging = false;
                    MainGrid.IsCellWindowDraging = false;

                }
            }
            catch (Exception ex)
            {
                if (MainGrid != null)
                { MainGrid.ShowAlertBox("", ex, AlertType.Error); }
            }
        }

        private void RCCellChatWinDow_MouseEnter(object sender, MouseEventArgs e)
        {

        }



        /// <summary>
        /// While dragging, the cell is shifted by a margin and the main grid works out the drop
        /// target from the margins.
        /// </summary>
        private void RCCellChatWinDow_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                //变成独立窗口以后，就不能移动了
                if (IsIndependent)
                    return;

                if (IsDraging)
                {
                    Point _mousePoint = e.GetPosition(_parentGrid);

                    // Right and bottom mirror left and top, so the size is unchanged. A start at
                    // (100,50) and pointer at (130,40) give margin (30,-10,-30,10).
                    Thickness _tn = new Thickness(_mousePoint.X - _marginPoint.X, _mousePoint.Y - _marginPoint.Y, _marginPoint.X - _mousePoint.X, _marginPoint.Y - _mousePoint.Y);
                    this.Margin = _tn;
                    MainGrid.GetMoveTarget(this, this.Margin.Left, this.Margin.Top, this.Margin.Right, this.Margin.Bottom);

                }
            }
            catch (Exception ex)
            {
                if (MainGrid != null)
                { MainGrid.ShowAlertBox("", ex, AlertType.Error); }
            }
        }



        /// <summary>
        /// Leaving the cell mid-drag ends the drag the same way the button-up handler does, and
        /// also tells the main grid the pointer left a cell.
        /// </summary>
        private void RCCellChatWinDow_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                //变成独立窗口以后，就不能移动了
                if (IsIndependent)
                    return;

                if (IsDraging)
                {
                    MainGrid.GetMoveDirection(MainGrid.PanelGrid, this);

                    if (this.CanMoveRight)
                    {
                        this.outborder.BorderThickness = new Thickness(1, 1, 1, 0);
                    }

                    if (this.CanMoveLeft)
                    {
                        this.outborder.BorderThickness = new Thickness(0, 1, 1, 0);
                    }

                    if (!this.CanMoveRight && !this.CanMoveLeft)
                    {
                        this.outborder.BorderThickness = new Thickness(1, 1, 1, 0);
                    }

                    Color colorTemp1 = Color.FromRgb(201, 201, 201);
                    this.outborder.BorderBrush = new SolidColorBrush(colorTemp1);

                    this.DragBorder.Margin = new Thickness(0, 0, 0, 0);
                    this.ChatLogBox.Opacity = 1;
                    this.Cursor = Cursors.Arrow;

                    ReleaseShadow();

                    this.GetCurWinAppearance();

                    IsDraging = false;
                    MainGrid.IsCellWindowDraging = false;

                    MainGrid.IsMouseLeaveCell = true;
                }
            }
            catch (Exception ex)
            {
                if (MainGrid != null)
                { MainGrid.ShowAlertBox("", ex, AlertType.Error); }
            }
        }



        /// <summary>
        /// The log area takes the control's background on the first Loaded only.
        /// </summary>
        private void RCCellChatWinDow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isLoaded == false)
            {
                this.chatlogwindow.Background = this.Background;
                _isLoaded = true;
            }
        }

        /// <summary>
        /// Releases the shadow if there is one. The field is always nulled, so the next drag
        /// creates a new shadow.
        /// </summary>
        public void ReleaseShadow()
        {
            if (shadowwindow != null)
            {
                shadowwindow.Release();
            }
            shadowwindow = null;
        }




        private void titlelabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Reapplies the localized title, the language flag and the history link text. The link is
        /// rebuilt only if its paragraph still exists, because requesting history removes it.
        /// </summary>
        public void RefreshForLanguage()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new ThreadStart(delegate()
                {
                    try
                    {
                        //刷新聊天窗口标题栏语言
                        this.titlelabel.Text = string.Format(GetDynamicString("S_ChatWith"), string.IsNullOrEmpty(Visitor.VisitorName) ? GetDynamicString("Role_Visitor") + GetDynamicString("S_AnonymousVisitor") : Visitor.VisitorName);

                        //访客语言显示
                        VisitorChangeLanguage(this.Visitor.Lang);

                        //刷新获取历史记录连接语言
                        foreach (Paragraph pr in ChatLogBox.m_RTB.Document.Blocks)
                        {
                            // The paragraph's content is rebuilt in place, keeping its position at
                            // the top of the log.
                            if (pr.Name == "LinkArea")
                            {
                                pr.Inlines.Clear();
                                Hyperlink link = new Hyperlink(new Run(GetDynamicString("Link_GetLastHistory")));
                                link.MouseLeftButtonDown += new MouseButtonEventHandler(getlastLink_MouseLeftButtonDown);
                                link.Cursor = Cursors.Hand;
                                link.Foreground = new SolidColorBrush(Colors.Gray);
                                pr.Inlines.Add(link);
                                Run runTemp = new Run("\r\n");
                                pr.Inlines.Add(runTemp);
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        UserErrorLog.Log(ex, "RefreshForLanguage");
                    }
                }));
        }


        /// <summary>
        /// The gray icon name is iconprefname plus "_gray.jpg", so it depends on SetIcon having
        /// recorded a prefix.
        /// </summary>
        public void GrayFaceIcon()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new ThreadStart(delegate()
                {
                    this.bd_faceicon.BorderBrush = new SolidColorBrush(Colors.LightGray);

                    this.bd_faceicon_inner.BorderBrush = new SolidColorBrush(Colors.LightGray);
                    this.Img_faceicon.Source = null;
                    // Clearing the source first makes the gray image replace the old one.
                    this.Img_faceicon.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/" + this.iconprefname + "_gray.jpg", UriKind.Relative));
                }));
        }


        public string iconfullname = "";
        public string iconprefname = "";

        /// <summary>
        /// The displayed image uses the first 12 characters of the name. The recorded prefix uses
        /// the first 13, unless the 13th is '_' or '.'. "ABCDEFGHIJKL_2.jpg" gives the image
        /// "ABCDEFGHIJKL.jpg" and the prefix "ABCDEFGHIJKL", while "ABCDEFGHIJKLM.jpg" gives the
        /// prefix "ABCDEFGHIJKLM".
        /// </summary>
        public void SetIcon(string iconname)
        {
            try
            {
                if (string.IsNullOrEmpty(iconname))
                {
                    return;
                }

                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
                {                    
                    if (this.Img_faceicon != null)
                    {
                        // The image is loaded later on the dispatcher, and only if the image
                        // element exists.
                        this.Img_faceicon.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/" + iconname.Substring(0, 12) + ".jpg", UriKind.Relative));
                    }
                });

                this.iconfullname = iconname;
                // A name shorter than 13 characters makes Substring throw. The catch logs it, and
                // iconprefname keeps its previous value.
                this.iconprefname = iconname.Substring(0, 13);
                if (this.iconprefname.EndsWith("_") || this.iconprefname.EndsWith("."))
                {
                    this.iconprefname = iconname.Substring(0, 12);
                }
            }
            catch (System.Exception ex)
            {
                UserErrorLog.Log(ex, "类：LCCellChatWindow / 方法：SetIcon(); ");
            }
        }


        #region 点击右上角泡泡以后，要实现这个聊天框的独立化
        /// <summary>
        /// 点击右上角泡泡以后，要实现这个聊天框的独立化
        /// </summary>
        private void ServiceIndependentCell()
        {
            if (MainGrid != null)
            {
                //从父级Grid中移除自己
                RemoveSelfFromContainer();

                //粉饰聊天框上面【聊天窗口编号泡泡】的右边的那个白色区域，让它不可见,空间也不留着了
                HideTitleBar();

                // The cell leaves its container and loses its title row before being marked
                // independent. From then on the drag handlers ignore it.
                IsIndependent = true;

                //只有自己是当前窗口，应该让主界面的当前窗口消失
                if (this == MainGrid.CurrentCellWindow)
                {
                    MainGrid.CurrentCellWindow = null;
                    this.GetNonCurWinAppearance();
                }

                //如果自己并发模式下的当前窗口之一，从当前窗口列表中纳出去
                if (MainGrid.CurrentCellWindowList.Contains(this))
                {
                    MainGrid.CurrentCellWindowList.Remove(this);
                    this.GetNonCurWinAppearance();
                }

                // The cell is made non-selectable before the main grid places it in its own list
                // of independent cells.
                this.CanSetCurrent = false;

                //让独立的聊天窗口在自己的 列表里面腾出个位置出来
                MainGrid.PopIndependentCell(this);
            }
        }
        /// <summary>
        /// 从父级Grid中移除自己
        /// </summary>
        private void RemoveSelfFromContainer()
        {
            (this.Parent as ContainerGrid).Children.Remove(this);
            MainGrid.cellwindowscount--;
        }

        /// <summary>
        /// 粉饰聊天框上面【聊天窗口编号泡泡】的右边的那个白色区域，让它不可见,空间也不留着了
        /// </summary>
        private void HideTitleBar()
        {
            this.TitleRow.MaxHeight = 0;
            this.bd_faceicon.Margin = new Thickness(3, -20, 0, 0);
            this.bd_faceicon.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// 让隐藏掉的标题栏显示，比如压缩模式的聊天窗口应该初始显示这个标题栏
        /// </summary>
        public void ShowTitleBar()
        {
            // Restores the title row at 23 units and shows the icon again, reversing HideTitleBar.
            this.TitleRow.MaxHeight = 23;
            this.bd_faceicon.Margin = new Thickness(3, 3, 0, 0);
            this.bd_faceicon.Visibility = System.Windows.Visibility.Visible;
        }

        #endregion

        #region 能否获得光标焦点-----只有具有了可见性、可用性兼容是为true，才能获得光标焦点

        /// <summary>
        /// 当前聊天框刚刚打开的时候，没有写过一个字符，这个时候需要将鼠标光标设置到消息编辑框的编辑区域
        /// </summary>
        public void FocusOnEditor()
        {
            // Queued at ContextIdle so focus is set after pending layout. Both the editor control
            // and its inner RichTextBox are focused.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new ThreadStart(delegate()
                {
                    if (this.Editor != null)
                    {
                        Editor.Focus();
                        Editor.m_RTB.Focus();
                    }
                }
                ));


        }

        /// <summary>
        /// True only in normal mode and only when the pointer is strictly inside the cell. With a
        /// width of 300, X values of 0 and 300 both give false.
        /// </summary>
        public bool IsMouseOn
        {
            get
            {
                if (MainGrid != null && MainGrid.IsNormalMode)
                {

                    Point mousePoint = Mouse.GetPosition(this);


                    if (mousePoint.X > 0
                        && mousePoint.Y > 0
                        && mousePoint.X < this.ActualWidth
                        && mousePoint.Y < this.ActualHeight)
                    {

                        return true;
                    }
                }

                return false;
            }
        }

        #endregion
    }
}
