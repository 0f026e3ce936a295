/*
 * Builds a visitor record from a seventeen-field visitor data message, including the serving user
 * id and the language, and passes it to the visitor-data handler as a visitor viewing a page.
 * While the main form is closed, the message is re-queued after one second and parsed again on the
 * next attempt.
 */
namespace LiveChat.Entities
{
    using LiveChat.ToolKit;
    using System;

    public class VisitorDataMessage : MessageBase
    {
        public VisitorDataMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            // A limit of 17 keeps any extra separators inside the title at index 16. A message
            // with fewer than 17 parts throws when a missing index is read.
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 17, StringSplitOptions.None);
            TestVisitor visitor = new TestVisitor();
            visitor.CompanyId = int.Parse(strPartList[1]);
            visitor.WebSiteId = int.Parse(strPartList[2]);
            visitor.VisitorId = new Guid(strPartList[3]);
            // Text fields in this message are stored exactly as sent, with no URL-decoding.
            visitor.VisitorName = strPartList[4];
            visitor.VisitorEmail = strPartList[5];
            try
            {
                // An unparseable time falls back to the current local time; the display string
                // then uses yy-MM-dd HH:mm.
                visitor.CreateTime = DateTime.Parse(strPartList[6].ToString());
            }
            catch (Exception)
            {
                visitor.CreateTime = DateTime.Now;
            }
            visitor.CreateTimeString = visitor.CreateTime.ToString("yy-MM-dd HH:mm");
            visitor.Url = strPartList[7];
            visitor.Referrer = strPartList[8];
            visitor.Enginer = strPartList[9];
            visitor.Keyword = strPartList[10];
            visitor.IP = strPartList[11];
            // The logon count and the serving user id must be integers, or int.Parse throws and
            // stops the whole dispatch.
            visitor.LogonTimes = int.Parse(strPartList[12]);
            visitor.ServiceUserId = int.Parse(strPartList[13]);
            visitor.Lang = strPartList[14];
            visitor.Location = strPartList[15];
            visitor.Title = strPartList[16];
            visitor.Status = VisitorStatus.ViewPage;
            if (LCUser.IsMainFormOpened)
            {
                UserMessageProcessor.ExecuteVisitorData(this, new MessageEventArgs(clientSession, "", visitor));
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
