/*
 * Hosts one chat session cell in a pop-out chat view and wires its editor, toolbar popups and send
 * keys to the shared main grid. The constructor puts the cell into CellGrid and points the cell's
 * editor at Rtb_EditZone. It subscribes to three parent window events, so the parent can push the
 * cell out, close every popup or re-read the send hotkey. Keystrokes and send clicks go to
 * MainGrid send methods, and the UseCTRL flag chooses which key combination sends. SetSendHotKey
 * sets that flag from MainGrid, so MainGrid must be assigned before it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;

using LiveChat.Entities;
using LiveChat.CustomControls;
using LiveChat.UserControls;


namespace LiveChat.UserControls
{
    /// <summary>
    /// LCPopChatWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LCPopChatWindow : UserControl
    {
        /// <summary>
        /// When this is non-null, assigning Visitor reads the template part "RCContentBorder" from
        /// it into contentborder.
        /// </summary>
        public Control _customFrame;
        public LCServiceMainGrid_New MainGrid;

        private Image titleImage;
        private TextBlock notext;
        private Label titlelabel;
        public Border contentborder;
        public LCPopChatWindowButtons buttons;
        public FrameworkElement titleBar;
        public Border dragborder;
        public LCPopChatWindowMainGrid mg;

        private LiveChat.Entities.TestVisitor lastvisitor;
        private LiveChat.Entities.TestVisitor _visitor;

        /// <summary>
        /// The setter keeps the previous visitor in lastvisitor before replacing it, then calls
        /// UpdateFrameSettings. The assignment in the constructor also runs this, but it does
        /// nothing while _customFrame is null.
        /// </summary>
        public LiveChat.Entities.TestVisitor Visitor { get { return _visitor; } set { lastvisitor = _visitor; _visitor = value; UpdateFrameSettings(); } }

        private LCCellChatWinDow cell;
        public LCCellChatWinDow Cell { get { return cell; } set { cell = value; } }

        private LCServiceSubWindow parentwindow;
        public LCServiceSubWindow ParentWindow { get { return parentwindow; } set { parentwindow = value; } }

        private bool IsMouseOverKnowledgeItemsPanel;
        private int messagetarget;
        /// <summary>
        /// When true, Ctrl+Enter sends and plain Enter inserts a line break natively. When false,
        /// Enter sends and Ctrl+Enter appends an empty paragraph. It is set only by SetSendHotKey.
        /// </summary>
        public bool UseCTRL;
        public bool IsIVinfoDisplay;

        private Dictionary<TestVisitor, LCPopChatWindowMainGrid> Dict_Popmg = new Dictionary<TestVisitor, LCPopChatWindowMainGrid>();

        public event DefaultEvent OnSelectedUploadFile;

        /// <summary>
        /// Expects non-null cell and parent, because both are dereferenced right away. MainGrid is
        /// assigned before the toolbar wiring and before UpdateCurrentVisitorInfo, which skips its
        /// work when MainGrid is null.
        /// </summary>
        public LCPopChatWindow(LCCellChatWinDow cell, LCServiceMainGrid_New maingrid, LCServiceSubWindow parent)
        {            
            InitLanguage();
            InitializeComponent();

            MainGrid = maingrid;

            // The visitor comes from the cell before this.cell is stored.
            Visitor = cell.Visitor;

            this.cell = cell;

            parentwindow = parent;


            // Messages for this cell are composed in this window's editor.
            this.cell.Editor = this.Rtb_EditZone;
            this.cell.parentwindow = parent;


            parentwindow.OnPush += new DefaultEvent(parentwindow_OnPush);
            parentwindow.OnHideAllPop += new DefaultEvent(parentwindow_OnHideAllPop);
            parentwindow.OnSetSendHotKey += new DefaultEvent(parentwindow_OnSetSendHotKey);

            // AppendCell clears CellGrid first, so the grid holds only this cell.
            AppendCell(cell);

            //初始化聊天工具按钮间的关系
            this.ChatToolBar1.maingrid = maingrid;

            // The toolbar gets each popup and its panel so its toggle buttons can open them, and
            // the panels get a back-reference to the toolbar.
            this.ChatToolBar1.Pop_Face = this.Pop_ChatFace;
            this.ChatToolBar1.Panel_Face = this.FacePanel;
            this.ChatToolBar1.Panel_Face.Editor = this.Rtb_EditZone;

            this.ChatToolBar1.Pop_Transfer = this.Pop_ChatTransfer;
            this.ChatToolBar1.Panel_Transfer = this.ChatTransferPanel;
            // The transfer panel gets the visitor only here; the Visitor setter does not update
            // it.
            this.ChatToolBar1.Panel_Transfer.Visitor = cell.Visitor;//访客信息渲染
            this.ChatToolBar1.Panel_Transfer.ChatToolBar = this.ChatToolBar1;

            this.ChatToolBar1.Pop_GeneralWords = this.Pop_KnowledgeItems;
            this.ChatToolBar1.Panel_GeneralWords = this.KnowledgeItemsPanel;
            this.ChatToolBar1.Panel_GeneralWords.ChatToolBar = this.ChatToolBar1;

            this.ChatToolBar1.EditGrid = this.EditGrid;
            this.ChatToolBar1.GridSplitter = this.GS_Vertical;
            this.ChatToolBar1.PopWin = this;

            // A file picked in the toolbar is sent through MainGrid.SendFile for this cell.
            this.ChatToolBar1.OnSelectedUploadFile += new DefaultEvent(ChatToolBar1_OnSelectedUploadFile);

            UpdateCurrentVisitorInfo(Visitor);

            SetTitleImage();
            SetTitleText();
            SetSendHotKey();
        }

        public LCPopChatWindow(LCCellChatWinDow cell, LCServiceMainGrid_New maingrid, LiveChat.Entities.TestVisitor visitor)
        {
        }

        private void parentwindow_OnHideAllPop(object sender, DefaultEventArgs e)
        {
            HideAllPop();
        }

        /// <summary>
        /// Runs only when the parent, MainGrid and cell are all set. It resets the face toggle,
        /// then resets the transfer and knowledge-item toggles, each followed by its matching
        /// Switch_ call on that popup and panel.
        /// </summary>
        private void HideAllPop()
        {
            if (parentwindow != null && MainGrid != null && cell != null)
            {
                MainGrid.ResetFaceToggleButton(ChatToolBar1);

                MainGrid.ResetChatTransferToggleButton(false, ChatToolBar1);
                MainGrid.Switch_ChatTransferPanel(true, ChatToolBar1.Pop_Transfer, ChatToolBar1.Panel_Transfer);

                MainGrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar1);
                MainGrid.Switch_KnowledgeItemsPanel(true, ChatToolBar1.Pop_GeneralWords, ChatToolBar1.Panel_GeneralWords);
            }
        }

        void ChatToolBar1_OnSelectedUploadFile(object sender, DefaultEventArgs e)
        {
            MainGrid.SendFile(e, cell);
        }

        void parentwindow_OnPush(object sender, DefaultEventArgs e)
        {
            PushIndependentWin();
        }
        /// <summary>
        /// 响应监听的设置发送消息快捷键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void parentwindow_OnSetSendHotKey(object sender, DefaultEventArgs e)
        {
            SetSendHotKey();
        }

        /// <summary>
        /// The cell is removed from CellGrid before MainGrid.PushIndependentCell runs, because a
        /// WPF element can have only one parent panel. The removal happens even when the guard
        /// below fails.
        /// </summary>
        private void PushIndependentWin()
        {
            RemoveCellFromParent();

            if (parentwindow != null && MainGrid != null && cell != null)
            {
                MainGrid.PushIndependentCell(cell, parentwindow);
            }
        }

        /// <summary>
        /// 将会话单元添加到容器中
        /// </summary>
        /// <param name="cell"></param>
        private void AppendCell(LCCellChatWinDow cell)
        {
            this.CellGrid.Children.Clear();
            this.CellGrid.Children.Add(cell);
        }

        public void UpdateFrameSettings()
        {
            if (_customFrame != null)
            {
                // The new thread only posts work back to the dispatcher. The template lookup
                // therefore runs on the UI thread at ContextIdle priority, after work queued at
                // higher priority.
                new Thread(() =>
                {
                    UpdateFrameBehavior();
                }).Start();
            }
        }

        public void UpdateFrameBehavior()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate
            {
                // Because of the "as" cast, contentborder becomes null when the part is missing or
                // is not a Border.
                contentborder = _customFrame.Template.FindName("RCContentBorder", _customFrame) as Border;                                                                    
            }));
        }

        /// <summary>
        /// Copies the current resources into a fresh dictionary and merges the skin loaded from the
        /// relative pack URI. Replacing Resources as a whole makes dynamic resource references
        /// resolve again. Keys already in this.Resources win over the same keys in the merged skin.
        /// </summary>
        private void UpdateFrameAppearance(string strResourceFile)
        {
            ResourceDictionary rd = new ResourceDictionary();
            foreach (DictionaryEntry de in this.Resources)
                rd[de.Key] = de.Value; 
            Uri uri = new Uri(strResourceFile, UriKind.Relative);
            ResourceDictionary skin = Application.LoadComponent(uri) as ResourceDictionary;
            rd.MergedDictionaries.Add(skin);
            this.Resources = rd;
        }

        /// <summary>
        /// For example, color "Blue" yields
        /// "/LiveChat.UserControls;component/Themes/resFrameStyleLCPopChatWindow_Blue.xaml", a
        /// relative URI in the form UpdateFrameAppearance expects.
        /// </summary>
        public string GetResourceDictionaryFileName(string color)
        {
            string FILENAME = "/LiveChat.UserControls;component/Themes/resFrameStyleLCPopChatWindow_{0}.xaml";
            return string.Format(FILENAME, color);
        }

        /// <summary>
        /// 该函数调用重新初始化语言包中的文本
        /// </summary>
        public void RefreshForLanguage()
        {
            // Re-runs the same language setup the constructor does, so the text follows the
            // current setting.
            this.InitLanguage();
        }

        /// <summary>
        /// 根据设定的语音信息初始化界面文本
        /// </summary>
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// 根据索引的Key值获得显示的文本信息
        /// </summary>
        /// <param name="key">索引人的信息的Key值</param>
        /// <returns>返回值</returns>
        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        #region Pop菜单的鼠标移动事件监听
        /// <summary>
        /// These handlers keep each panel's mouse-over flag true only while the pointer is inside
        /// its popup.
        /// </summary>
        private void Pop_ChatTransfer_MouseEnter(object sender, MouseEventArgs e)
        {
            ChatToolBar1.Panel_Transfer.IsMouseOverChatTransferPanel = true;
        }

        private void Pop_ChatTransfer_MouseLeave(object sender, MouseEventArgs e)
        {
            ChatToolBar1.Panel_Transfer.IsMouseOverChatTransferPanel = false;
        }

        private void Pop_KnowledgeItems_MouseEnter(object sender, MouseEventArgs e)
        {
            ChatToolBar1.Panel_GeneralWords.IsMouseOverKnowledgeItemsPanel = true;
        }

        private void Pop_KnowledgeItems_MouseLeave(object sender, MouseEventArgs e)
        {
            ChatToolBar1.Panel_GeneralWords.IsMouseOverKnowledgeItemsPanel = false;
        }
        #endregion Pop菜单的鼠标移动事件监听

        #region 发送文本框的按键响应事件
        private void Chk_SendAll_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void Chk_SendAll_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void Chk_SendAll_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Btn_Send_Click(object sender, RoutedEventArgs e)
        {
            // Sends the editor content for this cell, the same path as the Enter or Ctrl+Enter
            // key.
            MainGrid.SendMessage(Rtb_EditZone, cell);
        }

        /// <summary>
        /// 响应发送当前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bmi_sendcurrent_Click(object sender, RoutedEventArgs e)
        {
            if (MainGrid != null)
            {
                // Passes 0 here and 1 in bmi_sendall_Click, along with the clicked menu item.
                MainGrid.SetSendHotKey(0, sender);
            }
        }

        private void bmi_sendall_Click(object sender, RoutedEventArgs e)
        {
            if (MainGrid != null)
            {
                MainGrid.SetSendHotKey(1, sender);
            }
        }

        private void bmi_sendunselect_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 监听发消息的文本框的文本变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rtb_EditZone_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag is consumed once after a paste. In Enter-to-send mode AcceptsReturn goes
            // back to false, so Enter sends again instead of inserting a break.
            if (MainGrid.IsAcceptsReturnChangeOnPaste)
            {
                MainGrid.IsAcceptsReturnChangeOnPaste = false;

                if (!UseCTRL)
                {
                    this.Rtb_EditZone.RichTextBox.AcceptsReturn = false;
                }
            }

            bool CanSend = true;

            // Send is enabled only while the chat is open and the document has at least one block.
            Btn_Send.IsEnabled = Cell.IsChatEnded == false
            && CanSend != false
            && Rtb_EditZone.m_RTB.Document.Blocks.Count > 0;
        }

        private void Rtb_EditZone_KeyDown(object sender, KeyEventArgs e)
        {
            // After the chat has ended, keys get default editing only: no sending and no typing
            // prompts.
            if (Cell.IsChatEnded)
            {
                return;
            }

            if (UseCTRL)
            {
                Rtb_EditZone.RichTextBox.AcceptsReturn = true;

                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Return)
                {
                    MainGrid.SendMessageUseCtrl_Enter(Rtb_EditZone, cell);

                    // After a send, allowprompting is set so the next ordinary keystroke calls
                    // SendInputPrompting once.
                    MainGrid.allowprompting = true;
                    return;
                }

                // Only the first key after a send calls SendInputPrompting, because the flag is
                // cleared here. Every non-send key sets cancelpromting.
                if (MainGrid.allowprompting)
                {
                    MainGrid.SendInputPrompting();
                    MainGrid.allowprompting = false;
                }

                MainGrid.cancelpromting = true;
            }
            else
            {
                Rtb_EditZone.RichTextBox.AcceptsReturn = false;

                // Checked before the plain Return test, so Ctrl+Enter never sends in this mode.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Return)
                {
                    Run emptyRun = new Run("\n");
                    Paragraph paragraph = new Paragraph(emptyRun);
                    paragraph.LineHeight = 0.5;
                    paragraph.Margin = new Thickness(0, 0, 0, 0);
                    paragraph.Padding = new Thickness(0, 0, 0, 0);
                    // Removing the only run leaves an empty paragraph with half line height and no
                    // margin or padding.
                    paragraph.Inlines.Remove(paragraph.Inlines.LastInline);

                    this.Rtb_EditZone.RichTextBox.Document.Blocks.Add(paragraph);
                    // Layout is updated first so the new block exists before the caret moves to
                    // its end. Handled stays false, so the key continues its routing.
                    this.Rtb_EditZone.RichTextBox.UpdateLayout();
                    this.Rtb_EditZone.RichTextBox.CaretPosition = this.Rtb_EditZone.RichTextBox.Document.Blocks.LastBlock.ContentEnd;
                    e.Handled = false;

                    return;
                }

                // This matches Return with any modifier other than Control alone, so Shift+Enter
                // also sends.
                if (e.Key == Key.Return)
                {
                    MainGrid.SendMessageUseEnter(Rtb_EditZone, cell);

                    MainGrid.allowprompting = true;
                    return;
                }

                if (MainGrid.allowprompting)
                {
                    MainGrid.SendInputPrompting();
                    MainGrid.allowprompting = false;
                }

                MainGrid.cancelpromting = true;
            }
        }
        #endregion 发送文本框的按键响应事件

        #region 配置文件设置
        /// <summary>
        /// 监听配置文件子菜单项的选中和监听我方消息发送按键的事件
        /// </summary>
        public void SetSendHotKey()
        {
            // The boolean result becomes UseCTRL, which chooses the branch used in
            // Rtb_EditZone_KeyDown.
            UseCTRL = MainGrid.GetSendMessageHotkey(bmi_sendall, bmi_sendcurrent);
        }
        #endregion 配置文件设置

        /// <summary>
        /// 刷新该会话界面的Toolbar，功能按钮是否可用
        /// </summary>
        public void RefreshToolbar()
        {
            try
            { 
                // The first two toolbar flags follow whether the chat is open, and the last two
                // are always true. An exception, for example from a null Cell, is logged and not
                // rethrown.
                bool CanSend = Cell.IsChatEnded == false;

                this.ChatToolBar1.SetButtonStyle(CanSend, CanSend, true, true);
                Btn_Send.IsEnabled = CanSend;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "RefreshToolbar");
            }
        }

        /// <summary>
        /// 移除容器中的会话单元
        /// </summary>
        private void RemoveCellFromParent()
        {
            this.CellGrid.Children.Remove(cell);
        }

        /// <summary>
        /// 实时刷新访客会话的实时信息 
        /// </summary>
        /// <param name="currentvisitor"></param>
        public void UpdateCurrentVisitorInfo(LiveChat.Entities.TestVisitor currentvisitor)
        {
            // Looks the visitor up again by id, so the info panel gets the stored record and not
            // the instance passed in. Nothing happens if the lookup returns null or MainGrid is
            // unset.
            LiveChat.Entities.TestVisitor visitor = currentvisitor != null ? LiveChat.Entities.LCUser.FindVisitorById(currentvisitor.VisitorId) : null;

            if (visitor != null && MainGrid != null)
            {
                this.Cur_VisitorInfo.InitVisitorInfo(visitor, MainGrid, this);
            }
        }

        /// <summary>
        /// 设置窗口的标题栏图标
        /// </summary>
        public void SetTitleImage()
        {
            // Title image and text are handled by the parent window; without a parent these calls
            // do nothing.
            if (parentwindow != null)
            {
                parentwindow.SetTitleImage();
            }
        }

        /// <summary>
        /// 设置独立窗口的标题栏文本
        /// </summary>
        public void SetTitleText()
        {
            if (parentwindow != null)
            {
                parentwindow.SetTitleText();
            }
        }

        /// <summary>
        /// 将鼠标的焦点定位在编辑框上
        /// </summary>
        public void FocusEditor()
        {
            try
            {
                if (Rtb_EditZone != null)
                {
                    // Focuses the inner m_RTB rich text box; any exception is logged.
                    Rtb_EditZone.m_RTB.Focus();
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "FocusEditor");
            }
        }
    }
}
