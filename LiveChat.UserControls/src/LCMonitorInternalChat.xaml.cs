// 监控端的内部聊天: 与本公司的坐席和监控互发消息

using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCMonitorInternalChat : UserControl
    {
        public LCMonitorMainGrid monitorMainGrid;

        /// <summary>
        /// 每个聊天对象(AutoUserId)的会话Id
        /// </summary>
        private Dictionary<int, Guid> ChatIds = new Dictionary<int, Guid>();

        public LCMonitorInternalChat()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 装载聊天对象列表
        /// </summary>
        public void Init()
        {
            LB_Users.Items.Clear();
            if (LCUser.UsersList == null)
            {
                return;
            }
            foreach (DataRow user in LCUser.UsersList.Rows)
            {
                int autouserid = Convert.ToInt32(user["AutoUserId"]);
                if (autouserid == LCUser.AutoUserId)
                {
                    continue;
                }
                ListBoxItem item = new ListBoxItem();
                item.Content = user["UserId"].ToString() + "(" + LCUser.GetLanguageStringForRead(user["UserName"].ToString()) + ")";
                item.Tag = autouserid;
                LB_Users.Items.Add(item);
            }
        }

        public void RefreshForLanguage()
        {
            Init();
        }

        /// <summary>
        /// 收到内部聊天消息
        /// </summary>
        public void ReceiveUserMessage(UserMessageEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                ChatIds[e.AutoUserId] = e.ChatSessionId;
                WriteMessage(LCUser.GetLanguageStringForRead(e.UserChatInfo), e.Message);
            }));
        }

        private void WriteMessage(string sender, string message)
        {
            Tb_ChatLog.AppendText(sender + " [" + LCUser.curWinSystemDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "]\r\n" + message + "\r\n\r\n");
            Tb_ChatLog.ScrollToEnd();
        }

        private void SendMessage()
        {
            ListBoxItem target = LB_Users.SelectedItem as ListBoxItem;
            string message = Tb_Input.Text.Trim();
            if (target == null || message == "")
            {
                return;
            }
            int receiver = (int)target.Tag;
            if (!ChatIds.ContainsKey(receiver))
            {
                ChatIds[receiver] = Guid.NewGuid();
            }
            if (Send(MessageClass.GetUserChatMessage(LCUser.CompanyId, LCUser.AutoUserId, ChatIds[receiver], false, LCUser.UserName, false, receiver, message)))
            {
                WriteMessage(LCUser.GetLanguageStringForRead(LCUser.UserName) + " -> " + target.Content, message);
                Tb_Input.Clear();
            }
        }

        protected virtual bool Send(string message)
        {
            return monitorMainGrid.LC_SendMessage(message);
        }

        private void Btn_Send_Click(object sender, RoutedEventArgs e)
        {
            SendMessage();
        }

        private void Tb_Input_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                SendMessage();
                e.Handled = true;
            }
        }
    }
}
