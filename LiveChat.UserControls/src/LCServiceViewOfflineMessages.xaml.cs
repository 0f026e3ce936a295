/*
 * A WPF control that shows the signed-in service user's offline messages in a paged ListView, with
 * a detail and reply panel for one selected message and menu actions to close or delete messages.
 * Page requests go out through ServiceMainGrid.LC_GetOfflineMessages. The rows come back through
 * BindData(DataSet), which decorates them, caches the set in LCUser.ServiceOfflineMessages and
 * recomputes the paging controls. Replying is guarded by a server lock: selecting a single
 * unreplied message sends a lock request, and a LockSucceed result on the static
 * OnReceivedOfflineMessageLockResult event opens the reply controls with their buttons enabled.
 * Cancel, reply, close, selection changes and loss of focus each send unlock requests. PageSize,
 * CurrentPage, RecordCount and PageCount are shared paging state read and written by the fetch,
 * bind and navigation methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using LiveChat.Entities;
using System.Data;
using System.Threading;
using System.Text.RegularExpressions;
using LiveChat.CustomControls;
using System.ServiceModel;

namespace LiveChat.UserControls
{
    /// <summary>
    /// Interaction logic for LCServiceViewOfflineMessages.xaml
    /// </summary>
    public partial class LCServiceViewOfflineMessages : UserControl
    {
        /// <summary>
        /// Maps AutoUserId to UserName for the Servername column. Init fills it from
        /// LCUser.UsersList, and when ids repeat the first name seen is kept.
        /// </summary>
        private Dictionary<Int32, String> UserDict = new Dictionary<int, string>();
        /// <summary>
        /// Owning grid used for server requests, localized strings and alert boxes. Almost every
        /// method dereferences it, so it must be set through the second constructor or by
        /// assignment before data is bound.
        /// </summary>
        public LCServiceMainGrid_New ServiceMainGrid;
        /// <summary>
        /// Rows per page, 10 until it is overwritten from the Tag of the selected Cb_PageSize item.
        /// </summary>
        public int PageSize = 10;
        /// <summary>
        /// One-based page number. BindPageInfo and ChangeSystemLogPage clamp it to PageCount, so it
        /// becomes 0 when there are no pages.
        /// </summary>
        public int CurrentPage = 1;
        /// <summary>
        /// Total number of records across all pages, used by BindPageInfo to compute PageCount. It
        /// is only set to zero in this class.
        /// </summary>
        public int RecordCount = 0;
        /// <summary>
        /// Number of pages, the ceiling of RecordCount divided by PageSize, computed in
        /// BindPageInfo.
        /// </summary>
        public int PageCount = 0;
        /// <summary>
        /// Static, so one list is shared by every instance. GetGridUIElement clears and refills it
        /// on each bind.
        /// </summary>
        private static List<FrameworkElement> MyTList = new List<FrameworkElement>();
        public Dictionary<Guid, int> ReplayFormList = new Dictionary<Guid, int>();
        public LCServiceSubWindow ReplyWindow;
        /// <summary>
        /// The delete and selection handlers look up rows in this set, not in
        /// LCUser.ServiceOfflineMessages. It is only read in this class.
        /// </summary>
        public DataSet dataSet;
        /// <summary>
        /// Starts true. Init clears it when the user's PowerId lacks the bit with value 2, and
        /// nothing here sets it back.
        /// </summary>
        private bool HasReplyPower = true;
        /// <summary>
        /// Set by the selection handler: true when a single unreplied message was selected with
        /// full permissions. ShowMessageDetail reads it to choose between a lock request and a
        /// read-only view.
        /// </summary>
        public bool ToReply = false;
        /// <summary>
        /// Set by ShowMessageDetail. ReplyOfflineMessage does nothing unless it is false.
        /// </summary>
        private bool HasReplied = false;
        /// <summary>
        /// Id of the message shown in the reply panel. It is read by BindData(), the cancel button
        /// and ReplyOfflineMessage.
        /// </summary>
        public Guid MessageId;
        public DataRow MessageDataRow;

        /// <summary>
        /// Delegates to the owning grid, so it throws if ServiceMainGrid is not set.
        /// </summary>
        private string GetDynamicString(string key)
        {
            return ServiceMainGrid.GetDynamicString(key);
        }

        /// <summary>
        /// Leaves ServiceMainGrid null, so the field must be assigned before the lock-result
        /// handler or the data methods run.
        /// </summary>
        public LCServiceViewOfflineMessages()
        {
            InitializeComponent();
            UserMessageProcessor.OnReceivedOfflineMessageLockResult += new MessageEvent(UserMessageProcessor_OnReceivedOfflineMessageLockResult);
        }

        public LCServiceViewOfflineMessages(LCServiceMainGrid_New maingrid)
        {
            InitializeComponent();
            ServiceMainGrid = maingrid;
            UserMessageProcessor.OnReceivedOfflineMessageLockResult += new MessageEvent(UserMessageProcessor_OnReceivedOfflineMessageLockResult);
        }

        /// <summary>
        /// Hides the visitor card, the reply box and both buttons, then moves focus to the hidden
        /// card.
        /// </summary>
        public void InitBottoms()
        {
            gb_visitorcard.Visibility = Visibility.Collapsed;
            gb_replycontent.Visibility = Visibility.Collapsed;
            Btn_Reply.Visibility = Visibility.Collapsed;
            Btn_Cancel.Visibility = Visibility.Collapsed;

            gb_visitorcard.Focus();
        }

        /// <summary>
        /// MyParams is expected to be an object array whose first entry is the result kind and
        /// whose second entry is a message id in GUID text form. The id is parsed before the
        /// switch, so every result needs a valid GUID. Only LockSucceed opens the reply controls,
        /// with Reply and Cancel enabled. The other known kinds show a localized alert, and unknown
        /// kinds are ignored.
        /// </summary>
        void UserMessageProcessor_OnReceivedOfflineMessageLockResult(object sender, MessageEventArgs e)
        {
            string type = ((object[])e.MyParams)[0].ToString();
            Guid messageid = new Guid(((object[])e.MyParams)[1].ToString());
            switch (type)
            {
                case "LockSucceed":
                    ShowReplyWindow(messageid,true);
                    break;
                case "LockError":
                    ServiceMainGrid.ShowAlertBox(ServiceMainGrid.GetDynamicString("S_Str_LockError"));
                    break;
                case "Locked":
                    ServiceMainGrid.ShowAlertBox(ServiceMainGrid.GetDynamicString("S_Str_OfflineMsgLocked"));
                    break;
                case "UnlockSucceed":
                    ServiceMainGrid.ShowAlertBox(ServiceMainGrid.GetDynamicString("S_Str_UnLockSucceed"));
                    break;
                case "UnlockError":
                    ServiceMainGrid.ShowAlertBox(ServiceMainGrid.GetDynamicString("S_Str_UnLockFailed"));
                    break;
            }
        }

        /// <summary>
        /// Selects the first page size, then re-attaches the selection handler. Removing it before
        /// adding keeps a single subscription however often Init runs, which matters because
        /// RefreshData calls Init on every refresh.
        /// </summary>
        public void Init()
        {
            this.Cb_PageSize.SelectedIndex = 0;
            Cb_PageSize.SelectionChanged -= new SelectionChangedEventHandler(Cb_PageSize_SelectionChanged);
            Cb_PageSize.SelectionChanged += new SelectionChangedEventHandler(Cb_PageSize_SelectionChanged);

            // Without a signed-in user, the permission check and the user-name table are both
            // skipped.
            if (LCUser.User == null)
                return;
            // A bitwise test: a PowerId of 3 or 2 keeps reply power, while 1 or 4 clears it.
            if ((LCUser.User.PowerId & 2) != 2)
                HasReplyPower = false;

            if (LCUser.UsersList == null)
                return;
            // Select() with no filter returns every row of the users table.
            DataRow[] Users = LCUser.UsersList.Select();
            foreach (DataRow user in Users)
            {
                // Skips ids already present, so a repeated AutoUserId neither throws nor replaces
                // the stored name.
                if (!UserDict.ContainsKey(Convert.ToInt32(user["AutoUserId"])))
                    UserDict.Add(Convert.ToInt32(user["AutoUserId"]), user["UserName"].ToString());
            }
        }

        /// <summary>
        /// Queued at ContextIdle, so it runs after pending input and layout work. It resets to page
        /// 1 with the selected page size and raises the grid's RebindOfflineMessage flag before
        /// requesting that page. This call shows no rows; BindData(DataSet) is the method that
        /// displays a page.
        /// </summary>
        public void RefreshData()
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                this.Init();

                //check pagesize
                ComboBoxItem cbItem = (ComboBoxItem)Cb_PageSize.SelectedItem;
                if (cbItem != null)
                {
                    this.PageSize = int.Parse(cbItem.Tag.ToString());
                    this.CurrentPage = 1;
                    ServiceMainGrid.RebindOfflineMessage = true;
                }

                ServiceMainGrid.LC_GetOfflineMessages(LCUser.CompanyId, LCUser.AutoUserId, this.PageSize, this.CurrentPage);
            }));
        }

        /// <summary>
        /// Requests the given page at ContextIdle without touching CurrentPage, PageSize or the
        /// rebind flag, so callers set those first.
        /// </summary>
        private void Get_OfflineMessagesData(int pagesize, int currentpage)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                ServiceMainGrid.LC_GetOfflineMessages(LCUser.CompanyId, LCUser.AutoUserId, pagesize, currentpage);
            }));
        }

        /// <summary>
        /// Deferred to ContextIdle. A non-empty first table is cached in
        /// LCUser.ServiceOfflineMessages, which GetDataById and BindData() later search by
        /// MessageId. The two display columns are added here, and adding a column that already
        /// exists throws, so each call expects a DataSet that has not been bound before. An empty
        /// or missing set clears the list but leaves the previous cache in place.
        /// </summary>
        public void BindData(DataSet ds)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    LCUser.ServiceOfflineMessages = ds;

                    DataTable data = ds.Tables[0];

                    data.Columns.Add("Close", typeof(string));
                    data.Columns.Add("Servername", typeof(string));

                    if (data != null && data.Rows.Count > 0)
                    {
                        for (int i = 0; i < data.Rows.Count; i++)
                        {
                            DataRow row = data.Rows[i];

                            // Derives the Close label. Empty reply text with replied "True" gives
                            // the Closed string. Empty reply text with "False" gives the Unclosed
                            // string. Any row with reply text gets an empty label, which the
                            // selection handler also treats as closed. Boolean columns print as
                            // "True" or "False", hence the lowercase comparison.
                            if (row["replycontent"].ToString().Trim().ToLower() == "" &&
                                row["replied"].ToString().Trim().ToLower() == "true")
                            {
                                row["Close"] = ServiceMainGrid.GetDynamicString("S_Str_Closed");
                            }
                            else if (row["replycontent"].ToString().Trim().ToLower() == "" &&
                                row["replied"].ToString().Trim().ToLower() == "false")
                            {
                                row["Close"] = ServiceMainGrid.GetDynamicString("S_Str_UnClosed");
                            }
                            else
                            {
                                row["Close"] = "";
                            }
                            // Content is stored HTML-encoded, so it is decoded in place for
                            // display.
                            row["Content"] = HTMLDeCodeOther(row["Content"].ToString().Trim());

                            // A DBNull id prints as an empty string and is skipped, as is the
                            // literal text NULL. Ids that are 0 or unknown get an empty name.
                            if (row["AutoUserId"].ToString().Trim() != "" && row["AutoUserId"].ToString().Trim() != "NULL")
                                row["Servername"] = CommonClass.GetLanguageStringForRead(GetUserName(Convert.ToInt32(row["AutoUserId"].ToString().Trim())), System.Threading.Thread.CurrentThread.CurrentCulture.ToString());
                        }
                    }

                    // Columns are fixed at 200 before the rebind and switched back to automatic
                    // (NaN) after it, so WPF re-measures them against the new rows instead of
                    // keeping widths from the old page.
                    SetColumnZero();
                    // Clearing DataContext first forces a rebind even when the same view object is
                    // assigned again.
                    this.LV_OfflineMessages.DataContext = null;
                    this.LV_OfflineMessages.DataContext = data.DefaultView;
                    this.LV_OfflineMessages.UpdateLayout();
                    this.LV_OfflineMessages.Items.Refresh();
                    // Runs after the rows are set so the page label and navigation state match the
                    // new page.
                    BindPageInfo();
                    if (LV_OfflineMessages.Items.Count > 0)
                        LV_OfflineMessages.ScrollIntoView(LV_OfflineMessages.Items[0]);

                    LV_OfflineMessages.UpdateLayout();
                    LV_OfflineMessages.Items.Refresh();
                    SetColumnAuto();
                    // Runs after layout so row containers exist when ContentPresenters are
                    // collected.
                    GetGridUIElement();
                }
                else
                {
                    // No rows: the count is reset, the label shows page 0 of 0, and delete and
                    // close are disabled because nothing can be selected.
                    RecordCount = 0;
                    Lb_PageCount.Content = string.Format(ServiceMainGrid.GetDynamicString("S_Lb_PageCount"), 0, 0);
                    this.LV_OfflineMessages.DataContext = null;
                    this.LV_OfflineMessages.UpdateLayout();
                    GetGridUIElement();

                    this.Menu_Delete.IsEnabled = false;
                    this.Menu_Close.IsEnabled = false;
                }
            }));
        }

        /// <summary>
        /// Returns an empty string for 0 or an id not in UserDict, never null.
        /// </summary>
        private string GetUserName(int uid)
        {
            if (uid == 0)
                return String.Empty;

            if (UserDict.ContainsKey(uid))
                return UserDict[uid];
            else
                return String.Empty;
        }

        /// <summary>
        /// Ceiling division. For example, RecordCount 23 and PageSize 10 give a remainder of 3, so
        /// PageCount is 23 / 10 + 1 = 3. RecordCount 20 gives exactly 2, and 0 gives 0.
        /// </summary>
        private void BindPageInfo()
        {
            if (RecordCount % PageSize == 0)
                PageCount = RecordCount / PageSize;
            else
                PageCount = RecordCount / PageSize + 1;

            if (RecordCount != 0 && PageCount == 0) PageCount = 1;

            // Keeps the current page in range after the total shrinks. With PageCount 0 it becomes
            // 0 and SetPage disables all four links.
            if (CurrentPage > PageCount) CurrentPage = PageCount;
            SetPage(CurrentPage);
        }

        /// <summary>
        /// Enables all links, then disables First and Prev on page 1 and Next and Last on the last
        /// page. For example, with PageCount 3, page 1 leaves only Next and Last on, page 3 only
        /// First and Prev, and page 2 all four.
        /// </summary>
        private void SetPage(int i)
        {
            Lb_PageCount.Content = string.Format(ServiceMainGrid.GetDynamicString("S_Lb_PageCount"), i, PageCount);
            SetOfflineMessagesPageing(true);

            if (i != 1 && PageCount > 0)
            {
                Lb_First.IsEnabled = true;
                Lb_First.Cursor = Cursors.Hand;
                Lb_Prev.IsEnabled = true;
                Lb_Prev.Cursor = Cursors.Hand;
            }
            else
            {
                Lb_First.IsEnabled = false;
                Lb_First.Cursor = Cursors.None;
                Lb_Prev.IsEnabled = false;
                Lb_Prev.Cursor = Cursors.None;
            }
            if (i != PageCount && PageCount > 0)
            {
                Lb_Next.IsEnabled = true;
                Lb_Next.Cursor = Cursors.Hand;
                Lb_Last.IsEnabled = true;
                Lb_Last.Cursor = Cursors.Hand;
            }
            else
            {
                Lb_Next.IsEnabled = false;
                Lb_Next.Cursor = Cursors.None;
                Lb_Last.IsEnabled = false;
                Lb_Last.Cursor = Cursors.None;
            }
        }

        /// <summary>
        /// Sets all four navigation links at once. SetPage uses it as a baseline, and
        /// ChangeSystemLogPage uses it to block clicks while a page loads.
        /// </summary>
        private void SetOfflineMessagesPageing(bool enable)
        {
            Lb_First.IsEnabled = enable;
            Lb_Prev.IsEnabled = enable;
            Lb_Next.IsEnabled = enable;
            Lb_Last.IsEnabled = enable;
        }

        /// <summary>
        /// Disables navigation until the next bind re-enables it through SetPage, then clamps the
        /// target page. For example, Next on page 3 of 3 asks for 4, which is clamped back to 3.
        /// Values of 0 or less become 1, but a PageCount of 0 still ends at 0.
        /// </summary>
        private void ChangeSystemLogPage(int page)
        {
            SetOfflineMessagesPageing(false);
            if (page <= 0)
            {
                page = 1;
            }
            if (page > PageCount)
            {
                page = PageCount;
            }

            CurrentPage = page;
            Get_OfflineMessagesData(this.PageSize, this.CurrentPage);
        }

        #region Bind Styles

        //for grid control style
        public void GetGridUIElement()
        {
            // Rows that are virtualized and not yet realized have no container and are skipped, so
            // only visible rows contribute ContentPresenters.
            MyTList.Clear();
            for (int i = 0; i < LV_OfflineMessages.Items.Count; i++)
            {
                ListViewItem myLvi = LV_OfflineMessages.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                if (myLvi != null)
                    GetFrameworkElementByName1<ContentPresenter>(myLvi, MyTList);
            }
        }

        //This function will find and store all UIElements which are exactly of the type passed in T.
        private static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList) where T : FrameworkElement
        {
            // Depth-first walk over the visual tree. It matches the exact type only, not
            // subclasses, and does not descend into a matched element.
            FrameworkElement ChildElement = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
            {
                ChildElement = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (ChildElement != null && ChildElement.GetType() == typeof(T))
                {
                    TemplateList.Add(ChildElement);
                    continue;
                }
                else if (ChildElement != null)
                    GetFrameworkElementByName1<T>(ChildElement, TemplateList);
            }
        }

        /// <summary>
        /// Walks parents from the hit element up to listVw, so the element must lie inside listVw
        /// or GetParent eventually yields null. A Border is kept only if it is named bdrIdx.
        /// Because every ListViewItem met replaces lvItem, the outermost one wins. Returns whether
        /// a ListViewItem was found.
        /// </summary>
        private static bool FindBorderAndListViewItem(DependencyObject elementUnderCursor, ListView listVw,
            out Border border, out ListViewItem lvItem)
        {
            border = null;
            lvItem = null;

            for (DependencyObject obj = elementUnderCursor; obj != listVw; obj = VisualTreeHelper.GetParent(obj))
            {
                if (border == null && obj is Border)
                {
                    border = obj as Border;
                    if (border.Name != "bdrIdx")
                        border = null;
                }
                else if (obj is ListViewItem)
                {
                    lvItem = obj as ListViewItem;
                }
            }

            return (lvItem != null);
        }

        //get currentMessageId from listview 
        private Guid GetCurrentId()
        {
            try
            {
                int index = LV_OfflineMessages.SelectedIndex;
                if (index > -1)
                {
                    ListViewItem lvi = LV_OfflineMessages.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
                    if (lvi != null)
                    {
                        DataRowView row = lvi.Content as DataRowView;
                        Guid messageid;

                        try
                        {
                            if (row["MessageId"] != null)
                            {
                                messageid = new Guid(row["MessageId"].ToString());
                                return messageid;
                            }
                            else
                                return Guid.Empty;

                        }
                        catch (System.Exception)
                        {
                            return Guid.Empty;
                        }
                    }
                }
                else
                    return Guid.Empty;
            }
            catch (System.Exception ex)
            {
                //write to log
                UserErrorLog.Log(ex, "OfflineMessages");
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Joins the MessageIds of selected, realized rows with a pipe, for example "id1|id2", and
        /// returns an empty string while containers are still being generated.
        /// </summary>
        private string GetSelectedRowsId()
        {
            string ids = "";
            for (int i = 0; i < LV_OfflineMessages.Items.Count; i++)
            {
                ListViewItem lvi = GetListViewItem(i, LV_OfflineMessages);
                if (lvi != null)
                {
                    if (lvi.IsSelected)
                    {
                        DataRowView row = lvi.Content as DataRowView;
                        ids = ids + row["MessageId"].ToString() + "|";
                    }
                }
            }
            return ids.TrimEnd('|');
        }

        /// <summary>
        /// Same as GetSelectedRowsId but also deselects each row it collects, so the list is left
        /// with no selection.
        /// </summary>
        private string GetSelectedRowsIdLeave()
        {
            string ids = "";
            for (int i = 0; i < LV_OfflineMessages.Items.Count; i++)
            {
                ListViewItem lvi = GetListViewItem(i, LV_OfflineMessages);
                if (lvi != null)
                {
                    if (lvi.IsSelected)
                    {
                        DataRowView row = lvi.Content as DataRowView;
                        lvi.IsSelected = false;
                        ids = ids + row["MessageId"].ToString() + "|";
                    }
                }
            }
            return ids.TrimEnd('|');
        }

        /// <summary>
        /// Sends an unlock request for every realized row, selected or not, while collecting the
        /// selected ids. The selection handler relies on this to release earlier locks before it
        /// requests a lock for the new selection.
        /// </summary>
        private string GetSelectedRowsIdReply()
        {
            string ids = "";

            DataRowView row = null;
            for (int i = 0; i < LV_OfflineMessages.Items.Count; i++)
            {
                ListViewItem lvi = GetListViewItem(i, LV_OfflineMessages);
                if (lvi != null)
                {
                    row = lvi.Content as DataRowView;

                    if (lvi.IsSelected)
                        ids = ids + row["MessageId"].ToString() + "|";

                    ServiceMainGrid.LC_ProcessOfflineMessageLocker(new Guid(row["MessageId"].ToString()), false);
                }
            }
            return ids.TrimEnd('|');
        }

        /// <summary>
        /// Returns null unless the generator has finished creating containers, which guards the
        /// loops above against a partly generated list.
        /// </summary>
        private ListViewItem GetListViewItem(int index, ListView listView)
        {
            if (listView.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return null;

            return listView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        private DataRow GetCurrentData()
        {
            return GetDataById(GetCurrentId());
        }
        /// <summary>
        /// Searches the cached LCUser.ServiceOfflineMessages, not the dataSet field, and returns
        /// the first match. An empty id or an empty cache gives null.
        /// </summary>
        private DataRow GetDataById(Guid id)
        {
            if (id == Guid.Empty)
                return null;
            if (LCUser.ServiceOfflineMessages != null && LCUser.ServiceOfflineMessages.Tables.Count > 0 && LCUser.ServiceOfflineMessages.Tables[0].Rows.Count > 0)
            {
                DataRow[] drs = LCUser.ServiceOfflineMessages.Tables[0].Select("MessageId='" + id.ToString() + "'");
                if (drs != null && drs.Length > 0)
                {
                    return drs[0];
                }
            }
            return null;
        }
        #endregion

        #region Reply
        /// <summary>
        /// Without reply mode or reply power, the message is shown read-only. Otherwise a replied
        /// message opens with its buttons enabled, and an unreplied one only sends a lock request;
        /// the panel then opens when the LockSucceed result arrives.
        /// </summary>
        public void ShowMessageDetail()
        {
            Guid curId = GetCurrentId();
            if (curId != Guid.Empty)
            {
                HasReplied = IsReplied(curId);
                if (!ToReply || !HasReplyPower)
                {
                    ShowReplyWindow(curId,false);
                }
                else
                {
                    if (!HasReplied)   //The message has not been replied.
                    {
                        SendLock(curId);
                    }
                    else
                    {
                        ShowReplyWindow(curId, true);
                    }
                }
            }
        }

        /// <summary>
        /// MessageId is set first because BindData() reads it to find the row to show.
        /// </summary>
        private void ShowReplyWindow(Guid curId,bool allowcontrolenable)
        {
            this.MessageId = curId;
            BindData();

            gb_visitorcard.Visibility = Visibility.Visible;
            gb_replycontent.Visibility = Visibility.Visible;
            Btn_Reply.Visibility = Visibility.Visible;
            Btn_Cancel.Visibility = Visibility.Visible;

            Btn_Reply.IsEnabled = allowcontrolenable;
            Btn_Cancel.IsEnabled = allowcontrolenable;
        }

        /// <summary>
        /// Hides the reply panel until the lock result comes back, so nothing can be typed while
        /// the lock is pending.
        /// </summary>
        private void SendLock(Guid messageid)
        {
            gb_visitorcard.Visibility = Visibility.Collapsed;
            gb_replycontent.Visibility = Visibility.Collapsed;
            Btn_Reply.Visibility = Visibility.Collapsed;
            Btn_Cancel.Visibility = Visibility.Collapsed;

            ServiceMainGrid.LC_ProcessOfflineMessageLocker(messageid, true);
        }

        //check if the offline message is replied.
        private bool IsReplied(Guid messageid)
        {
            // Uses the row of the current list selection through GetCurrentData. A missing row
            // counts as not replied.
            DataRow row = this.GetCurrentData();
            if (row != null)
            {
                if (!Convert.ToBoolean(row["Replied"]))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Resets to page 1 with the selected size and sets the rebind flag, but fetches nothing.
        /// Callers follow it with Get_OfflineMessagesData.
        /// </summary>
        public void UpdateData()
        {
            ComboBoxItem cbItem = (ComboBoxItem)Cb_PageSize.SelectedItem;
            if (cbItem != null)
            {
                this.PageSize = int.Parse(cbItem.Tag.ToString());
                this.CurrentPage = 1;
                ServiceMainGrid.RebindOfflineMessage = true;
            }
        }

        /// <summary>
        /// Shows a success alert whenever the reply window reports an update.
        /// </summary>
        void ReplyWindow_OnUpdate(object sender, DefaultEventArgs e)
        {
            ServiceMainGrid.ShowAlertBox(ServiceMainGrid.GetDynamicString("S_Str_OperationSucceed"));
        }
        #endregion

        #region Events
        private void PART_HeaderGripper_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Stops columns other than the one headed ID from being dragged narrower than 40.
            foreach (GridViewColumn col in GV_OfflineMessages.Columns)
            {
                if (col.Width <= 40 && col.Header.ToString() != "ID")
                {
                    col.Width = 40;
                }
            }
        }

        private void Cb_PageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deferred to ContextIdle so the new SelectedItem has settled. A page-size change
            // always restarts at page 1.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                ComboBoxItem cbItem = (ComboBoxItem)Cb_PageSize.SelectedItem;
                if (cbItem != null)
                {
                    this.PageSize = int.Parse(cbItem.Tag.ToString());
                    this.CurrentPage = 1;

                    Get_OfflineMessagesData(this.PageSize, this.CurrentPage);
                }
            }));
            // Marks the event handled so the selection change does not bubble to parent controls.
            e.Handled = true;
        }

        private void Lb_First_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The four links map to page 1, the previous page, the next page and PageCount.
            // ChangeSystemLogPage clamps each target.
            this.ChangeSystemLogPage(1);
        }

        private void Lb_Prev_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ChangeSystemLogPage(CurrentPage - 1);
        }

        private void Lb_Next_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ChangeSystemLogPage(CurrentPage + 1);
        }

        private void Lb_Last_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ChangeSystemLogPage(PageCount);
        }
        private void Btn_ExitPort_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Collects row presenters once the list is first loaded, before any rebind.
        /// </summary>
        private void LV_OfflineMessages_Loaded(object sender, RoutedEventArgs e)
        {
            GetGridUIElement();
        }

        /// <summary>
        /// Needs a non-empty selection and an OK on the confirmation. Each selected id is checked
        /// against the dataSet field: missing ids raise a warning and are left out, and found ids
        /// are joined into an OR filter with quotes doubled. On success the list reloads from page
        /// 1 and the reply panel is hidden.
        /// </summary>
        private void DeleteRows_Click(object sender, RoutedEventArgs e)
        {
            String ids = GetSelectedRowsId();
            string[] Arrayids = ids.Split('|');

            if (ids.Trim() != "")
            {
                TaskDialogResult result = ServiceMainGrid.ShowConfirmBox(ServiceMainGrid.serviceMainWindow, ServiceMainGrid.GetDynamicString("S_Str_SureDelSelItem"), ServiceMainGrid.GetDynamicString("S_Str_SureDelSelItem"), TaskDialogIcon.Info, TaskDialogButton.OKCancel);
                
                if (result != TaskDialogResult.OK)
                    return;

                if (Arrayids != null && Arrayids.Length > 0)
                {
                    string where = "";
                    for (int i = 0; i < Arrayids.Length; i++)
                    {
                        string id = Arrayids[i].ToString().Trim();
                        if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                        {
                            DataRow[] rows = dataSet.Tables[0].Select("MessageId='" + id.ToString() + "'");
                            if (rows.Length == 0)
                            {
                                ServiceMainGrid.ShowAlertBox(GetDynamicString("S_Str_NoSpeOfflineMsg"), GetDynamicString("S_Str_NoSpeOfflineMsg"), AlertType.Warning);
                            }
                            else
                            {
                                where = where + "MessageId='" + id.ToString().Replace("'", "''") + "' or ";
                            }
                        }
                    }
                    // Example: "MessageId='a' or MessageId='b' or " is trimmed to end in "or", the
                    // last two characters are removed, and the remainder is wrapped as "where
                    // (MessageId='a' or MessageId='b')".
                    if (where.Length > 0 && where.Trim().Remove(where.Trim().Length - 2, 2) != "")
                    {
                        where = "where (" + where.Trim().Remove(where.Trim().Length - 2, 2) + ")";
                    }

                    if (ServiceMainGrid.DeleteOfflineMessage(where))
                    {
                        RefreshData();
                        ReaplyContent.Visibility = Visibility.Collapsed;
                        ServiceMainGrid.ShowAlertBox(LCUserLanguage.GetDynamicString("A_DeleteSuccess"));
                    }
                    else
                    {
                        ServiceMainGrid.ShowAlertBox(GetDynamicString("A_Deletefailed"), GetDynamicString("A_Deletefailed"), AlertType.Error);
                    }
                }
            }
            else
            {
                ServiceMainGrid.ShowAlertBox(GetDynamicString("S_Str_SelectNone"), GetDynamicString("S_Str_SelectNone"), AlertType.Error);
            }
        }

        /// <summary>
        /// The hover handlers turn each navigation link blue while the pointer is over it and black
        /// when it leaves.
        /// </summary>
        private void Lb_First_MouseMove(object sender, MouseEventArgs e)
        {
            Lb_First.Foreground = Brushes.Blue;
        }

        private void Lb_First_MouseLeave(object sender, MouseEventArgs e)
        {
            Lb_First.Foreground = Brushes.Black;
        }

        private void Lb_Prev_MouseMove(object sender, MouseEventArgs e)
        {
            Lb_Prev.Foreground = Brushes.Blue;
        }

        private void Lb_Prev_MouseLeave(object sender, MouseEventArgs e)
        {
            Lb_Prev.Foreground = Brushes.Black;
        }

        private void Lb_Next_MouseMove(object sender, MouseEventArgs e)
        {
            Lb_Next.Foreground = Brushes.Blue;
        }

        private void Lb_Next_MouseLeave(object sender, MouseEventArgs e)
        {
            Lb_Next.Foreground = Brushes.Black;
        }

        private void Lb_Last_MouseMove(object sender, MouseEventArgs e)
        {
            Lb_Last.Foreground = Brushes.Blue;
        }

        private void Lb_Last_MouseLeave(object sender, MouseEventArgs e)
        {
            Lb_Last.Foreground = Brushes.Black;
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // The button named OK in this handler performs the reply.
            ReplyOfflineMessage();
        }

        /// <summary>
        /// Clears the typed reply and releases the lock on the shown message.
        /// </summary>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.ResetControls();
            ServiceMainGrid.LC_ProcessOfflineMessageLocker(MessageId, false);
        }

        private void ResetControls()
        {
            this.Tb_ReplyContent.Clear();
            ReaplyContent.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Proceeds only when the message was not already marked replied. The stored reply is
        /// re-read from the server first, and if text exists it is shown read-only, the buttons are
        /// disabled and the page reloads. Otherwise invalid text is rejected before empty text. A
        /// valid reply is sent, the page reloads, the lock is released and the controls are locked.
        /// Exceptions are logged and reported as a reply error.
        /// </summary>
        private void ReplyOfflineMessage()
        {
            try
            {
                if (!HasReplied)
                {
                    //sometimes replied is false in datatable,so we have to double check the replycontent in the database.
                    string replycontent = "";

                    replycontent = ServiceMainGrid.LC_GetOfflineMessagesById(this.MessageId);
                    if (replycontent.Trim() != "")
                    {
                        ServiceMainGrid.ShowAlertBox(LCUserLanguage.GetDynamicString("Exception_ReplyError"));
                        Tb_ReplyContent.Text = replycontent;
                        Btn_Reply.IsEnabled = false;
                        Btn_Cancel.IsEnabled = false;

                        UpdateData();
                        this.Get_OfflineMessagesData(PageSize, CurrentPage);

                        Tb_ReplyContent.IsReadOnly = true;
                        return;
                    }

                    if (CommonClass.ContainInvalidText(this.Tb_ReplyContent.Text))
                    {
                        ServiceMainGrid.ShowAlertBox(LCUserLanguage.GetDynamicString("S_Str_ContainInvalidText"));
                        this.Tb_ReplyContent.Focus();
                    }
                    else if (String.IsNullOrEmpty(this.Tb_ReplyContent.Text) || this.Tb_ReplyContent.Text.Trim() == "")
                    {
                        ServiceMainGrid.ShowAlertBox(LCUserLanguage.GetDynamicString("S_Str_CannotReplyEmpty"));
                        this.Tb_ReplyContent.Focus();
                    }
                    else
                    {
                        // The reply is sent before the unlock request, so the lock is held until
                        // the reply has gone out.
                        LCUser.Send(MessageClass.OfflineMessage_ReplyMessage(LCUser.CompanyId, LCUser.AutoUserId, this.MessageId, this.Tb_ReplyContent.Text.Trim()));
                        UpdateData();
                        this.Get_OfflineMessagesData(PageSize, CurrentPage);

                        ServiceMainGrid.LC_ProcessOfflineMessageLocker(this.MessageId, false);
                        ServiceMainGrid.ShowAlertBox(LCUserLanguage.GetDynamicString("S_Str_ReplySucceed"));

                        Btn_Reply.IsEnabled = false;
                        Btn_Cancel.IsEnabled = false;

                        this.Tb_ReplyContent.IsReadOnly = true;
                        ReaplyContent.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (System.Exception ex)
            {
                //write to log
                UserErrorLog.Log(ex, "ReplyOfflineMessage");
                ServiceMainGrid.ShowAlertBox(LCUserLanguage.GetDynamicString("Exception_ReplyError"));
            }
        }

        /// <summary>
        /// Fills the message and reply boxes from the cached set, using MessageId. It alerts and
        /// returns when the cache is missing or the id has no row, and logs any exception under
        /// BindData.
        /// </summary>
        public void BindData()
        {
            try
            {
                if (LCUser.ServiceOfflineMessages == null || LCUser.ServiceOfflineMessages.Tables.Count == 0)
                {
                    this.ServiceMainGrid.ShowAlertBox(LCUserLanguage.GetDynamicString("S_Str_NoOfflineMsgData"));
                    return;
                }
                DataRow[] rows = LCUser.ServiceOfflineMessages.Tables[0].Select("MessageId='" + this.MessageId.ToString() + "'");
                if (rows == null || rows.Length == 0)
                {
                    this.ServiceMainGrid.ShowAlertBox(LCUserLanguage.GetDynamicString("S_Str_NoSpeOfflineMsg"));
                    return;
                }
                this.MessageDataRow = rows[0];

                string messagecontent = this.MessageDataRow["Content"].ToString();

                this.Tb_MessageContent.Text = messagecontent;
                this.Tb_ReplyContent.Text = this.MessageDataRow["ReplyContent"].ToString();
            }
            catch (System.Exception ex)
            {
                UserErrorLog.Log(ex, "BindData");
            }
        }

        //Auxiliary functions
        private string HTMLDeCodeOther(string str)
        {
            if (str.Length == 0)
            {
                return "";
            }
            String amp = "&amp;";
            String lt = "&lt;";
            String gt = "&gt;";
            String nbsp = "&nbsp;";
            String apos = "&#39;";
            String quot = "&quot;";
            string br = "<br>";
            string BR = "<BR>";

            string C = str;
            C = Regex.Replace(C, lt, "<");
            C = Regex.Replace(C, gt, ">");
            C = Regex.Replace(C, nbsp, " ");
            C = Regex.Replace(C, apos, "'");
            C = Regex.Replace(C, quot, "\"");
            C = Regex.Replace(C, amp, "&");

            C = Regex.Replace(C, br, "\n");
            C = Regex.Replace(C, BR, "\n");

            return C;
        }
        #endregion

        private void LV_OfflineMessages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unlocks every realized row before deciding anything, so any lock from the previous
            // selection is released.
            String ids = GetSelectedRowsIdReply();
            string[] Arrayids = ids.Split('|');

            if (ids.Trim() != "")
            {
                if (Arrayids != null && Arrayids.Length > 0)
                {
                    // Several selected rows allow delete but not close or reply, so the reply
                    // panel is hidden.
                    if (Arrayids.Length > 1)
                    {
                        ReaplyContent.Visibility = Visibility.Collapsed;
                        Menu_Delete.IsEnabled = true;
                        Menu_Close.IsEnabled = false;
                    }
                    else
                    {
                        //show the reply control;
                        ReaplyContent.Visibility = Visibility.Visible;

                        Tb_ReplyContent.IsReadOnly = false;

                        Btn_Reply.Visibility = Visibility.Visible;
                        Btn_Cancel.Visibility = Visibility.Visible;

                        Btn_Cancel.IsEnabled = true;
                        Btn_Reply.IsEnabled = true;

                        for (int i = 0; i < Arrayids.Length; i++)
                        {
                            string id = Arrayids[i].ToString().Trim();
                            if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                            {
                                DataRow[] rows = dataSet.Tables[0].Select("MessageId='" + id.ToString() + "'");
                                if (rows != null && rows.Length > 0)
                                {
                                    // Full handling needs PowerId to contain both the 1 and 2
                                    // bits, and this line assumes LCUser.User is not null. An
                                    // unreplied row sets reply mode and requests a lock; a replied
                                    // row opens read-only.
                                    if ((LCUser.User.PowerId & 3) == 3)
                                    {
                                        Menu_Delete.IsEnabled = true;
                                        Menu_Close.IsEnabled = true;

                                        DataRow row = rows[0];
                                        if (!Convert.ToBoolean(row["Replied"]))
                                        {
                                            ToReply = true;
                                            SendLock(new Guid(id.ToString()));
                                        }
                                        else
                                        {
                                            ToReply = false;
                                            Tb_ReplyContent.IsReadOnly = true;

                                            Btn_Cancel.IsEnabled = true;
                                            Btn_Reply.IsEnabled = true;

                                            ShowReplyWindow(new Guid(id.ToString()),true);
                                        }
                                        // A Closed label, or an empty label (the row already has
                                        // reply text), disables Close and the reply controls
                                        // regardless of the branch above.
                                        if (row["Close"].ToString().Trim() == GetDynamicString("S_Str_Closed") || row["Close"].ToString().Trim() == "")
                                        {
                                            Menu_Close.IsEnabled = false;

                                            Tb_ReplyContent.IsReadOnly = true;
                                            Btn_Cancel.IsEnabled = false;
                                            Btn_Reply.IsEnabled = false;
                                        }
                                    }
                                    else
                                    {
                                        // Without both permission bits, the message is shown
                                        // read-only and the menus stay disabled.
                                        Tb_ReplyContent.IsReadOnly = true;
                                        Menu_Delete.IsEnabled = false;
                                        Menu_Close.IsEnabled = false;
                                        ShowReplyWindow(new Guid(id.ToString()), false);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // An empty selection changes nothing except releasing the locks above.
            e.Handled = true;
        }

        private void SetClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {

            // Asks for confirmation before reading the selection. Only the first selected id is
            // acted on.
            TaskDialogResult result = ServiceMainGrid.ShowConfirmBox(ServiceMainGrid.serviceMainWindow, ServiceMainGrid.GetDynamicString("S_Str_SureCloseOfflineMsg"), ServiceMainGrid.GetDynamicString("S_Str_SureCloseOfflineMsg"), TaskDialogIcon.Info, TaskDialogButton.OKCancel);

            if (result != TaskDialogResult.OK)
                return;

            String ids = GetSelectedRowsId();
            string[] Arrayids = ids.Split('|');

            if (ids.Trim() != "" && Arrayids != null && Arrayids.Length > 0)
            {
                string replycontent = "";

                // The server copy is checked so a message that has been answered in the meantime
                // is shown instead of closed.
                replycontent = ServiceMainGrid.LC_GetOfflineMessagesById(new Guid(Arrayids[0].ToString()));
                if (replycontent.Trim() != "")
                {
                    ServiceMainGrid.ShowAlertBox(ServiceMainGrid.GetDynamicString("S_OfflineMessage_NotClose"));
                    Tb_ReplyContent.Text = replycontent;
                    Btn_Reply.IsEnabled = false;
                    Btn_Cancel.IsEnabled = false;

                    UpdateData();
                    this.Get_OfflineMessagesData(PageSize, CurrentPage);

                    Tb_ReplyContent.IsReadOnly = true;
                    return;
                }

                // The close is sent as a reply whose content is the text CLOSE. The lock is then
                // released and the list reloads from page 1.
                LCUser.Send(MessageClass.OfflineMessage_ReplyMessage(LCUser.CompanyId, LCUser.AutoUserId, new Guid(Arrayids[0].ToString()), "CLOSE"));
                UpdateData();
                ServiceMainGrid.LC_ProcessOfflineMessageLocker(new Guid(Arrayids[0].ToString()), false);
                this.RefreshData();
                Tb_ReplyContent.IsReadOnly = true;
                Btn_Cancel.IsEnabled = false;
                Btn_Reply.IsEnabled = false;

            }
        }

        public void RefreshForLanguage()
        {
            // Refetches the current page so BindData rebuilds the localized Close labels and page
            // text.
            this.Get_OfflineMessagesData(this.PageSize, this.CurrentPage);
        }

        /// <summary>
        /// Fixed widths set before rebinding, later cleared by SetColumnAuto.
        /// </summary>
        public void SetColumnZero()
        {
            visitorname.Width = 200;
            visitoremail.Width = 200;
            servername.Width = 200;
        }

        public void SetColumnAuto()
        {
            // NaN width makes GridView size the columns to their content.
            visitorname.SetValue(GridViewColumn.WidthProperty, Double.NaN);
            visitoremail.SetValue(GridViewColumn.WidthProperty, Double.NaN);
            servername.SetValue(GridViewColumn.WidthProperty, Double.NaN);
        }

        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            // LostFocus bubbles up from child controls, so the handler waits until keyboard focus
            // has left the whole control.
            if (this.IsKeyboardFocusWithin)
                return;
            // Clears the selection and unlocks every selected message, so no lock is held once the
            // user moves away.
            String ids = GetSelectedRowsIdLeave();
            string[] Arrayids = ids.Split('|');

            if (ids.Trim() != "")
            {
                if (Arrayids != null && Arrayids.Length > 0)
                {
                    for (int i = 0; i < Arrayids.Length; i++)
                    {
                        string id = Arrayids[i].ToString().Trim();
                        ServiceMainGrid.LC_ProcessOfflineMessageLocker(new Guid(id.ToString()), false);
                    }
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The reply panel starts hidden until a single message is selected.
            ReaplyContent.Visibility = Visibility.Collapsed;
        }

        private void SL_Lb_Refreshofflinemessages_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Reloads page 1 with the current page size.
            this.UpdateData();
            this.Get_OfflineMessagesData(PageSize, CurrentPage);
        }
    }
}
