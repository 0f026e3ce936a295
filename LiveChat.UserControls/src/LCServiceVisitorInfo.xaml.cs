/*
 * Shows one visitor's card, visit history and chat history in a three-tab panel, and lets the
 * agent edit and save the card. Init resets the one-shot bind flags, clears the fields and calls
 * InitTab, which always loads the card first because both history tabs query by the card's id;
 * each later tab switch calls InitTab again. The BindTag flags keep a tab from reloading until a
 * page change, page-size change, refresh or save clears its flag. Both history lists page through
 * server data with the same clamp-and-enable scheme. Saving validates the form, copies it into the
 * one-row table built by InitDataSet, sends it through the main grid, then patches cached visitor
 * lists and rebinds the card.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LiveChat.CustomControls;
using LiveChat.Entities;
using System.Text.RegularExpressions;
using System.Windows.Controls.Primitives;
using LiveChat.ToolKit;

namespace LiveChat.UserControls{
    public partial class LCServiceVisitorInfo : UserControl
    {
        #region 成员
        
        /// <summary>
        /// Main grid that supplies every data query used here (card, visit history, chat history,
        /// track), the alert boxes, and the main window and history tab used when a chat is opened.
        /// </summary>
        LCServiceMainGrid_New serviceMainGrid = null;
        /// <summary>
        /// Window hosting this panel: it owns the alert boxes, its title text is rewritten after a
        /// successful save, and Cancel hides it.
        /// </summary>
        public LCServiceChildWindow ParentWindow = null;
        public LCServiceSubWindow ChatHistoryWindow = null;
        /// <summary>
        /// Email the card was looked up with. It goes to the save call next to the edited account
        /// text, and after a successful save it is replaced by the saved account.
        /// </summary>
        string strEmail = "";
        /// <summary>
        /// VisitorEntity is the visitor passed to Init: its email finds the card and its id is used
        /// for the track view, the saved row and the cached visitor lists. VisitorCardEntity is the
        /// card found by BindInfoData; it stays null when the visitor has no email or the lookup
        /// returns nothing, and then both history tabs show empty 0/0 paging.
        /// </summary>
        TestVisitor VisitorEntity;
        TestVisitorCard VisitorCardEntity;

        /// <summary>
        /// One-shot guards for card, visit history and chat history, in that order. A binder
        /// returns at once while its flag is true, so repeated tab switches do not query again; any
        /// code that wants fresh data clears the flag before calling the binder.
        /// </summary>
        bool BindTag1 = false;
        bool BindTag2 = false;
        bool BindTag3 = false;
        /// <summary>
        /// One-table dataset that carries the single row sent on save; InitDataSet creates it on
        /// every Init and each save empties it first.
        /// </summary>
        DataSet visitorCardDataSet = null;

        //访客历史纪录
        int VisitHistory_Page = 10;
        /// <summary>
        /// Current page is 1-based and starts at 1 on each Init; the page count is derived in
        /// BindPageVisitorInfo from rowcount, the total row count the server reports through an out
        /// parameter, and the page size above, which defaults to 10.
        /// </summary>
        int VisitHistory_CurrentPage = 1;
        int VisitHistory_PageCount = 1;
        public int rowcount = 0;
        /// <summary>
        /// Last visit-history dataset as fetched and extended with text columns; RefreshForLanguage
        /// rebinds from it without querying again.
        /// </summary>
        DataSet Temp_Vhistory = null;

        //会话历史
        private DataSet temp_chatlogs = null;
        /// <summary>
        /// Chat-history paging mirrors visit history: page size (default 10), 1-based current page,
        /// derived page count and server-reported total. temp_chatlogs above keeps the raw dataset
        /// so BindData can run again on a language change.
        /// </summary>
        int ChatHistory_Page = 10;
        int ChatHistory_CurrentPage = 1;
        int ChatHistory_PageCount = 1;
        public int ChatHistory_rowcount = 0;
        #endregion

        #region 构造函数
        /// <summary>
        /// Both arguments are required: parentwindow owns the alerts and is hidden on Cancel,
        /// servicemaingrid provides all data access. Language resources are applied before
        /// InitializeComponent and again in every Init.
        /// </summary>
        public LCServiceVisitorInfo(LCServiceChildWindow parentwindow, LCServiceMainGrid_New servicemaingrid)
        {
            InitLanguage();
            InitializeComponent();
            ParentWindow = parentwindow;
            serviceMainGrid = servicemaingrid;            
        }
        /// <summary>
        /// 更新界面资源，实现多语言切换
        /// </summary>
        public void InitLanguage()
        {
            // Applies the user's language setting to this control; called from the constructor,
            // from Init and from RefreshForLanguage.
            LCUserLanguage.InitLanguageBySetting(this);
        }
        #endregion

        #region Init
        /// <summary>
        /// 初始化窗口
        /// </summary>
        public void Init(int tabindex, TestVisitor visitor)
        {
            // Prepares the panel for a new visitor and opens tab tabindex. The steps run in a
            // fixed order: fresh save table, tab selection, cleared fields, reset flags and page
            // numbers, then InitTab loads the data. Any exception ends in an error alert instead
            // of propagating to the caller.
            try
            {
                InitLanguage();

                //初始化一个空的DataSet对象，用来存访客基本信息，待保存方法使用
                InitDataSet();
                //tabindex:tabControl的指定项，0:访客基本信息，1:访客历史，2:会话历史
                tabControl1.SelectedIndex = tabindex;

                // Clears all card and custom-slot controls, so that values from the previously
                // shown visitor cannot remain when the new card has fewer custom fields or none.
                ClearInfoData();

                //保证再次单击客户显示页面的时候，数据每次会重新读取
                BindTag1 = false;
                BindTag2 = false;
                BindTag3 = false;

                // The email captured here becomes strEmail and is later handed to the save call as
                // the account the card was opened with.
                VisitorEntity = visitor;
                strEmail = VisitorEntity.VisitorEmail;

                //访客历史纪录，翻页用到的参数初始化
                VisitHistory_CurrentPage = 1;

                //历史纪录，翻页用到的参数初始化
                ChatHistory_CurrentPage = 1;

                //初始化选择的tabControl
                InitTab(tabindex);

                // Selects the first page-size entry of both history lists; the page-size handlers
                // below read the page size from the Tag of the selected item.
                SL_Cb_PageSize.SelectedIndex = 0;
                Cb_PageSize.SelectedIndex = 0;

                Hyperlink log = new Hyperlink();
                log.Cursor = System.Windows.Input.Cursors.Hand;
                log.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ChatHistory_MouseLeftButtonDown);
            }
            catch (Exception ex)
            {
                // Any failure during initialisation is reported with the method name and the
                // localized error texts instead of being rethrown.
                serviceMainGrid.ShowAlertBox(ParentWindow, "LCServiceVisitorInfo", "Init",
                    GetDynamicString("Error_InitControl"), GetDynamicString("Error_InitControl_Desc"), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// 初始化tab
        /// </summary>
        private void InitTab(int tabindex)
        {
            //绑定访客基本信息
            BindInfoData();

            // The card is bound first for every tab because both history binders read
            // VisitorCardEntity's id; tab 0 needs nothing more, and any other index loads only the
            // card.
            switch (tabindex)
            {
                case 1:
                    {
                        BindVisitorHistory(VisitHistory_Page, VisitHistory_CurrentPage);
                        break;
                    }
                case 2:
                    {
                        BindChatLogHistory(ChatHistory_Page, ChatHistory_CurrentPage);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 绑定访客历史纪录
        /// </summary>
        private void BindVisitorHistory(int VisitHistory_Page, int VisitHistory_CurrentPage)
        {
            // Loads one page of the card's visit history into LV_VisitorHistorys and updates the
            // pager; it does nothing while BindTag2 is set. Errors end in an alert.
            try
            {
                //解决多次重复单击导致加载到TabItem中页面中的内容会叠加累积的问题
                if (BindTag2)
                {
                    return;
                }
                BindTag2 = true;
                // The track list is cleared through the dispatcher at ContextIdle priority, so the
                // clear runs after pending higher-priority work, not immediately; a track from an
                // earlier selection is not kept next to a new history page.
                LV_VisitorTrack.Dispatcher.BeginInvoke(
                    DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(
                    delegate()
                    {
                        this.LV_VisitorTrack.DataContext = null;
                    }));
                // With no card there is nothing to query: the cached data and the list are cleared
                // and the pager label shows page 0 of 0.
                if (VisitorCardEntity == null)
                {
                    this.Temp_Vhistory = null;
                    LV_VisitorHistorys.DataContext = null;
                    SL_Lb_PageCount.Content = string.Format(GetDynamicString("M_PageFormat"), 0, 0);
                    return;
                }

                // Requests page VisitHistory_CurrentPage of size VisitHistory_Page; rowcount
                // receives the total number of rows on all pages, which drives the page count.
                DataSet ds = serviceMainGrid.LC_GetVisitorHistory(VisitorCardEntity.VisitorCardId,VisitHistory_Page, VisitHistory_CurrentPage, out rowcount);
                this.Temp_Vhistory = ds;
                if (ds != null)
                {
                    // Text copies of the two time columns are added for display. Adding a column
                    // that already exists throws, which is why RefreshForLanguage checks Contains
                    // before adding them to the cached copy.
                    ds.Tables[0].Columns.Add("CreateTimeTran", typeof(string));
                    ds.Tables[0].Columns.Add("EndTimeTran", typeof(string));
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        dr["CreateTimeTran"] = dr["CreateTime"].ToString();
                        dr["EndTimeTran"] = dr["EndTime"].ToString();
                    }

                    // Newest visits first, but only within the page the server returned; the sort
                    // does not reorder across pages.
                    ds.Tables[0].DefaultView.Sort = "CreateTime desc";

                    // Binding the DefaultView keeps the sort; UpdateLayout and Items.Refresh
                    // regenerate the rows before the list scrolls back to its first item.
                    LV_VisitorHistorys.DataContext = ds.Tables[0].DefaultView;
                    LV_VisitorHistorys.UpdateLayout();
                    LV_VisitorHistorys.Items.Refresh();

                    // Pager is updated only after binding, with the total from the query and the
                    // requested page.
                    BindPageVisitorInfo(rowcount, VisitHistory_Page, VisitHistory_CurrentPage);

                    if (LV_VisitorHistorys.Items.Count > 0)
                    {
                        LV_VisitorHistorys.ScrollIntoView(LV_VisitorHistorys.Items[0]);
                    }
                }
                else
                {
                    // A null dataset leaves an empty list, a 0/0 label and all four pager buttons
                    // disabled.
                    LV_VisitorHistorys.DataContext = null;

                    SL_Lb_PageCount.Content = string.Format(GetDynamicString("M_PageFormat"), 0, 0);
                    SetVisitorHistoryPaging(false);
                }
            }
            catch (Exception ex)
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, "LCServiceVisitorInfo", "BindVisitorHistory",
                    GetDynamicString("Error_VisitHistory_GetData"), GetDynamicString("Error_VisitHistory_GetData_Desc"), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// 格式化访客历史页面的的信息（rowcount:总的数据条数，visitHistory_Page:每页的数据条数，visitHistory_CurrentPage:当前页数）
        /// </summary>
        /// <param name="rowcount"></param>
        /// <param name="visitHistory_Page"></param>
        /// <param name="visitHistory_CurrentPage"></param>
        private void BindPageVisitorInfo(int rowcount, int visitHistory_Page, int visitHistory_CurrentPage)
        {
            // Page count is the total rows divided by the page size, rounded up. Example: 25 rows
            // at 10 per page gives 25 % 10 = 5, so 25 / 10 + 1 = 3 pages; 20 rows give exactly 2;
            // 0 rows give 0.
            if (rowcount % visitHistory_Page == 0)
            {
                this.VisitHistory_PageCount = this.rowcount / visitHistory_Page;
            }
            else
            {
                this.VisitHistory_PageCount = this.rowcount / visitHistory_Page + 1;
            }

            // Keeps at least one page whenever there are rows.
            if (rowcount != 0 && VisitHistory_PageCount == 0)
            {
                this.VisitHistory_PageCount = 1;
            }

            // A requested page past the end is clamped to the last page. Example: with 0 rows the
            // count is 0, so page 1 becomes 0 and the label reads 0 of 0.
            if (visitHistory_CurrentPage > VisitHistory_PageCount)
            {
                visitHistory_CurrentPage = VisitHistory_PageCount;
            }
            SetPageHistory(visitHistory_CurrentPage);
        }

        /// <summary>
        /// 访客历史页面，设为第几页
        /// </summary>
        /// <param name="i"></param>
        private void SetPageHistory(int i)
        {
            // Writes "page i of count" through the localized format, enables every pager button,
            // then disables those that do not apply on page i.
            SL_Lb_PageCount.Content = string.Format(GetDynamicString("M_PageFormat"), i, this.VisitHistory_PageCount);

            //只要设置内容就把访客历史的控件置为true,通过判断置false的
            SetVisitorHistoryPaging(true);

            // First/Prev work unless i is page 1 and Next/Last work unless i is the last page;
            // with no pages all four are off. Example: page 2 of 3 enables all four, page 3 of 3
            // only First and Prev.
            if (i != 1 && VisitHistory_PageCount > 0)
            {
                SL_Lb_First.IsEnabled = true;
                SL_Lb_First.Cursor = System.Windows.Input.Cursors.Hand;
                SL_Lb_Prev.IsEnabled = true;
                SL_Lb_Prev.Cursor = System.Windows.Input.Cursors.Hand;
            }
            else
            {
                SL_Lb_First.IsEnabled = false;
                SL_Lb_First.Cursor = System.Windows.Input.Cursors.None;
                SL_Lb_Prev.IsEnabled = false;
                SL_Lb_Prev.Cursor = System.Windows.Input.Cursors.None;
            }
            if (i != VisitHistory_PageCount && VisitHistory_PageCount > 0)
            {
                SL_Lb_Next.IsEnabled = true;
                SL_Lb_Next.Cursor = System.Windows.Input.Cursors.Hand;
                SL_Lb_Last.IsEnabled = true;
                SL_Lb_Last.Cursor = System.Windows.Input.Cursors.Hand;
            }
            else
            {
                SL_Lb_Next.IsEnabled = false;
                SL_Lb_Next.Cursor = System.Windows.Input.Cursors.None;
                SL_Lb_Last.IsEnabled = false;
                SL_Lb_Last.Cursor = System.Windows.Input.Cursors.None;
            }
        }

        /// <summary>
        /// 设置访客历史的翻页控件可用不可用
        /// </summary>
        /// <param name="enable"></param>
        private void SetVisitorHistoryPaging(bool enable)
        {
            // Turns all four visit-history pager buttons on or off together without changing their
            // cursors; used to block clicks while a page loads or when there is no data.
            SL_Lb_First.IsEnabled = enable;
            SL_Lb_Prev.IsEnabled = enable;
            SL_Lb_Next.IsEnabled = enable;
            SL_Lb_Last.IsEnabled = enable;
        }
        /// <summary>
        /// 绑定访客基本信息
        /// </summary>
        private void BindInfoData()
        {
            // Loads the card for the visitor's email and fills the form; it returns at once while
            // BindTag1 is set. A visitor without email, or an email without a card, leaves
            // VisitorCardEntity null and the form as it was.
            try
            {
                if (BindTag1)
                {
                    return;
                }
                BindTag1 = true;
                if (VisitorEntity == null || string.IsNullOrEmpty(VisitorEntity.VisitorEmail))
                {
                    VisitorCardEntity = null;
                    return;
                }

                // The card found here also sets the id used by both history tabs, so this call
                // must come before either history binder.
                VisitorCardEntity = serviceMainGrid.LC_GetVisitorCard(VisitorEntity.VisitorEmail);

                if (VisitorCardEntity == null)
                {
                    return;
                }

                Tb_VisitorAccount.Text = VisitorCardEntity.VisitorAccount;
                Tb_VisitorNickName.Text = VisitorCardEntity.VisitorNickName;
                Tb_VisitorCompany.Text = VisitorCardEntity.CompanyName;
                Tb_MemberCode.Text = VisitorCardEntity.MemberCode;
                Tb_TelephoneNumber.Text = VisitorCardEntity.TelephoneNumber;
                Tb_VisitTimes.Text = VisitorCardEntity.VisitTimes.ToString();
                // Dates are formatted with a format string taken from the language resources, so
                // their display follows the current language.
                Tb_LastVisitDate.Text = VisitorCardEntity.LastVisitDate.ToString(GetDynamicString("S_VisitorInfoWin_VH_TFormat"));
                Tb_LastVisitIP.Text = VisitorCardEntity.LastVisitIP;
                Tb_CreateDate.Text = VisitorCardEntity.CreateDate.ToString(GetDynamicString("S_VisitorInfoWin_VH_TFormat"));
                // The i-th stored custom field fills the controls whose names end in _i, looked up
                // by name in Grid_CustomInfo; a name combo or value box that is not found is
                // skipped.
                if (VisitorCardEntity.CustomFields != null && VisitorCardEntity.CustomFields.Length > 0)
                {
                    int i = 1;
                    foreach (var customField in VisitorCardEntity.CustomFields)
                    {
                        string cbCustomName = string.Format("Custom_Name_{0}", i);
                        string tbCustomValue = string.Format("Custom_Value_{0}", i);
                        string strVSFieldId = string.Format("VSFieldId_{0}", i);
                        ComboBox cb = Grid_CustomInfo.FindName(cbCustomName) as ComboBox;
                        if (cb != null)
                        {
                            cb.Text = customField.VSFieldName;
                        }
                        TextBox tbCustom = Grid_CustomInfo.FindName(tbCustomValue) as TextBox;
                        if (tbCustom != null)
                        {
                            tbCustom.Text = customField.VSFieldValue;
                        }
                        TextBox tsVSFieldID = Grid_CustomInfo.FindName(strVSFieldId) as TextBox;
                        tsVSFieldID.Text = customField.VSFieldId.ToString();
                        i++;
                    }
                }
                else if (VisitorCardEntity.VisitorAccount.ToString().Trim() != "")
                {
                    SetCustomInfo();
                }
            }
            catch (Exception ex)
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, "LCServiceVisitorInfo", "BindInfoData",
                    GetDynamicString("Error_VisitHistory_BindData"), GetDynamicString("Error_VisitHistory_BindData_Desc"), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// 清除访客初始化信息数据
        /// </summary>
        private void ClearInfoData()
        {
            // Resets the nine card fields and all ten custom slots (name, value and hidden field
            // id) to empty strings.
            Tb_VisitorAccount.Text = "";
            Tb_VisitorNickName.Text = "";
            Tb_VisitorCompany.Text = "";
            Tb_MemberCode.Text = "";
            Tb_TelephoneNumber.Text = "";
            Tb_VisitTimes.Text = "";
            Tb_LastVisitDate.Text = "";
            Tb_LastVisitIP.Text = "";
            Tb_CreateDate.Text = "";
            Custom_Name_1.Text = "";
            Custom_Name_2.Text = "";
            Custom_Name_3.Text = "";
            Custom_Name_4.Text = "";
            Custom_Name_5.Text = "";
            Custom_Name_6.Text = "";

            Custom_Name_7.Text = "";
            Custom_Name_8.Text = "";
            Custom_Name_9.Text = "";
            Custom_Name_10.Text = "";

            Custom_Value_1.Text = "";
            Custom_Value_2.Text = "";
            Custom_Value_3.Text = "";
            Custom_Value_4.Text = "";
            Custom_Value_5.Text = "";
            Custom_Value_6.Text = "";

            Custom_Value_7.Text = "";
            Custom_Value_8.Text = "";
            Custom_Value_9.Text = "";
            Custom_Value_10.Text = "";
            VSFieldId_1.Text = "";
            VSFieldId_2.Text = "";
            VSFieldId_3.Text = "";
            VSFieldId_4.Text = "";
            VSFieldId_5.Text = "";
            VSFieldId_6.Text = "";

            VSFieldId_7.Text = "";
            VSFieldId_8.Text = "";
            VSFieldId_9.Text = "";
            VSFieldId_10.Text = "";
        }

        private void SetCustomInfo()
        {
            // Builds the list of slot names from the bit flags in the user's VisitorInformation
            // setting; nothing happens when there is no setting.
            if (LCUser.Setting != null)
            {
                // A missing setting value counts as 0, which means no flag is set.
                int userInfo = LCUser.Setting.VisitorInfomation.HasValue ? LCUser.Setting.VisitorInfomation.Value : 0;
                string textName = "";
                // For an enum, GetHashCode returns its underlying value, so each test checks one
                // bit of userInfo; each set bit appends a label and a "|" separator in a fixed
                // order.
                textName += (userInfo & EnumVisitorInfomation.VisitorName.GetHashCode()) != 0 ? serviceMainGrid.GetDynamicString("A_VisitorName") + "|" : "";
                textName += (userInfo & EnumVisitorInfomation.VisitorEmail.GetHashCode()) != 0 ? "EMAIL|" : "";
                textName += (userInfo & EnumVisitorInfomation.VisitorTelephone.GetHashCode()) != 0 ? serviceMainGrid.GetDynamicString("A_Telephone") + "|" : "";
                textName += (userInfo & EnumVisitorInfomation.VisitorCopany.GetHashCode()) != 0 ? serviceMainGrid.GetDynamicString("A_Company") + "|" : "";
                textName += (userInfo & EnumVisitorInfomation.VisitorQQ.GetHashCode()) != 0 ? "QQ|" : "";
                // Example: with the name and telephone bits set, "Name|Tel|" is trimmed to
                // "Name|Tel" and split into two names for slots 1 and 2. With no bits set, the
                // split of "" yields one empty name, so slot 1 gets an empty read-only name.
                textName = textName.TrimEnd('|');

                    string[] customName = textName.Split('|');
                    if (customName != null && customName.Length > 0)
                    {
                        for (int i = 0; i < customName.Length; i++)
                        {
                            string cbCustomName = string.Format("Custom_Name_{0}", (i + 1));
                            string tbCustomValue = string.Format("Custom_Value_{0}", (i + 1));
                            string strVSFieldId = string.Format("VSFieldId_{0}", (i + 1));
                            ComboBox cb = Grid_CustomInfo.FindName(cbCustomName) as ComboBox;
                            if (cb != null)
                            {
                                cb.Text = customName[i];
                                // Pre-filled names are made read-only so that only their values
                                // are typed in.
                                cb.IsReadOnly = true;
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// 绑定会话历史
        /// </summary>
        private void BindChatLogHistory(int ChatHistory_Page, int ChatHistory_CurrentPage)
        {
            // Loads one page of the card's chat history; it returns at once while BindTag3 is set.
            // Without a card, the list and cache are cleared and the label shows 0 of 0.
            if (BindTag3)
            {
                return;
            }
            BindTag3 = true;

            if (VisitorCardEntity == null)
            {
                temp_chatlogs = null;
                LV_ChatHistory.DataContext = null;
                Lb_PageCount.Content = string.Format(GetDynamicString("M_PageFormat"), 0, 0);
                return;
            }

            // ChatHistory_rowcount receives the total number of rows on all pages; the raw dataset
            // is kept for rebinding on a language change.
            DataSet ds = serviceMainGrid.LC_GetVisitorChatHistory(VisitorCardEntity.VisitorCardId, ChatHistory_Page, ChatHistory_CurrentPage, out ChatHistory_rowcount);
            this.temp_chatlogs = ds;
            BindData(ds, ChatHistory_rowcount, ChatHistory_Page, ChatHistory_CurrentPage);
        }

        /// <summary>
        /// Split By Page 当前点击的页面
        /// </summary>
        public void BindData(DataSet ds, int rowcount, int ChatHistory_Page, int ChatHistory_CurrentPage)
        {
            // Merges up to two tables from ds into one nine-column table for display. None of
            // these columns is given a type, so they hold strings, and the CreateTime sort below
            // compares text.
            DataTable dtCombine = new DataTable("CombineTable");
            dtCombine.Columns.Add("ChatSessionId");
            dtCombine.Columns.Add("CreateTime");
            dtCombine.Columns.Add("ChatId");
            dtCombine.Columns.Add("VisitorName");
            dtCombine.Columns.Add("VisitorEmail");
            dtCombine.Columns.Add("VisitorIP");
            dtCombine.Columns.Add("ServiceName");
            dtCombine.Columns.Add("EndTime");
            dtCombine.Columns.Add("UserId");
            // Rows from CacheChatList are copied in their order; they carry no service name or
            // user id, so the current user's name and id are filled in.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables.Contains("CacheChatList") && ds.Tables["CacheChatList"].Rows.Count > 0)
            {
                DataTable dt = ds.Tables["CacheChatList"];
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    DataRow minirow = dtCombine.NewRow(); //每次得到新行
                    minirow.ItemArray = new Object[] 
                    {
                          dt.Rows[i]["ChatSessionId"],
                          dt.Rows[i]["CreateTime"],
                          dt.Rows[i]["ChatId"],
                          dt.Rows[i]["VisitorName"],
                          dt.Rows[i]["VisitorEmail"],
                          dt.Rows[i]["VisitorIP"],
                          LCUser.UserName,
                          dt.Rows[i]["EndTime"],
                          LCUser.UserId
                    }; //赋值
                    dtCombine.Rows.Add(minirow);
                }

            }
            // ChatLogListEntities columns are renamed in place to the common names. The Contains
            // checks let a second pass over the same cached dataset, as in RefreshForLanguage,
            // skip names already changed.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables.Contains("ChatLogListEntities") && ds.Tables["ChatLogListEntities"].Rows.Count > 0)
            {
                if (ds.Tables["ChatLogListEntities"].Columns.Contains("SessionId"))
                {
                    ds.Tables["ChatLogListEntities"].Columns["SessionId"].ColumnName = "ChatSessionId";
                }
                if (ds.Tables["ChatLogListEntities"].Columns.Contains("StartTime"))
                {
                    ds.Tables["ChatLogListEntities"].Columns["StartTime"].ColumnName = "CreateTime";
                }
                if (ds.Tables["ChatLogListEntities"].Columns.Contains("ChatTime"))
                {
                    ds.Tables["ChatLogListEntities"].Columns["ChatTime"].ColumnName = "EndTime";
                }
                if (ds.Tables["ChatLogListEntities"].Columns.Contains("Email"))
                {
                    ds.Tables["ChatLogListEntities"].Columns["Email"].ColumnName = "VisitorEmail";
                }
                if (ds.Tables["ChatLogListEntities"].Columns.Contains("VisitorIp"))
                {
                    ds.Tables["ChatLogListEntities"].Columns["VisitorIp"].ColumnName = "VisitorIP";
                }
                DataTable dtCL = ds.Tables["ChatLogListEntities"];
                // Log rows are copied from last to first and placed after any cached rows.
                for (int i = dtCL.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow minirow = dtCombine.NewRow(); //每次得到新行

                    minirow.ItemArray = new Object[] //赋值
                        {
                          dtCL.Rows[i]["ChatSessionId"],
                          dtCL.Rows[i]["CreateTime"],
                          dtCL.Rows[i]["ChatId"],
                          dtCL.Rows[i]["VisitorName"],
                          dtCL.Rows[i]["VisitorEmail"],
                          dtCL.Rows[i]["VisitorIP"],
                          dtCL.Rows[i]["ServiceName"],
                          dtCL.Rows[i]["EndTime"],
                          dtCL.Rows[i]["UserId"]
                        };
                    dtCombine.Rows.Add(minirow);
                }
            }
            // A non-empty result replaces the tables of the shared
            // LCUser.ServiceChatHistoryDataSet, so it always holds only the table shown here.
            if (dtCombine != null && dtCombine.Rows.Count > 0)
            {
                if (LCUser.ServiceChatHistoryDataSet == null)
                {
                    LCUser.ServiceChatHistoryDataSet = new DataSet();
                    LCUser.ServiceChatHistoryDataSet.Tables.Add(dtCombine);
                }
                else
                {
                    LCUser.ServiceChatHistoryDataSet.Tables.Clear();
                    LCUser.ServiceChatHistoryDataSet.Tables.Add(dtCombine);
                }
                // The view sorts newest first by the CreateTime text; UpdateLayout and
                // Items.Refresh regenerate the rows before the pager is updated and the list
                // scrolls to its first item.
                dtCombine.DefaultView.Sort = "CreateTime desc";
                LV_ChatHistory.DataContext = dtCombine.DefaultView;


                LV_ChatHistory.UpdateLayout();

                LV_ChatHistory.Items.Refresh();
                // BindPageInfo reads the paging fields, not this method's parameters, so those
                // fields must already hold the values of this query.
                BindPageInfo();

                if (LV_ChatHistory.Items.Count > 0)
                {
                    LV_ChatHistory.ScrollIntoView(LV_ChatHistory.Items[0]);
                }


            }
            else
            {

                // An empty merge leaves the list as it was but shows 0 of 0 and disables the
                // chat-history pager.
                Lb_PageCount.Content = string.Format(GetDynamicString("M_PageFormat"), 0, 0);
                SetChatHistoryPaging(false);
            }

        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// 刷新访客信息
        /// </summary>
        private void btn_RefreshVisitorInfo_Click(object sender, RoutedEventArgs e)
        {
            // Clearing and rebinding are deferred through the dispatcher at ContextIdle priority;
            // BindTag1 must be cleared or BindInfoData would return at once.
            this.Dispatcher.BeginInvoke(
                  DispatcherPriority.ContextIdle,
              new System.Threading.ThreadStart(
                  delegate()
                      {
                          ClearInfoData();
                          BindTag1 = false;
                          BindInfoData();
                      }
                  ));
        }
        /// <summary>
        /// 保存访客基本信息
        /// </summary>
        private void btn_SaveVisitorInfo_Click(object sender, RoutedEventArgs e)
        {
            // The save table is emptied first, so only the row built in this click is sent.
            visitorCardDataSet.Tables[0].Rows.Clear();
            if (CheckInput() && CheckCustomsInput())
            {
                // An existing card keeps its id; for a new card a fresh Guid is made here and
                // reused for the row and the save call.
                DataRow dr = visitorCardDataSet.Tables[0].NewRow();
                Guid visitorCardId;
                if (VisitorCardEntity != null)
                {
                    visitorCardId = VisitorCardEntity.VisitorCardId;
                    dr["VisitorCardId"] = VisitorCardEntity.VisitorCardId;
                }
                else
                {
                    visitorCardId = Guid.NewGuid();
                    dr["VisitorCardId"] = visitorCardId;
                }
                dr["CompanyId"] = LCUser.CompanyId;
                dr["VisitorAccount"] = Tb_VisitorAccount.Text.Trim();
                dr["VisitorNickName"] = Tb_VisitorNickName.Text;
                dr["TelephoneNumber"] = Tb_TelephoneNumber.Text;
                dr["MemberCode"] = Tb_MemberCode.Text;
                dr["CompanyName"] = Tb_VisitorCompany.Text;
                // Empty visit count, last-visit date and create date default to 1 and the current
                // time; otherwise the shown text is parsed back.
                dr["VisitTimes"] = Tb_VisitTimes.Text.Trim() == "" ? 1 : int.Parse(Tb_VisitTimes.Text.Trim());
                dr["LastVisitDate"] = Tb_LastVisitDate.Text.Trim() == "" ? DateTime.Now : DateTime.Parse(Tb_LastVisitDate.Text);
                dr["LastVisitIP"] = LCUser.ServerIP;
                dr["CreateDate"] = Tb_CreateDate.Text.Trim() == "" ? DateTime.Now : DateTime.Parse(Tb_CreateDate.Text);
                // Without a visitor a new Guid is used as VisitorId.
                if (VisitorEntity != null)
                {
                    dr["VisitorId"] = VisitorEntity.VisitorId.ToString();
                }
                else
                {
                    dr["VisitorId"] = Guid.NewGuid();
                }
                // Each slot keeps its stored field id; a slot without an id gets a new Guid when
                // its name or value has text, and stays empty when both are blank. Example: new
                // name with empty id gives a new Guid; blank name and value give "".
                dr["VSFieldId_1"] = VSFieldId_1.Text.Trim() == "" ? (Custom_Name_1.Text.Trim() == "" && Custom_Value_1.Text.Trim() == "" ? "" : Guid.NewGuid().ToString()) : VSFieldId_1.Text.Trim();
                dr["Custom_Name_1"] = Custom_Name_1.Text;
                dr["Custom_Value_1"] = Custom_Value_1.Text;
                dr["VSFieldId_2"] = VSFieldId_2.Text.Trim() == "" ? (Custom_Name_2.Text.Trim() == "" && Custom_Value_2.Text.Trim() == "" ? "" : Guid.NewGuid().ToString()) : VSFieldId_2.Text.Trim();
                dr["Custom_Name_2"] = Custom_Name_2.Text;
                dr["Custom_Value_2"] = Custom_Value_2.Text;
                dr["VSFieldId_3"] = VSFieldId_3.Text.Trim() == "" ? (Custom_Name_3.Text.Trim() == "" && Custom_Value_3.Text.Trim() == "" ? "" : Guid.NewGuid().ToString()) : VSFieldId_3.Text.Trim();
                dr["Custom_Name_3"] = Custom_Name_3.Text;
                dr["Custom_Value_3"] = Custom_Value_3.Text;
                dr["VSFieldId_4"] = VSFieldId_4.Text.Trim() == "" ? (Custom_Name_4.Text.Trim() == "" && Custom_Value_4.Text.Trim() == "" ? "" : Guid.NewGuid().ToString()) : VSFieldId_4.Text.Trim();
                dr["Custom_Name_4"] = Custom_Name_4.Text;
                dr["Custom_Value_4"] = Custom_Value_4.Text;
                dr["VSFieldId_5"] = VSFieldId_5.Text.Trim() == "" ? (Custom_Name_5.Text.Trim() == "" && Custom_Value_5.Text.Trim() == "" ? "" : Guid.NewGuid().ToString()) : VSFieldId_5.Text.Trim();
                dr["Custom_Name_5"] = Custom_Name_5.Text;
                dr["Custom_Value_5"] = Custom_Value_5.Text;

                dr["VSFieldId_6"] = VSFieldId_6.Text.Trim() == "" ? (Custom_Name_6.Text.Trim() == "" && Custom_Value_6.Text.Trim() == "" ? "" : Guid.NewGuid().ToString()) : VSFieldId_6.Text.Trim();
                dr["Custom_Name_6"] = Custom_Name_6.Text;
                dr["Custom_Value_6"] = Custom_Value_6.Text;
                dr["VSFieldId_7"] = VSFieldId_7.Text.Trim() == "" ? (Custom_Name_7.Text.Trim() == "" && Custom_Value_7.Text.Trim() == "" ? "" : Guid.NewGuid().ToString()) : VSFieldId_7.Text.Trim();
                dr["Custom_Name_7"] = Custom_Name_7.Text;
                dr["Custom_Value_7"] = Custom_Value_7.Text;
                dr["VSFieldId_8"] = VSFieldId_8.Text.Trim() == "" ? (Custom_Name_8.Text.Trim() == "" && Custom_Value_8.Text.Trim() == "" ? "" : Guid.NewGuid().ToString()) : VSFieldId_8.Text.Trim();
                dr["Custom_Name_8"] = Custom_Name_8.Text;
                dr["Custom_Value_8"] = Custom_Value_8.Text;
                dr["VSFieldId_9"] = VSFieldId_9.Text.Trim() == "" ? (Custom_Name_9.Text.Trim() == "" && Custom_Value_9.Text.Trim() == "" ? "" : Guid.NewGuid().ToString()) : VSFieldId_9.Text.Trim();
                dr["Custom_Name_9"] = Custom_Name_9.Text;
                dr["Custom_Value_9"] = Custom_Value_9.Text;
                dr["VSFieldId_10"] = VSFieldId_10.Text.Trim() == "" ? (Custom_Name_10.Text.Trim() == "" && Custom_Value_10.Text.Trim() == "" ? "" : Guid.NewGuid().ToString()) : VSFieldId_10.Text.Trim();
                dr["Custom_Name_10"] = Custom_Name_10.Text;
                dr["Custom_Value_10"] = Custom_Value_10.Text;
                // Rows.Add with ItemArray adds a new row holding copies of the values; dr itself
                // stays detached from the table.
                visitorCardDataSet.Tables[0].Rows.Add(dr.ItemArray);
                bool isHit = true;
                string exceptionFix = "";
                // On success the typed account becomes the email of record for this panel, the
                // info window's visitor, the window title and the matching cached visitor entries;
                // on failure the text returned in exceptionFix is added to the error alert.
                if (serviceMainGrid.IsSaveVisitorCard(LCUser.CompanyId, LCUser.AutoUserId, this.Tb_VisitorAccount.Text, strEmail, visitorCardId, visitorCardDataSet, out isHit, out exceptionFix))
                {
                    strEmail = this.Tb_VisitorAccount.Text.Trim();
                    //子窗体实时更新
                    serviceMainGrid.InfoWindowVisitor.VisitorEmail = this.Tb_VisitorAccount.Text.Trim();
                    serviceMainGrid.InfoWindowVisitor.VisitorName = Tb_VisitorNickName.Text.Trim();
                    ParentWindow.subwintitletext.Text = string.Format(GetDynamicString("S_SubWinTitle_VInfo"),
                        Tb_VisitorNickName.Text.Trim());

                    serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("SaveSucceed"), GetDynamicString("SaveSucceed"), AlertType.Information);

                    // Updates the matching in-memory visitor so other views show the new email and
                    // name.
                    var visitor = LCUser.FindVisitorById(VisitorEntity.VisitorId);
                    if (visitor != null)
                    {
                        visitor.VisitorEmail = Tb_VisitorAccount.Text.Trim();
                        visitor.VisitorName = Tb_VisitorNickName.Text.Trim();
                    }

                    //局部更新左侧的访客列表
                    if (LCUser.ServiceVisitorViewPageTable != null && LCUser.ServiceVisitorViewPageTable.Rows.Count > 0)
                    {
                        // Finds the visitor's row in the cached left-hand visitor table by
                        // VisitorId and updates its email and name.
                        DataRow[] dr1 = LCUser.ServiceVisitorViewPageTable.Select("VisitorId='" + VisitorEntity.VisitorId.ToString() + "'");
                        if (dr1 != null && dr1.Length > 0)
                        {
                            dr1[0]["VisitorEmail"] = Tb_VisitorAccount.Text.Trim();
                            dr1[0]["VisitorName"] = Tb_VisitorNickName.Text.Trim();
                        }
                    }
                    //刷新界面
                    this.BindTag1 = false;
                    this.BindInfoData();

                    serviceMainGrid.RefreshVisitorInfo();

                }
                else
                {
                    serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_UpdateFailed"), GetDynamicString("Error_UpdateFailed") + " " + exceptionFix, AlertType.Error);
                }
            }
        }
        /// <summary>
        /// 验证自定义项信息是否合法
        /// </summary>
        /// <returns></returns>
        private bool CheckCustomsInput()
        {
            // Checks the ten custom slots in order and stops at the first slot that has a name but
            // no value.
            if (!CheckIsEmpty(this.Custom_Name_1, this.Custom_Value_1)) return false;

            if (!CheckIsEmpty(this.Custom_Name_2, this.Custom_Value_2)) return false;

            if (!CheckIsEmpty(this.Custom_Name_3, this.Custom_Value_3)) return false;

            if (!CheckIsEmpty(this.Custom_Name_4, this.Custom_Value_4)) return false;

            if (!CheckIsEmpty(this.Custom_Name_5, this.Custom_Value_5)) return false;

            if (!CheckIsEmpty(this.Custom_Name_6, this.Custom_Value_6)) return false;

            if (!CheckIsEmpty(this.Custom_Name_7, this.Custom_Value_7)) return false;

            if (!CheckIsEmpty(this.Custom_Name_8, this.Custom_Value_8)) return false;

            if (!CheckIsEmpty(this.Custom_Name_9, this.Custom_Value_9)) return false;

            if (!CheckIsEmpty(this.Custom_Name_10, this.Custom_Value_10)) return false;

            return true;
        }

        /// <summary>
        /// 检查是款棍和数据值是否为空
        /// </summary>
        /// <returns></returns>
        private bool CheckIsEmpty(ComboBox cb, TextBox tb)
        {
            // A slot fails only when its name has text and its value is blank; a value without a
            // name passes. On failure an alert names the slot and focus moves to the value box.
            if (cb.Text.Trim() != "" && tb.Text.Trim() == "")
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, cb.Text.Trim() + " " + 
                    GetDynamicString("CannotBeEmpty"),
                    cb.Text.Trim() + " " + GetDynamicString("CannotBeEmpty"), AlertType.Information);
                tb.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证输入合法性,邮箱必填，公司不能输入特殊字符
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            // Validates the account and company in order and stops at the first failure, with an
            // alert and focus on the field: account required, no invalid text, at most 100
            // characters, email format, then company characters.
            int maxlength = 100;
            if (Tb_VisitorAccount.Text.Trim() == "")
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_VC_EmailNeed"), GetDynamicString("Error_VC_EmailNeed_Desc"), AlertType.Alert);
                this.Tb_VisitorAccount.Focus();
                return false;
            }
            if (CommonClass.ContainInvalidText(Tb_VisitorAccount.Text))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("ExceptionTitle_ContainInvalidText"), GetDynamicString("ExceptionDescription_ContainInvalidText"), AlertType.Alert);
                Tb_VisitorAccount.Focus();
                return false;
            }
            if (CommonClass.CheckStrTooLong(Tb_VisitorAccount.Text.Trim(), maxlength))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, string.Format(GetDynamicString("Error_VC_EmailUpLength"), maxlength), string.Format(GetDynamicString("Error_VC_EmailUpLength_Desc"), maxlength), AlertType.Alert);
                this.Tb_VisitorAccount.Focus();
                return false;
            }

            string emailRegex = @"^([a-zA-Z0-9_.-])+@([a-zA-Z0-9_-])+((\.[a-zA-Z0-9_-]{2,}){1,2})$";
            if (!Regex.IsMatch(Tb_VisitorAccount.Text, emailRegex))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_VC_InvalidEmail"), GetDynamicString("Error_VC_InvalidEmail_Desc"), AlertType.Alert);
                this.Tb_VisitorAccount.Focus();
                return false;
            }
            // Company may hold only ASCII letters, digits, CJK ideographs, space, underscore and
            // hyphen; an empty company passes because of the * quantifier.
            Regex reg = new Regex(@"^[a-zA-Z0-9\u4e00-\u9fa5 _-]*$");
            if (!reg.IsMatch(Tb_VisitorCompany.Text.Trim()))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_Regex_CompanyName"), GetDynamicString("Error_Regex_CompanyName"), AlertType.Alert);
                this.Tb_VisitorCompany.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 初始化DataSet用以存储新添加的用户信息，待保存方法使用
        /// </summary>
        private void InitDataSet()
        {
            // Column names must match the keys that the save handler writes; EmailApproved,
            // VisitorGroupName and VisitorEmotion are never set there and stay null.
            visitorCardDataSet = new DataSet();
            DataTable dt = new DataTable();
            dt.Columns.Add("VisitorCardId", typeof(Guid));
            dt.Columns.Add("CompanyId", typeof(int));
            dt.Columns.Add("VisitorAccount", typeof(string));
            dt.Columns.Add("EmailApproved", typeof(bool));
            dt.Columns.Add("VisitorNickName", typeof(string));
            dt.Columns.Add("VisitorGroupName", typeof(string));
            dt.Columns.Add("VisitorEmotion", typeof(int));
            dt.Columns.Add("MemberCode", typeof(string));
            dt.Columns.Add("TelephoneNumber", typeof(string));
            dt.Columns.Add("CompanyName", typeof(string));
            dt.Columns.Add("VisitTimes", typeof(int));
            dt.Columns.Add("LastVisitDate", typeof(DateTime));
            dt.Columns.Add("LastVisitIP", typeof(string));
            dt.Columns.Add("CreateDate", typeof(DateTime));
            dt.Columns.Add("VisitorId", typeof(string));
            dt.Columns.Add("VSFieldId_1", typeof(string));
            dt.Columns.Add("Custom_Name_1", typeof(string));
            dt.Columns.Add("Custom_Value_1", typeof(string));
            dt.Columns.Add("VSFieldId_2", typeof(string));
            dt.Columns.Add("Custom_Name_2", typeof(string));
            dt.Columns.Add("Custom_Value_2", typeof(string));
            dt.Columns.Add("VSFieldId_3", typeof(string));
            dt.Columns.Add("Custom_Name_3", typeof(string));
            dt.Columns.Add("Custom_Value_3", typeof(string));
            dt.Columns.Add("VSFieldId_4", typeof(string));
            dt.Columns.Add("Custom_Name_4", typeof(string));
            dt.Columns.Add("Custom_Value_4", typeof(string));
            dt.Columns.Add("VSFieldId_5", typeof(string));
            dt.Columns.Add("Custom_Name_5", typeof(string));
            dt.Columns.Add("Custom_Value_5", typeof(string));

            dt.Columns.Add("VSFieldId_6", typeof(string));
            dt.Columns.Add("Custom_Name_6", typeof(string));
            dt.Columns.Add("Custom_Value_6", typeof(string));
            dt.Columns.Add("VSFieldId_7", typeof(string));
            dt.Columns.Add("Custom_Name_7", typeof(string));
            dt.Columns.Add("Custom_Value_7", typeof(string));
            dt.Columns.Add("VSFieldId_8", typeof(string));
            dt.Columns.Add("Custom_Name_8", typeof(string));
            dt.Columns.Add("Custom_Value_8", typeof(string));
            dt.Columns.Add("VSFieldId_9", typeof(string));
            dt.Columns.Add("Custom_Name_9", typeof(string));
            dt.Columns.Add("Custom_Value_9", typeof(string));
            dt.Columns.Add("VSFieldId_10", typeof(string));
            dt.Columns.Add("Custom_Name_10", typeof(string));
            dt.Columns.Add("Custom_Value_10", typeof(string));

            visitorCardDataSet.Tables.Add(dt);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Hides the host window without saving; the form keeps its values until the next Init.
            this.ParentWindow.Hide();
        }



        private void LV_ChatHistory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Selecting a row shows the track of the visitor whose VisitorId is on the row
            // selected in LV_VisitorHistorys; with no usable id the track list is emptied.
            Guid currentVisitor = GetCurrentVisitorId();
            if (currentVisitor != Guid.Empty)
            {
                VisitHistory_GetTrack(currentVisitor);
            }
            else
            {
                this.LV_VisitorTrack.DataContext = null;
            }
            // Marking the routed event handled stops it from bubbling to ancestors'
            // SelectionChanged handlers.
            e.Handled = true;
        }

        /// <summary>
        /// 列宽调整结束动作
        /// </summary>
        /// <param name="sender">调整线</param>
        /// <param name="e">滑动事件</param>
        private void PART_HeaderGripper_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // After any column resize, columns narrower than 40 in the three grid views are
            // widened to 40; a column whose header text is "ID" is left as it is.
            foreach (GridViewColumn column in GV_VisitorHistorys.Columns)
            {
                if (column.Width <= 40 && column.Header.ToString() != "ID")
                {
                    column.Width = 40;
                }
            }

            foreach (GridViewColumn column in GV_VisitorTracks.Columns)
            {
                if (column.Width <= 40 && column.Header.ToString() != "ID")
                {
                    column.Width = 40;
                }
            }
            foreach (GridViewColumn column in GV_ChatHistory.Columns)
            {
                if (column.Width <= 40 && column.Header.ToString() != "ID")
                {
                    column.Width = 40;
                }
            }
        }



        //切换标签
        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every tab change calls InitTab again; the BindTag flags keep tabs that are already
            // loaded from querying again.
            InitTab(tabControl1.SelectedIndex);
        }


        #endregion

        //选中访客历史的“行”的时候，取得该访客的Id
        private Guid GetCurrentVisitorId()
        {
            try
            {
                // Reads VisitorId from the selected row's DataRowView; returns Guid.Empty when
                // nothing is selected, the row has no container yet, or the value is not a Guid.
                int index = LV_VisitorHistorys.SelectedIndex;
                if (index > -1)
                {
                    // ContainerFromIndex returns null for a row whose container is not generated,
                    // and that case also yields Guid.Empty.
                    ListViewItem item = LV_VisitorHistorys.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
                    if (item != null)
                    {

                        var drv = item.Content as DataRowView;
                        Guid vid;
                        try
                        {
                            if (drv["VisitorId"] != null)
                            {
                                vid = new Guid(drv["VisitorId"].ToString());

                                return vid;
                            }
                            else
                            {
                                return Guid.Empty;
                            }
                        }
                        catch (Exception)
                        {
                            return Guid.Empty;
                        }
                    }
                    else
                    {
                        return Guid.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged and the method returns Guid.Empty.
                UserErrorLog.Log(ex, "OfflineMessages");
            }
            return Guid.Empty;
        }



        //显示访问轨迹，获取与访客对应的访问轨迹列表
        private void VisitHistory_GetTrack(Guid vid)
        {
            try
            {
                // Binds the visitor's track newest first, with a trimmed text copy of VisitTime
                // for display; an empty result or an error clears the list, and errors are logged.
                DataSet ds = serviceMainGrid.LC_GetVisitorTrack(vid);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    ds.Tables[0].Columns.Add("VisitTimeTran", typeof(string));
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        dr["VisitTimeTran"] = dr["VisitTime"].ToString().Trim();
                    }
                    ds.Tables[0].DefaultView.Sort = "VisitTime desc";
                    this.LV_VisitorTrack.DataContext = ds.Tables[0].DefaultView;


                }
                else
                {
                    this.LV_VisitorTrack.DataContext = null;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "VisitHistory_GetTrack");
                this.LV_VisitorTrack.DataContext = null;
            }

        }

        //点击显示当前页面
        private void SL_Lb_CurrentTrack_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clears the history selection, then shows the track for the current visitor's own id.
            LV_VisitorHistorys.SelectedIndex = -1;
            VisitHistory_GetTrack(VisitorEntity.VisitorId);
        }
        /// <summary>
        /// Clamps the requested page and reloads it. Example: with 3 pages, 0 becomes 1 and 5
        /// becomes 3; with 0 pages, 1 is then clamped to 0. The pager is disabled until the reload
        /// enables it again.
        /// </summary>
        private void VisitorHistorGoPage(int page)
        {
            SetVisitorHistoryPaging(false);
            if (page <= 0)
            {
                page = 1;
            }
            if (page > VisitHistory_PageCount)
            {
                page = VisitHistory_PageCount;
            }
            this.VisitHistory_CurrentPage = page;
            // BindTag2 must be cleared or BindVisitorHistory would return without loading the new
            // page.
            BindTag2 = false;
            BindVisitorHistory(VisitHistory_Page, VisitHistory_CurrentPage);

        }
        private void SL_Lb_First_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VisitorHistorGoPage(1);
        }
        private void SL_Lb_Prev_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VisitorHistorGoPage(VisitHistory_CurrentPage - 1);
        }
        private void SL_Lb_Last_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VisitorHistorGoPage(VisitHistory_PageCount);
        }
        private void SL_Lb_Next_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VisitorHistorGoPage(VisitHistory_CurrentPage + 1);
        }

        /// <summary>
        /// A new page size restarts at page 1; the size is parsed from the selected item's Tag
        /// text.
        /// </summary>
        private void SL_Cb_PageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem cb = SL_Cb_PageSize.SelectedItem as ComboBoxItem;
            if (cb != null)
            {
                BindTag2 = false;
                VisitHistory_Page = int.Parse(cb.Tag.ToString());
                VisitHistory_CurrentPage = 1;
                BindVisitorHistory(VisitHistory_Page, VisitHistory_CurrentPage);
            }

        }



        /// <summary>
        /// 分页显示
        /// </summary>
        private void BindPageInfo()
        {
            // Same rounded-up count as BindPageVisitorInfo, but based on the chat-history fields.
            // Example: 31 rows at 10 per page give 4 pages.
            if (ChatHistory_rowcount % ChatHistory_Page == 0)
            {
                this.ChatHistory_PageCount = this.ChatHistory_rowcount / ChatHistory_Page;
            }
            else
            {
                this.ChatHistory_PageCount = this.ChatHistory_rowcount / ChatHistory_Page + 1;
            }


            if (ChatHistory_rowcount != 0 && ChatHistory_PageCount == 0)
            {
                this.ChatHistory_PageCount = 1;
            }

            // Unlike the visit-history version, the clamp writes back to ChatHistory_CurrentPage,
            // so the stored page also moves to the last page.
            if (ChatHistory_CurrentPage > ChatHistory_PageCount)
            {
                ChatHistory_CurrentPage = ChatHistory_PageCount;

            }
            SetPage(ChatHistory_CurrentPage);
        }

        /// <summary>
        /// 设为第几页
        /// </summary>
        /// <param name="i"></param>
        private void SetPage(int i)
        {
            // Same button rules as SetPageHistory, applied to the chat-history pager and
            // Lb_PageCount.
            Lb_PageCount.Content = string.Format(GetDynamicString("M_PageFormat"), i, this.ChatHistory_PageCount);
            SetChatHistoryPaging(true);
            if (i != 1 && ChatHistory_PageCount > 0)
            {
                Lb_First.IsEnabled = true;
                Lb_First.Cursor = System.Windows.Input.Cursors.Hand;
                Lb_Prev.IsEnabled = true;
                Lb_Prev.Cursor = System.Windows.Input.Cursors.Hand;
            }
            else
            {
                Lb_First.IsEnabled = false;
                Lb_First.Cursor = System.Windows.Input.Cursors.None;
                Lb_Prev.IsEnabled = false;
                Lb_Prev.Cursor = System.Windows.Input.Cursors.None;
            }
            if (i != ChatHistory_PageCount && ChatHistory_PageCount > 0)
            {
                Lb_Next.IsEnabled = true;
                Lb_Next.Cursor = System.Windows.Input.Cursors.Hand;
                Lb_Last.IsEnabled = true;
                Lb_Last.Cursor = System.Windows.Input.Cursors.Hand;
            }
            else
            {
                Lb_Next.IsEnabled = false;
                Lb_Next.Cursor = System.Windows.Input.Cursors.None;
                Lb_Last.IsEnabled = false;
                Lb_Last.Cursor = System.Windows.Input.Cursors.None;
            }
        }
        /// <summary>
        /// 设置每页的条数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_PageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new page size restarts at page 1; BindTag3 is cleared so that the reload runs.
            ComboBoxItem cb = Cb_PageSize.SelectedItem as ComboBoxItem;
            if (cb != null)
            {
                this.BindTag3 = false;
                ChatHistory_Page = int.Parse(cb.Tag.ToString());
                ChatHistory_CurrentPage = 1;

                BindChatLogHistory(ChatHistory_Page,ChatHistory_CurrentPage);
            }
        }
        /// <summary>
        /// 打开会话单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChatHistory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Runs through the dispatcher at ContextIdle, after pending input and layout work, and
            // reads the list's SelectedItem at that time.
            this.Dispatcher.BeginInvoke(
                   DispatcherPriority.ContextIdle,
               new System.Threading.ThreadStart(
                   delegate()
                   {
                       try
                       {
                           DataRowView dr = (DataRowView)this.LV_ChatHistory.SelectedItem;
                           if (dr != null)
                           {
                               // Rows with an empty chat id cannot be opened and show an alert
                               // instead.
                               if (dr["chatid"].ToString().Trim() == "")
                               {
                                   serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_CH_UnClearChat"),
                                       GetDynamicString("Error_CH_UnClearChat_Desc"), AlertType.Alert);
                               }
                               else
                               {
                                   // Restores, shows and activates the main window, switches to
                                   // its history tab, then searches by the chat's start and end
                                   // time, the visitor name in the current culture and the chat
                                   // id.
                                   serviceMainGrid.serviceMainWindow.WindowState = WindowState.Normal;
                                   serviceMainGrid.serviceMainWindow.Show();
                                   serviceMainGrid.serviceMainWindow.Activate();
                                   serviceMainGrid.MainTabControl.SelectedIndex = 2;
                                   serviceMainGrid.Tbi_History.IsSelected = true;
                                   serviceMainGrid.mg_history.OpenChatLogSearchByCon(Convert.ToDateTime(dr["CreateTime"].ToString()),
                                   Convert.ToDateTime(dr["EndTime"].ToString()), CommonClass.GetLanguageStringForRead(dr["VisitorName"].ToString().Trim(),
                                   System.Threading.Thread.CurrentThread.CurrentCulture.ToString()),
                                   "", dr["chatid"].ToString().Trim());
                               }
                               
                           }
                       }
                       catch (Exception ex)
                       {
                           serviceMainGrid.ShowAlertBox(ParentWindow, "LCServiceVisitorInfo", "ChatHistory_MouseLeftButtonDown",
                               GetDynamicString("Error_CH_ShowChat"), GetDynamicString("Error_CH_ShowChat_Desc"), ex, AlertType.Error);
                       }


                   }
                   ));

        }

        /// <summary>
        /// 设置会话历史的翻页控件可用不可用
        /// </summary>
        /// <param name="enable"></param>
        private void SetChatHistoryPaging(bool enable)
        {
            Lb_First.IsEnabled = enable;
            Lb_Prev.IsEnabled = enable;
            Lb_Next.IsEnabled = enable;
            Lb_Last.IsEnabled = enable;
        }

        /// <summary>
        /// Clamps the page as in VisitorHistorGoPage and clears BindTag3 so that BindChatLogHistory
        /// reloads.
        /// </summary>
        private void ChatLogHistoryGoPage(int page)
        {
            SetChatHistoryPaging(false);
            if (page <= 0)
            {
                page = 1;
            }
            if (page > ChatHistory_PageCount)
            {
                page = ChatHistory_PageCount;
            }
            this.ChatHistory_CurrentPage = page;
             this.BindTag3 = false;
              BindChatLogHistory(ChatHistory_Page, ChatHistory_CurrentPage);
        }
        private void Lb_First_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChatLogHistoryGoPage(1);
        }
        private void Lb_Prev_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChatLogHistoryGoPage(ChatHistory_CurrentPage - 1);
        }
        private void Lb_Next_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChatLogHistoryGoPage(ChatHistory_CurrentPage + 1);
        }
        private void Lb_Last_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChatLogHistoryGoPage(ChatHistory_PageCount);
        }

        /// <summary>
        /// Depth-first search of the visual tree below referenceElement that stops at the first
        /// element whose runtime type is exactly T; subclasses of T do not count as matches.
        /// </summary>
        private static T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
        {
            FrameworkElement child = null;
            for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
            {
                child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (child != null && child.GetType() == typeof(T))
                {
                    break;
                }
                else if (child != null)
                {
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
        /// Adds every descendant whose runtime type is exactly T to TemplateList, depth first; it
        /// does not look below an element that matched.
        /// </summary>
        private static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList) where T : FrameworkElement
        {
            FrameworkElement child = null;
            for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
            {
                child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (child != null && child.GetType() == typeof(T))
                {
                    TemplateList.Add(child);
                }
                else if (child != null)
                {
                    GetFrameworkElementByName1<T>(child, TemplateList);
                }

            }
        }

        /// <summary>
        /// 获取CaseTemplateBorder
        /// </summary>
        private static bool FindBorderAndListViewItem(DependencyObject elementUnderCursor, ListView listVw, out Border border, out ListViewItem lvItem)
        {
            // Walks up the visual tree from the element under the cursor until listVw is reached,
            // so that element must be inside listVw. It keeps the first Border named bdrIdx and
            // the outermost ListViewItem on the way, and returns true only when a ListViewItem was
            // found.
            border = null;
            lvItem = null;

            for (DependencyObject reference = elementUnderCursor; reference != listVw; reference = VisualTreeHelper.GetParent(reference))
            {
                if (border == null && reference is Border)
                {
                    border = reference as Border;
                    if (border.Name != "bdrIdx")
                    {
                        border = null;
                    }
                }
                else if (reference is ListViewItem)
                {
                    lvItem = reference as ListViewItem;
                }
            }

            return lvItem != null;
        }

        /// <summary>
        /// Looks up a localized string by resource key for the current language.
        /// </summary>
        private string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        /// <summary>
        /// 语言切换
        /// </summary>
        public void RefreshForLanguage()
        {
            //界面语言更新
            InitLanguage();
            //会话历史语言刷新
            try
            {
                // Rebinds both history lists from their cached datasets so that the text produced
                // from the data is built again after a language switch; a failure in either part
                // is swallowed and leaves that list as it was.
                if (temp_chatlogs != null)
                {
                    BindData(temp_chatlogs, ChatHistory_rowcount, ChatHistory_Page, ChatHistory_CurrentPage);
                }
            }
            catch
            {}
            
            //访问历史语言刷新
            try
            {
                if (Temp_Vhistory != null)
                {
                    // The text columns are added only when missing, because adding an existing
                    // column would throw.
                    if (!Temp_Vhistory.Tables[0].Columns.Contains("CreateTimeTran"))
                    {
                        Temp_Vhistory.Tables[0].Columns.Add("CreateTimeTran", typeof(string));
                    }
                    if (!Temp_Vhistory.Tables[0].Columns.Contains("EndTimeTran"))
                    {
                        Temp_Vhistory.Tables[0].Columns.Add("EndTimeTran", typeof(string));
                    }
                    for (int i = 0; i < Temp_Vhistory.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = Temp_Vhistory.Tables[0].Rows[i];
                        dr["CreateTimeTran"] = dr["CreateTime"].ToString();
                        dr["EndTimeTran"] = dr["EndTime"].ToString();
                    }

                    Temp_Vhistory.Tables[0].DefaultView.Sort = "CreateTime desc";

                    LV_VisitorHistorys.DataContext = Temp_Vhistory.Tables[0].DefaultView;
                    LV_VisitorHistorys.UpdateLayout();
                    LV_VisitorHistorys.Items.Refresh();

                    // The pager is rebuilt from the stored total, page size and current page; no
                    // query runs.
                    BindPageVisitorInfo(rowcount, VisitHistory_Page, VisitHistory_CurrentPage);
                    if (LV_VisitorHistorys.Items.Count > 0)
                    {
                        LV_VisitorHistorys.ScrollIntoView(LV_VisitorHistorys.Items[0]);
                    }
                
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marks the event handled so that it does not bubble to ancestors' SelectionChanged
        /// handlers.
        /// </summary>
        private void LV_ChatHistory_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }
    }


}
