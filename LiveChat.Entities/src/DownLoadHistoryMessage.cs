/*
 * Passes the success flag and the record payload of a history download reply to the
 * download-history handler. While the main form is not open, it waits one second and re-queues the
 * message instead.
 */
using System;

namespace LiveChat.Entities
{
    public class DownLoadHistoryMessage : MessageBase
    {
        public DownLoadHistoryMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            // With a limit of 3, the record information is everything after the second separator,
            // left unsplit, so it may hold further separators.
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 3, StringSplitOptions.None);
            if (LCUser.IsMainFormOpened)
            {
                bool isSuccess = bool.Parse(strPartList[1]);
                string strRecordInfo = strPartList[2];
                DefaultEventArgs e = new DefaultEventArgs(isSuccess);
                e.MyMessage = strRecordInfo;
                UserMessageProcessor.ExecuteDownloadHistoryEvent(this, e);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
