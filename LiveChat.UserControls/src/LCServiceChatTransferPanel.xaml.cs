using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 会话转接面板: 列出本公司其他在线客服, 选中后把当前会话转接给他
    /// </summary>
    public partial class LCServiceChatTransferPanel : UserControl
    {
        public LCServiceMainGrid_New maingrid;
        /// <summary>
        /// 独立窗口的访客; 为空时转接主界面的当前会话
        /// </summary>
        public TestVisitor Visitor;
        public LCChatToolBar ChatToolBar;
        public bool IsMouseOverChatTransferPanel = false;

        public LCServiceChatTransferPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 装载在线客服列表
        /// </summary>
        public void BindData()
        {
            LB_Services.Items.Clear();
            if (LCUser.UsersList == null)
            {
                return;
            }
            foreach (DataRow user in LCUser.UsersList.Rows)
            {
                int autouserid = Convert.ToInt32(user["AutoUserId"]);
                if (autouserid == LCUser.AutoUserId
                    || (LCUser.UsersList.Columns.Contains("RoleId") && user["RoleId"].ToString() != "4")
                    || (LCUser.UsersList.Columns.Contains("LogonStatus") && user["LogonStatus"].ToString() == "0"))
                {
                    continue;
                }
                ListBoxItem item = new ListBoxItem();
                item.Content = user["UserId"].ToString() + "(" + LCUser.GetLanguageStringForRead(user["UserName"].ToString()) + ")";
                item.Tag = user;
                LB_Services.Items.Add(item);
            }
        }

        private void Transfer()
        {
            ListBoxItem item = LB_Services.SelectedItem as ListBoxItem;
            TestVisitor visitor = Visitor;
            if (visitor == null && maingrid != null && maingrid.CurrentCellWindow != null)
            {
                visitor = maingrid.CurrentCellWindow.Visitor;
            }
            if (item == null || visitor == null || maingrid == null)
            {
                return;
            }
            Guid chatsessionid = maingrid.GetChatSessionId(visitor.VisitorId);
            if (chatsessionid == Guid.Empty)
            {
                return;
            }
            DataRow user = (DataRow)item.Tag;
            int groupid = 0;
            if (user.Table.Columns.Contains("GroupId"))
            {
                int.TryParse(user["GroupId"].ToString(), out groupid);
            }
            string chatid = LCUser.VisitorChatIDList.ContainsKey(chatsessionid) ? LCUser.VisitorChatIDList[chatsessionid] : "";
            LCUser.Send(MessageClass.GetServiceUserTransferMessage(LCUser.CompanyId, LCUser.AutoUserId, chatsessionid,
                Convert.ToInt32(user["AutoUserId"]), visitor.VisitorId, Guid.NewGuid(), LCUser.UserName, chatid, groupid));

            Popup pop = this.Parent as Popup;
            if (pop != null)
            {
                pop.IsOpen = false;
            }
            IsMouseOverChatTransferPanel = false;
            maingrid.ResetChatTransferToggleButton(false, ChatToolBar);
        }

        private void Btn_Transfer_Click(object sender, RoutedEventArgs e)
        {
            Transfer();
        }

        private void LB_Services_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Transfer();
        }
    }
}
