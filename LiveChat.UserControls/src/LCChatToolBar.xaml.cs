/*
 * Implements a chat toolbar control whose buttons forward their clicks and toggle changes to a
 * hosting chat grid (maingrid), with an optional pop-up chat window (PopWin) deciding which
 * window, visitor or overload is used. The host fills the public fields after construction: the
 * grid, the pop-up window, the popups and panels for faces, transfer and knowledge items, and the
 * edit grid with its splitter. Most handlers do nothing while maingrid is null. SetButtonStyle
 * enables or disables groups of buttons and dims the image inside each one, which it finds by
 * walking the visual tree. The robot button and the visitor-info toggle keep their state in
 * isRobotCheck and IsInfoPanelVisible.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LiveChat.Entities;
using LiveChat.CustomControls;
using MSWinApplication = System.Windows.Forms.Application;
using Microsoft.Win32;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 聊天操作工具栏。
    /// </summary>
    public partial class LCChatToolBar : UserControl
    {
        #region 字段
        /// <容器聊天主窗口>
        public LCServiceMainGrid_New maingrid;
        /// <弹出聊天主窗口>
        public LCPopChatWindowMainGrid popmaingrid;
        /// <知识库按钮>
        public ToggleButton KnowledgeBaseButton;
        /// <发送文件事件>
        public event DefaultEvent OnSelectedUploadFile;
        /// <summary>
        /// The three column fields are filled in the constructor; the popups, panels, edit grid,
        /// splitter and PopWin are never assigned in this class and are left to the host. Whether
        /// PopWin is null decides pop-up versus main-grid behaviour in several handlers.
        /// </summary>
        public ColumnDefinition BtnCol_ScreenSnap;
        public ColumnDefinition BtnCol_FileTransfer;
        public ColumnDefinition BtnCol_Robet;
        public Popup Pop_Face;
        public LCServiceChatFacePanel Panel_Face;
        public Popup Pop_Transfer;
        public LCServiceChatTransferPanel Panel_Transfer;
        public Popup Pop_GeneralWords;
        public LCServiceKnowledgeItemsPanel Panel_GeneralWords;
        public Grid EditGrid;
        public GridSplitter GridSplitter;
        public LCPopChatWindow PopWin;
        /// <访客信息展开标志>
        /// true表示处于展开状态，false表示关闭状态
        public bool IsInfoPanelVisible = true;
        /// <智能按钮点击判断标志>
        /// true表示判断已打开机器人，false表示判断机器人已关闭
        public bool isRobotCheck = true;
        #endregion
        #region 构造函数
        public LCChatToolBar()
        {
            // InitializeComponent must run before the assignments below, because the XAML-named
            // elements such as Btn_KnowledgeBase and ColDef_ScreenSnap are still null until it has
            // built the tree.
            InitializeComponent();
            // Exposes XAML-named elements through public fields, so code outside this class can
            // reach the knowledge-base button and the button columns.
            this.KnowledgeBaseButton = this.Btn_KnowledgeBase;
            BtnCol_ScreenSnap = ColDef_ScreenSnap;
            BtnCol_FileTransfer = ColDef_FileTransfer;
            BtnCol_Robet = ColDef_Robet;
        }
        #endregion

        /// <summary>
        /// 获取当前LCChatToolBar所属的窗口。
        /// </summary>
        /// <returns></returns>
        public Window GetMyWindow()
        {
            // Stays null if the lookup below throws, so callers can receive null.
            Window w = null;
            try
            {
                // In pop-up mode the owner is the pop-up cell's parent window; otherwise it is the
                // main grid's service window. If PopWin and maingrid are both null, the resulting
                // exception is logged and null is returned.
                w = (PopWin != null) ? PopWin.Cell.parentwindow : maingrid.serviceMainWindow;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "GetMyWindow 获得 LCChatToolBar 所属窗口");
            }
            return w;
        }

        #region 访客信息

        /// <summary>
        /// 隐藏访客信息
        /// </summary>
        public void HideVisitorInfoButton()
        {
            // A MaxWidth of 0 collapses the visitor-info column whatever its Width, which hides
            // the button without removing it from the tree.
            ColDef_VisitorInfo.MaxWidth = 0;
        }

        /// <summary>
        /// 显示访客信息
        /// </summary>
        public void ShowVisitorInfoButton()
        {
            // Restores the cap to 76, the room the visitor-info button is given when it is shown.
            ColDef_VisitorInfo.MaxWidth = 76;
        }
        #endregion

        #region 工具栏按钮

        /// <summary>
        /// 加入黑名单
        /// </summary>
        private void AddToBlackList()
        {
            #region 弹出聊天窗口
            // Pop-up mode blacklists only the pop-up's visitor and passes the owning window from
            // GetMyWindow; the main-grid overload below is called without a window.
            if (PopWin != null && PopWin.Visitor != null)
            {
                if (PopWin.Visitor != null)
                {
                    maingrid.AddToBlackList(PopWin.Visitor, GetMyWindow());
                }
            }
            #endregion
            #region 聊天客户面板
            else if (maingrid != null)
            {
                // Refreshes CurrentVisitorsList from the split cells before it is read, so the
                // count reflects the cells now open.
                maingrid.GetCurrentVisitorsFromCells();
                // A non-empty list means several cells (group chat), and every visitor in it is
                // blacklisted; only when it is empty does the single CurrentVisitor get used.
                if (maingrid.CurrentVisitorsList.Count > 0)
                {   //群聊
                    foreach (TestVisitor v in maingrid.CurrentVisitorsList)
                    {
                        maingrid.AddToBlackList(v);
                    }
                }
                else if (maingrid.CurrentVisitor != null)
                {   //单聊
                    maingrid.AddToBlackList(maingrid.CurrentVisitor);
                }
            }
            #endregion
        }

        /// <summary>
        /// 展开访客信息
        /// </summary>
        private void ShowInfoPanel(Grid editgrid, GridSplitter gridsplitter)
        {
            // The definitions are cleared before adding, so the grid always ends with exactly
            // three columns and three rows, however often the toggle fires.
            editgrid.ColumnDefinitions.Clear();
            editgrid.RowDefinitions.Clear();
            editgrid.ColumnDefinitions.Add(new ColumnDefinition() { Name = "NewColumn0", MinWidth = 260 });
            editgrid.ColumnDefinitions.Add(new ColumnDefinition() { Name = "NewColumn1", Width = new GridLength(5) });
            // The only difference from HideInfoPanel: the third column, which holds visitor info,
            // is 229 wide here and 0 there. The first column keeps a minimum of 260.
            editgrid.ColumnDefinitions.Add(new ColumnDefinition() { Name = "NewColumn2", Width = new GridLength(229) });
            editgrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow1", Height = new GridLength(24) });
            editgrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRowCK", Height = new GridLength(15)});
            editgrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow2" });

            // The splitter sits in the 5-wide middle column across rows 1 and 2, and the toolbar
            // itself takes row 0 across all three columns.
            gridsplitter.SetValue(Grid.ColumnProperty, 1);
            gridsplitter.SetValue(Grid.RowProperty, 1);
            gridsplitter.SetValue(Grid.RowSpanProperty, 2);
            gridsplitter.HorizontalAlignment = HorizontalAlignment.Right;
            this.SetValue(Grid.RowProperty, 0);
            this.SetValue(Grid.ColumnSpanProperty, 3);

            // Records the state so other code can tell whether the info column is open.
            IsInfoPanelVisible = true;
        }

        /// <summary>
        /// 收起访客信息
        /// </summary>
        public void HideInfoPanel(Grid editgrid, GridSplitter gridsplitter)
        {
            editgrid.ColumnDefinitions.Clear();
            editgrid.RowDefinitions.Clear();
            editgrid.ColumnDefinitions.Add(new ColumnDefinition() { Name = "NewColumn0", MinWidth = 260 });
            editgrid.ColumnDefinitions.Add(new ColumnDefinition() { Name = "NewColumn1", Width = new GridLength(5) });
            // Width 0 collapses the visitor-info column while keeping the layout the same as
            // ShowInfoPanel, so switching back only changes this width.
            editgrid.ColumnDefinitions.Add(new ColumnDefinition() { Name = "NewColumn2", Width = new GridLength(0) });
            editgrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow1", Height = new GridLength(24) });
            editgrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRowCK", Height = new GridLength(15)});
            editgrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow2" });

            gridsplitter.SetValue(Grid.ColumnProperty, 1);
            gridsplitter.SetValue(Grid.RowProperty, 1);
            gridsplitter.SetValue(Grid.RowSpanProperty, 2);
            gridsplitter.HorizontalAlignment = HorizontalAlignment.Right;
            this.SetValue(Grid.RowProperty, 0);
            this.SetValue(Grid.ColumnSpanProperty, 3);

            IsInfoPanelVisible = false;
        }

        /// <summary>
        /// 显示/隐藏访客信息面板按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_VisitorinfoChat_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 屏幕截图按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ScreenSnap_Click(object sender, RoutedEventArgs e)
        {
            // Without a pop-up window the clip is started for the main grid; with one, the pop-up
            // is passed to the overload. Both paths need maingrid.
            if (PopWin == null)
            {
                if (maingrid != null)
                {
                    maingrid.StartScreenClip();
                }
            }
            else
            {
                if (maingrid != null)
                {
                    maingrid.StartScreenClip(this.PopWin);
                }
            }
        }

        /// <summary>
        /// 窗口拆分按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_SplitWindow_Click(object sender, RoutedEventArgs e)
        {
            if (maingrid != null)
            {
                // Splitting is delegated wholly to the main grid; the toolbar only forwards the
                // click.
                maingrid.SplitChatWindowIntoCells();
            }
        }

        /// <summary>
        /// 表情按钮-打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ChatFace_Checked(object sender, RoutedEventArgs e)
        {
            if (maingrid != null)
            {
                // Checked passes false and Unchecked passes true to Switch_FacePanel, along with
                // this toolbar's own popup and panel. The transfer and knowledge-item buttons use
                // the same pairing.
                maingrid.Switch_FacePanel(false, this.Pop_Face, this.Panel_Face);
            }
        }

        /// <summary>
        /// 表情按钮-关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ChatFace_Unchecked(object sender, RoutedEventArgs e)
        {
            if (maingrid != null)
            {
                maingrid.Switch_FacePanel(true, this.Pop_Face, this.Panel_Face);
            }
        }

        /// <summary>
        /// 更多功能按钮-打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ChatTransfer_Checked(object sender, RoutedEventArgs e)
        {
            if (maingrid != null)
            {
                // Uses this toolbar's Pop_Transfer and Panel_Transfer, so each toolbar instance
                // drives its own popup.
                maingrid.Switch_ChatTransferPanel(false, this.Pop_Transfer, this.Panel_Transfer);
            }
        }

        /// <summary>
        /// 更多功能按钮-关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ChatTransfer_Unchecked(object sender, RoutedEventArgs e)
        {
            if (maingrid != null)
            {
                maingrid.Switch_ChatTransferPanel(true, this.Pop_Transfer, this.Panel_Transfer);
            }
        }

        private string GetFileAbsoluteUrl(string file)
        {
            // Builds a path beside the running executable by cutting the module path at its last
            // backslash and appending the file name. For example, an executable at
            // D:\Tools\app.exe with file "a.txt" gives D:\Tools\a.txt.
            string result = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            result = result.Substring(0, result.LastIndexOf("\\"));
            return result + "\\" + file;
        }

        /// <summary>
        /// 机器人按钮-打开
        /// </summary>
        /// <param name="sendre"></param>
        /// <param name="e"></param>
        private void Btn_Robot_Checked(object sendre, RoutedEventArgs e)
        {            
        }

        /// <summary>
        /// 机器人按钮-关闭
        /// </summary>
        /// <param name="sendre"></param>
        /// <param name="e"></param>
        private void Btn_Robot_Unchecked(object sendre, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 访客信息按钮-打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_VisitorinfoChat_Checked(object sender, RoutedEventArgs e)
        {
            // The layout is rebuilt only when the grid, edit grid and splitter are all set, while
            // the pop-up flag below is updated on its own, so pop-up mode records the state even
            // without an edit grid.
            if (maingrid != null && this.EditGrid != null  && this.GridSplitter!=null)
            {
                ShowInfoPanel(this.EditGrid,this.GridSplitter);
            }
            if(PopWin!=null)
            {
                PopWin.IsIVinfoDisplay = true;
            }

        }

        /// <summary>
        /// 访客信息按钮-关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_VisitorinfoChat_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirrors the Checked handler: the info column is collapsed first, then the pop-up
            // window is told that visitor info is not displayed.
            if (maingrid != null && this.EditGrid != null && this.GridSplitter != null)
            {
                HideInfoPanel(this.EditGrid, this.GridSplitter);
            }
            if (PopWin != null)
            {
                PopWin.IsIVinfoDisplay = false;
            }
        }

        /// <summary>
        /// 上传文件按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_SendFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A single-file dialog from Microsoft.Win32 whose filter text comes from the
                // grid's dynamic strings; if maingrid is null, that lookup throws and the
                // exception is caught and logged before any dialog appears.
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Multiselect = false;
                dlg.Filter = maingrid.GetDynamicString("S_SendFile_Filter");
                bool? result = dlg.ShowDialog();
                // ShowDialog returns a nullable bool, so only an explicit true (the user
                // confirmed) goes on; cancel or close does nothing.
                if (result.HasValue && result.Value)
                {
                    if(!string.IsNullOrEmpty(dlg.FileName))
                    {
                        // The chosen path is not uploaded here; it is wrapped in DefaultEventArgs
                        // and handed to OnSelectedUploadFile subscribers. With no subscriber the
                        // choice is dropped.
                        if (this.OnSelectedUploadFile != null)
                        {
                            DefaultEventArgs param = new DefaultEventArgs(dlg.FileName);
                            this.OnSelectedUploadFile(this, param);
                        }
                    }
                    else
                    {
                        // A confirmed dialog with an empty file name shows a failure alert, using
                        // the same dynamic string as both message and title.
                        maingrid.ShowAlertBox(
                            maingrid.GetDynamicString("S_SendFile_NewFile"),
                            maingrid.GetDynamicString("S_SendFile_NewFile"), AlertType.Failure);
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "Btn_SendFile_Click");
            }
        }

        /// <summary>
        /// 黑名单按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_AddBlackList_Click(object sender, RoutedEventArgs e)
        {
            AddToBlackList();
        }

        #endregion

        private void Btn_Sound_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void Btn_Sound_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        #region 设置界面按钮
        /// <summary>
        /// 设置界面按钮
        /// </summary>
        /// <param name="ChatButtonEnable">聊天按钮</param>
        /// <param name="TranButtonEnable">转接按钮</param>
        /// <param name="BlacklistButtonEnable">黑名单按钮</param>
        /// <param name="VisitorButtonEnable">访客信息按钮</param>
        public void SetButtonStyle(Boolean ChatButtonEnable, Boolean TranButtonEnable, Boolean BlacklistButtonEnable, Boolean VisitorButtonEnable)
        {
            // BeginInvoke queues the work on the control's dispatcher and returns at once, so this
            // can be called from any thread. At ContextIdle priority it runs after pending layout
            // and render work, so the button templates have been expanded and their images can be
            // found.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                // Disabled buttons have their inner image dimmed to half opacity; enabled ones are
                // restored to 1.
                double disableOpacity = 0.5;
                #region 聊天按钮
                // The chat flag governs four buttons: face, screen snap, send file and split
                // window. Transfer, blacklist and visitor-info each have their own flag.
                Btn_ChatFace.IsEnabled = ChatButtonEnable;

                // Finds the first Image inside the button's visual tree; a button whose template
                // holds no Image returns null and only has IsEnabled changed.
                Image img_Btn_ChatFace = GetFrameworkElementByName<Image>(Btn_ChatFace);
                if (img_Btn_ChatFace != null)
                {
                    img_Btn_ChatFace.Opacity = (ChatButtonEnable) ? 1 : disableOpacity;
                }

                //截屏按钮：
                Btn_ScreenSnap.IsEnabled = ChatButtonEnable;

                Image img_Btn_ScreenSnap = GetFrameworkElementByName<Image>(Btn_ScreenSnap);
                if (img_Btn_ScreenSnap != null)
                {
                    img_Btn_ScreenSnap.Opacity = (ChatButtonEnable) ? 1 : disableOpacity;
                }

                //文件上传按钮：
                Btn_SendFile.IsEnabled = ChatButtonEnable;
                Image img_Btn_SendFile = GetFrameworkElementByName<Image>(Btn_SendFile);
                if (img_Btn_SendFile != null)
                {
                    img_Btn_SendFile.Opacity = (ChatButtonEnable) ? 1 : disableOpacity;
                }

                //窗口拆分按钮：
                Btn_SplitWindow.IsEnabled = ChatButtonEnable;
                Image img_Btn_SplitWindow = GetFrameworkElementByName<Image>(Btn_SplitWindow);
                if (img_Btn_SplitWindow != null)
                {
                    img_Btn_SplitWindow.Opacity = (ChatButtonEnable) ? 1 : disableOpacity;
                }


                #endregion

                #region 转接按钮
                //转接按钮：
                Btn_ChatTransfer.IsEnabled = TranButtonEnable;
                Image img_Btn_ChatTransfer = GetFrameworkElementByName<Image>(Btn_ChatTransfer);
                if (img_Btn_ChatTransfer != null)
                {
                    img_Btn_ChatTransfer.Opacity = (TranButtonEnable) ? 1 : disableOpacity;
                }
                #endregion

                #region 黑名单按钮
                //黑名单按钮：
                Btn_AddBlackList.IsEnabled = BlacklistButtonEnable;
                Image img_Btn_AddBlackList = GetFrameworkElementByName<Image>(Btn_AddBlackList);
                if (img_Btn_AddBlackList != null)
                {
                    img_Btn_AddBlackList.Opacity = (BlacklistButtonEnable) ? 1 : disableOpacity;
                }
                #endregion

                #region 访客按钮

                //访客信息按钮：
                Btn_VisitorinfoChat.IsEnabled = VisitorButtonEnable;
                Image img_Btn_VisitorinfoChat = GetFrameworkElementByName<Image>(Btn_VisitorinfoChat);
                if (img_Btn_VisitorinfoChat != null)
                {
                    img_Btn_VisitorinfoChat.Opacity = (VisitorButtonEnable) ? 1 : disableOpacity;
                }
                #endregion

            }));
        }

        #endregion

        #region 查找控件

         /// <summary>
        /// 通过类型查询控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="referenceElement"></param>
        /// <returns></returns>

        private T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
        {
            // Depth-first search: each child is tested for an exact type match (subclasses do not
            // match), and a child that fails is searched recursively before its next sibling, so
            // the first match in pre-order wins.
            FrameworkElement child = null;
            // An element with no visual children, for example one whose template has not been
            // applied, skips the loop and returns null.
            int childrenCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(referenceElement);
            for (int i = 0; i < childrenCount; i++)
            {
                child = System.Windows.Media.VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (child != null && child.GetType() == typeof(T))
                {
                    break;
                }
                else if (child != null)
                {
                    // The result of the subtree search replaces child, and the loop stops as soon
                    // as that result has exactly type T.
                    child = GetFrameworkElementByName<T>(child);
                    if (child != null && child.GetType() == typeof(T))
                    {
                        break;
                    }
                }
            }
            return child as T;
        }

        /// <summary>
        /// 通过name查询控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="referenceElement"></param>
        /// <param name="name"></param>
        /// <returns></returns>

        private T GetFrameworkElementByName<T>(FrameworkElement referenceElement, string name) where T : FrameworkElement
        {
            // Same depth-first walk as the type-only overload, but a direct child must also have
            // the requested Name to match.
            FrameworkElement child = null;
            int childrenCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(referenceElement);
            for (int i = 0; i < childrenCount; i++)
            {
                child = System.Windows.Media.VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (child != null && child.GetType() == typeof(T) && child.Name == name)
                {
                    break;
                }
                else if (child != null)
                {
                    child = GetFrameworkElementByName<T>(child, name);
                    if (child != null && child.GetType() == typeof(T))
                    {
                        break;
                    }
                }
            }
            return (child as T);
        }
       
        #endregion
        
        #region  知识库
        /// <summary>
        /// 知识库面板打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_KnowledgeItems_Checked(object sender, RoutedEventArgs e)
        {
            if (maingrid != null)
            {
                // Opens the knowledge-item popup with this toolbar's Pop_GeneralWords and
                // Panel_GeneralWords, using the same false-on-open convention as the face panel.
                maingrid.Switch_KnowledgeItemsPanel(false, this.Pop_GeneralWords, this.Panel_GeneralWords);
                
            }
        }

        /// <summary>
        /// 知识库面板关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_KnowledgeItems_Unchecked(object sender, RoutedEventArgs e)
        {
            if (maingrid != null)
            {
                maingrid.Switch_KnowledgeItemsPanel(true, this.Pop_GeneralWords, this.Panel_GeneralWords);
            
            }
        }
        #endregion

        #region 编辑区控件
        /// <summary>
        /// 获取编辑区Grid，当前始终返回null
        /// </summary>
        /// <returns></returns>
        private Grid GetEditGrid()
        {
            // Both lookups return a null local; callers get null whether or not the try block is
            // entered.
            Grid editgrid = null;
            try
            {
               return editgrid;
            }
            catch
            {
               return editgrid;
            }               
        }

        /// <summary>
        /// 获取GridSplitter，当前始终返回null
        /// </summary>
        /// <returns></returns>
        private GridSplitter GetSpliter()
        {
            GridSplitter gridSplitter = null;
            return gridSplitter;
        }
        #endregion

        private void Btn_Robot_Click(object sender, RoutedEventArgs e)
        {
            if(maingrid!=null)
            {
                // isRobotCheck holds the action of the next click: true turns auto mode on, false
                // turns it off, and the flag is flipped after each click. For example, the first
                // click sets isAuto true, calls RefreshRobotButton(true), then leaves the flag
                // false; the second click sets isAuto false, calls RefreshRobotButton(false), then
                // sets it back to true.
                if (isRobotCheck)
                {
                    maingrid.isAuto = true;
                    // When no knowledge data set is loaded, the main grid's own toolbar knowledge
                    // button is checked. Setting IsChecked raises its Checked event, which opens
                    // that toolbar's knowledge-item popup.
                    if (LCUser.ServiceKnowledgeDataSet == null)
                    {
                        maingrid.ChatToolBar1.KnowledgeBaseButton.IsChecked = true;
                    }                 
                    // The value passed is the flag before it is flipped, so RefreshRobotButton
                    // receives true when auto mode has just been switched on.
                    maingrid.RefreshRobotButton(isRobotCheck);
                    isRobotCheck = false;
                }
                else
                {
                    maingrid.isAuto = false;
                    maingrid.RefreshRobotButton(isRobotCheck);
                    isRobotCheck = true;
                }              
            }
        }
    }
}
