/*
 * Forwards the server's reply to an admin history download to the download-admin-history handler
 * once the main form is open; otherwise it waits one second and re-queues the message.
 */
using System;

namespace LiveChat.Entities
{
    public class DownLoadAdminHistoryMessage : MessageBase
    {
        public DownLoadAdminHistoryMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            // A limit of 4 leaves everything after the third separator, separators included, in
            // the last part, so the visitor id field may itself contain the split tag.
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 4, StringSplitOptions.None);
            if (LCUser.IsMainFormOpened)
            {
                bool isSuccess = bool.Parse(strPartList[1]);
                bool isLastTime = bool.Parse(strPartList[2]);
                string strVisitorId = strPartList[3].ToString();
                DefaultEventArgs e = new DefaultEventArgs(isSuccess);
                // The handler receives the last-batch flag and the visitor id joined by a slash,
                // such as "True/" followed by the id.
                e.MyMessage = isLastTime.ToString() + "/" + strVisitorId;
                UserMessageProcessor.ExecuteDownloadAdminHistoryEvent(this, e);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
