using System;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 客服的对话历史: 按访客名、IP、会话编号与日期查询, 分页列出会话, 选中后显示对话内容
    /// </summary>
    public partial class LCServiceViewChatHistory : UserControl
    {
        private LCServiceMainGrid_New serviceMaingrid;
        public LCServiceMainGrid_New ServiceMaingrid
        {
            get { return serviceMaingrid; }
            set { serviceMaingrid = value; }
        }

        private const int PageSize = 20;
        private int CurrentPage = 1;
        private int PageCount = 0;
        private int recordCount = 0;

        /// <summary>
        /// 查询结果的总条数, 决定页数
        /// </summary>
        public int RecordCount
        {
            get { return recordCount; }
            set
            {
                recordCount = value;
                PageCount = (recordCount + PageSize - 1) / PageSize;
                SetPage();
            }
        }

        public LCServiceViewChatHistory()
        {
            InitializeComponent();
            InitLanguage();
            DP_From.SelectedDate = DateTime.Today.AddDays(-7);
            DP_To.SelectedDate = DateTime.Today;
            SetPage();
        }

        /// <summary>
        /// 第一次打开时查询最近一周的对话
        /// </summary>
        public void Init()
        {
            DP_From.SelectedDate = DateTime.Today.AddDays(-7);
            DP_To.SelectedDate = DateTime.Today;
            Search(1);
        }

        /// <summary>
        /// 按条件查询对话 (访客信息窗口的对话历史链接)
        /// </summary>
        public void OpenChatLogSearchByCon(DateTime start, DateTime end, string name, string ip, string chatid)
        {
            DP_From.SelectedDate = start.Date;
            DP_To.SelectedDate = end.Date;
            Tb_Name.Text = name;
            Tb_IP.Text = ip;
            Tb_ChatId.Text = chatid;
            Search(1);
            if (LV_ChatHistory.Items.Count > 0)
            {
                LV_ChatHistory.SelectedIndex = 0;
            }
        }

        private void Search(int page)
        {
            if (serviceMaingrid == null)
            {
                return;
            }
            CurrentPage = page;
            DateTime start = DP_From.SelectedDate ?? DateTime.Today.AddDays(-7);
            DateTime end = (DP_To.SelectedDate ?? DateTime.Today).AddDays(1).AddSeconds(-1);
            try
            {
                serviceMaingrid.LC_GetChatHistory(Tb_IP.Text.Trim(), Tb_Name.Text.Trim(), Tb_ChatId.Text.Trim(), start, end, PageSize, CurrentPage);
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LCServiceViewChatHistory.Search");
            }
        }

        /// <summary>
        /// 绑定会话列表 (CacheChatList: 未存档的会话; ChatLogListEntities: 已存档的会话)
        /// </summary>
        public void BindData(DataSet ds)
        {
            DataTable list = new DataTable("ChatHistory");
            foreach (string column in new string[] { "ChatSessionId", "CreateTime", "ChatId", "VisitorName", "VisitorEmail", "VisitorIP", "ServiceName", "EndTime" })
            {
                list.Columns.Add(column);
            }
            if (ds != null)
            {
                foreach (DataTable table in ds.Tables)
                {
                    RenameColumn(table, "SessionId", "ChatSessionId");
                    RenameColumn(table, "StartTime", "CreateTime");
                    RenameColumn(table, "ChatTime", "EndTime");
                    RenameColumn(table, "Email", "VisitorEmail");
                    RenameColumn(table, "VisitorIp", "VisitorIP");
                    if (!table.Columns.Contains("ChatSessionId"))
                    {
                        continue;
                    }
                    foreach (DataRow row in table.Rows)
                    {
                        DataRow newrow = list.NewRow();
                        foreach (DataColumn column in list.Columns)
                        {
                            if (table.Columns.Contains(column.ColumnName))
                            {
                                newrow[column] = row[column.ColumnName];
                            }
                        }
                        if (!table.Columns.Contains("ServiceName"))
                        {
                            newrow["ServiceName"] = LCUser.UserName;
                        }
                        newrow["VisitorName"] = LCUser.GetLanguageStringForRead(newrow["VisitorName"].ToString());
                        newrow["ServiceName"] = LCUser.GetLanguageStringForRead(newrow["ServiceName"].ToString());
                        list.Rows.Add(newrow);
                    }
                }
            }
            list.DefaultView.Sort = "CreateTime desc";
            LV_ChatHistory.DataContext = list.DefaultView;
            Tb_ChatLog.Clear();
        }

        private static void RenameColumn(DataTable table, string from, string to)
        {
            if (table.Columns.Contains(from) && !table.Columns.Contains(to))
            {
                table.Columns[from].ColumnName = to;
            }
        }

        /// <summary>
        /// 显示一个会话的对话内容
        /// </summary>
        public void BindChatLogData(DataSet ds)
        {
            Tb_ChatLog.Clear();
            if (ds == null || ds.Tables.Count == 0)
            {
                return;
            }
            foreach (DataRow row in ds.Tables[0].Select("", "SendTime asc"))
            {
                string content = row["Content"].ToString().Replace("<br/>", "\r\n").Replace("<br />", "\r\n").Replace("<br>", "\r\n");
                if (content.Length < 2)
                {
                    continue;
                }
                string sender = row["Sender"].ToString().ToLower();
                string role = sender == "v" ? "Role_Visitor" : sender == "m" ? "Role_Monitor" : "Role_Service";
                Tb_ChatLog.AppendText(GetDynamicString(role) + " [" + Convert.ToDateTime(row["SendTime"]).ToString("yyyy-MM-dd HH:mm:ss") + "]\r\n"
                    + content.Substring(1) + "\r\n\r\n");
            }
            Tb_ChatLog.ScrollToHome();
        }

        private void SetPage()
        {
            Lb_PageCount.Content = string.Format(GetDynamicString("S_Lb_PageCount"), PageCount == 0 ? 0 : CurrentPage, PageCount);
            Btn_First.IsEnabled = Btn_Prev.IsEnabled = CurrentPage > 1;
            Btn_Next.IsEnabled = Btn_Last.IsEnabled = CurrentPage < PageCount;
        }

        private void Btn_Page_Click(object sender, RoutedEventArgs e)
        {
            int page = sender == Btn_First ? 1 : sender == Btn_Prev ? CurrentPage - 1 : sender == Btn_Next ? CurrentPage + 1 : PageCount;
            Search(Math.Max(1, Math.Min(page, PageCount)));
        }

        private void Btn_Search_Click(object sender, RoutedEventArgs e)
        {
            if (DP_From.SelectedDate > DP_To.SelectedDate)
            {
                serviceMaingrid.ShowAlertBox(GetDynamicString("A_History_DateError"), GetDynamicString("A_History_DateErrorInfo"), AlertType.Warning);
                return;
            }
            Search(1);
        }

        private void LV_ChatHistory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView row = LV_ChatHistory.SelectedItem as DataRowView;
            Guid chatsessionid;
            if (row == null || serviceMaingrid == null || !Guid.TryParse(row["ChatSessionId"].ToString(), out chatsessionid))
            {
                return;
            }
            try
            {
                serviceMaingrid.LC_GetChatLog(chatsessionid);
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LCServiceViewChatHistory.LC_GetChatLog");
            }
        }

        /// <summary>
        /// 语言切换后刷新文本
        /// </summary>
        public void RefreshForLanguage()
        {
            InitLanguage();
            SetPage();
        }

        /// <summary>
        /// 日期控件按当前语言显示
        /// </summary>
        public void UpdateCalendarLang()
        {
            XmlLanguage lang = XmlLanguage.GetLanguage(Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
            DP_From.Language = lang;
            DP_To.Language = lang;
        }

        private void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        private string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
    }
}
