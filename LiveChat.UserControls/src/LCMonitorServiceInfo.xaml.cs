// 监控界面里面显示客服信息的子控件

using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using LiveChat.Entities;

using LiveChat.CustomControls;

namespace LiveChat.UserControls
{
    public partial class LCMonitorServiceInfo : UserControl
    {
        /// <summary>
        /// Copies of the row's values, filled by BindData. AutoUserId identifies the agent in
        /// logout and disable requests, and isOnline and isEnabled decide which buttons SetStatus
        /// enables.
        /// </summary>
        public int AutoUserId = 0;
        public bool isOnline = false;
        public bool isEnabled = false;
        public string UserId = "";
        public string UserName = "";

        /// <summary>
        /// Supplies localized strings, the alert and confirm boxes, and the owner window of the
        /// confirmation dialog.
        /// </summary>
        private LCMonitorMainGrid monitorMainGrid;

        /// <summary>
        /// Set by Init and read again on every Refresh, so Refresh shows new values only when this
        /// same DataRow has been changed in place.
        /// </summary>
        private DataRow row;

        public LCMonitorServiceInfo(LCMonitorMainGrid _monitorMainGrid)
        {
            this.InitializeComponent();
            monitorMainGrid = _monitorMainGrid;
            Btn_MonitorConversation.Click += new RoutedEventHandler(Btn_MonitorConversation_Click);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="obj"></param>
        public void Init(object obj)
        {
            try
            {
                // An obj that is not a DataRow gives null here. BindData then throws on its first
                // column read, and its own catch shows the alert.
                this.row = obj as DataRow;
                BindData();
            }
            catch (System.Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorServiceInof", "Init",
                    monitorMainGrid.GetDynamicString("ExceptionTitle_InitData"),
                        monitorMainGrid.GetDynamicString("ExceptionDescription_InitData"), ex);
            }
        }

        /// <summary>
        /// 数据刷新
        /// </summary>
        public void Refresh()
        {
            BindData();
        }

        #region 私有方法

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            try
            {
                // Each column goes through ToString and is then parsed. LogonStatus must be
                // integer text, where any non-zero value means online, and Enabled must parse as a
                // bool. A bad value throws part way through, so the fields assigned before it keep
                // their new values.
                this.AutoUserId = int.Parse(this.row["AutoUserId"].ToString());
                this.isOnline = int.Parse(this.row["LogonStatus"].ToString()) == 0 ? false : true;
                this.isEnabled = bool.Parse(this.row["Enabled"].ToString());
                this.UserId = this.row["UserId"].ToString();
                this.UserName = this.row["UserName"].ToString();
                LB_Summary.Text = LCUser.GetLanguageStringForRead(this.UserName) + "(" + this.UserId + ") " + monitorMainGrid.GetDynamicString("M_Stat_Summary");
                LB_ServiceName.Text = LCUser.GetLanguageStringForRead(this.row["UserName"].ToString());
                LB_Email.Text = LCUser.GetLanguageStringForRead(this.row["Email"].ToString());
                // The last logon line is written only when LastLoginTime is not blank. The IP is
                // appended in brackets only if it is present. When the time is blank, the old text
                // stays.
                if (this.row["LastLoginTime"].ToString().Trim() != "")
                {
                    LB_LastLogon.Text = DateTime.Parse(this.row["LastLoginTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") +
                        ((this.row["LastLoginIP"] == null || string.IsNullOrEmpty(this.row["LastLoginIP"].ToString())) ? "" : " (" + this.row["LastLoginIP"].ToString() + ")");
                }
                SetStatus();
            }
            catch (System.Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorServiceInof", "BindData",
                    monitorMainGrid.GetDynamicString("ExceptionTitle_InitData"),
                        monitorMainGrid.GetDynamicString("ExceptionDescription_InitData"), ex);
            }
        }

        /// <summary>
        /// 强制下线
        /// </summary>
        private void LogoutService()
        {
            // Only an OK answer sends the exit request, which carries the company id, the
            // supervisor's own AutoUserId and this agent's AutoUserId. The buttons keep their
            // state until the next Refresh.
            if (monitorMainGrid.ShowConfirmBox(monitorMainGrid.monitorMainWindow, string.Format(monitorMainGrid.GetDynamicString("M_Confirm_ExitUserWithName"), LCUser.GetLanguageStringForRead(this.UserName)), string.Format(monitorMainGrid.GetDynamicString("M_Confirm_ExitUserWithName"), LCUser.GetLanguageStringForRead(this.UserName)), TaskDialogIcon.Warning, TaskDialogButton.OKCancel) == TaskDialogResult.OK)
            {
                LCUser.Send(MessageClass.Monitor_GetExitUserMessage(LCUser.CompanyId, LCUser.AutoUserId, this.AutoUserId));
            }
        }

        /// <summary>
        /// 禁用服务
        /// </summary>
        private void DisableServicee()
        {
            if (monitorMainGrid.ShowConfirmBox(monitorMainGrid.monitorMainWindow,
                    string.Format(monitorMainGrid.GetDynamicString("M_Confirm_DisableUserWithName"), LCUser.GetLanguageStringForRead(this.UserName)),
                string.Format(monitorMainGrid.GetDynamicString("M_Confirm_DisableUserWithName"), LCUser.GetLanguageStringForRead(this.UserName)),
                TaskDialogIcon.Warning, TaskDialogButton.OKCancel) == TaskDialogResult.OK)
            {
                // Same confirm-then-send pattern as LogoutService, sending the disable request for
                // this agent.
                LCUser.Send(MessageClass.Monitor_GetDisableUserMessage(LCUser.CompanyId, LCUser.AutoUserId, this.AutoUserId));
            }
        }

        /// <summary>
        /// 启用服务
        /// </summary>
        private void EnableService()
        {
            LCUser.Send(MessageClass.Get_EnableUserMessage(LCUser.CompanyId, LCUser.AutoUserId, this.AutoUserId, true));
        }

        /// <summary>
        /// 初始化状态
        /// </summary>
        private void SetStatus()
        {
            // Logout and conversation monitoring need the agent to be online, and disabling needs
            // the account to be enabled.
            Btn_LogoutService.IsEnabled = isOnline;
            Btn_DisableService.IsEnabled = isEnabled;
            Btn_MonitorConversation.IsEnabled = isOnline;
        }

        #endregion

        /// <summary>
        /// The click handlers from the XAML only forward to the private methods above.
        /// </summary>
        private void Btn_LogoutService_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            LogoutService();
        }

        private void Btn_DisableService_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DisableServicee();
        }

        private void Btn_EnableService_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            EnableService();
        }

        /// <summary>
        /// 打开该坐席各会话的监控页
        /// </summary>
        private void Btn_MonitorConversation_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (LCUser.MonitorChatList == null || LCUser.MonitorChatList.Tables.Count == 0)
            {
                return;
            }
            foreach (DataRow chat in LCUser.MonitorChatList.Tables[0].Select("ServiceId='" + this.AutoUserId + "'"))
            {
                monitorMainGrid.MonitorChat(monitorMainGrid.Monitoring.TV_AllService, new Guid(chat["ChatSessionId"].ToString()));
            }
        }
    }
}
