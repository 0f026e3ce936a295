// 监控界面里面显示坐席组信息的子控件

using System;
using System.Data;
using System.Windows.Controls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCMonitorGroupInfo : UserControl
    {
        public string GroupName = "";
        private LCMonitorMainGrid monitorMainGrid;
        private DataRow row;

        public LCMonitorGroupInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化, obj为分组的DataRow
        /// </summary>
        public void Init(object obj, LCMonitorMainGrid _monitorMainGrid)
        {
            monitorMainGrid = _monitorMainGrid;
            row = obj as DataRow;
            Refresh();
        }

        /// <summary>
        /// 数据刷新: 分组的坐席数, 在线坐席数和会话数
        /// </summary>
        public void Refresh()
        {
            try
            {
                GroupName = row["GroupName"].ToString();
                string groupid = row["GroupId"].ToString();
                int services = 0;
                int online = 0;
                int chats = 0;
                if (LCUser.UsersList != null)
                {
                    foreach (DataRow user in LCUser.UsersList.Select("RoleId='4' and ','+ GroupIdList + ',' like '%,' + " + groupid + " + ',%'"))
                    {
                        services++;
                        if (user["LogonStatus"].ToString() != "0")
                        {
                            online++;
                        }
                        if (LCUser.MonitorChatList != null && LCUser.MonitorChatList.Tables.Count > 0)
                        {
                            chats += LCUser.MonitorChatList.Tables[0].Select("ServiceId='" + user["AutoUserId"].ToString() + "'").Length;
                        }
                    }
                }
                LB_Summary.Text = LCUser.GetLanguageStringForRead(GroupName) + " " + monitorMainGrid.GetDynamicString("M_Stat_Summary");
                LB_ServiceCount.Text = monitorMainGrid.GetDynamicString("M_Group_ServiceCount") + services.ToString();
                LB_OnlineCount.Text = monitorMainGrid.GetDynamicString("M_Group_OnlineCount") + online.ToString();
                LB_ChatCount.Text = monitorMainGrid.GetDynamicString("M_Group_ChatCount") + chats.ToString();
            }
            catch (Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorGroupInfo", "Refresh",
                    monitorMainGrid.GetDynamicString("ExceptionTitle_InitData"),
                        monitorMainGrid.GetDynamicString("ExceptionDescription_InitData"), ex);
            }
        }
    }
}
