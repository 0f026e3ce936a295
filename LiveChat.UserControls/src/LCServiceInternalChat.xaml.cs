// 客服端的内部聊天: 与本公司的其他客服和监控互发消息, 界面与监控端的内部聊天相同

using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public class LCServiceInternalChat : LCMonitorInternalChat
    {
        public LCServiceMainGrid_New serviceMainGrid;

        protected override bool Send(string message)
        {
            LCUser.Send(message);
            return true;
        }
    }
}
