/*
 * Builds a visitor record from a join message with fifteen positional fields and hands it to the
 * join-visitor handler as a visitor viewing a page. Parsing runs before the main-form check. When
 * the form is not yet open, the raw message is queued again after one second and parsed again from
 * the start on the next attempt.
 */
namespace LiveChat.Entities
{
    using LiveChat.ToolKit;
    using System;
    using System.Web;

    public class JoinVisitorMessage : MessageBase
    {
        public JoinVisitorMessage(string code, string messageData) : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            // A limit of 15 puts any extra separators into the title at index 14. A message with
            // fewer parts throws when a missing index is read.
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 15, StringSplitOptions.None);
            TestVisitor visitor = new TestVisitor();
            visitor.CompanyId = int.Parse(strPartList[1]);
            visitor.WebSiteId = int.Parse(strPartList[2]);
            visitor.VisitorId = new Guid(strPartList[3]);
            visitor.VisitorName = strPartList[4];
            // Name, email, search engine, keyword, location and title arrive URL-encoded and are
            // decoded; UrlDecode turns both %20 and + into a space.
            if (visitor.VisitorName != null)
            {
                visitor.VisitorName = HttpUtility.UrlDecode(visitor.VisitorName);
            }
            visitor.VisitorEmail = strPartList[5];
            if (visitor.VisitorEmail != null)
            {
                visitor.VisitorEmail = HttpUtility.UrlDecode(visitor.VisitorEmail);
            }
            try
            {
                // An unparseable timestamp falls back to the current local time rather than
                // failing the message.
                visitor.CreateTime = DateTime.Parse(strPartList[6].ToString());
            }
            catch (Exception)
            {
                visitor.CreateTime = DateTime.Now;
            }
            // The display form has a two-digit year and a 24-hour clock: yy-MM-dd HH:mm.
            visitor.CreateTimeString = visitor.CreateTime.ToString("yy-MM-dd HH:mm");
            visitor.Url = strPartList[7];
            visitor.Referrer = strPartList[8];
            visitor.Enginer = strPartList[9];
            if (visitor.Enginer != null)
            {
                visitor.Enginer = HttpUtility.UrlDecode(visitor.Enginer);
            }
            visitor.Keyword = strPartList[10];
            if (visitor.Keyword != null)
            {
                visitor.Keyword = HttpUtility.UrlDecode(visitor.Keyword);
            }
            visitor.IP = strPartList[11];
            // The logon count must be an integer, or int.Parse throws and the visitor is never
            // reported.
            visitor.LogonTimes = int.Parse(strPartList[12]);
            visitor.Location = strPartList[13];
            if (visitor.Location != null)
            {
                visitor.Location = HttpUtility.UrlDecode(visitor.Location);
            }
            visitor.Title = strPartList[14];
            if (visitor.Title != null)
            {
                visitor.Title = HttpUtility.UrlDecode(visitor.Title);
            }
            visitor.Status = VisitorStatus.ViewPage;
            if (LCUser.IsMainFormOpened)
            {
                UserMessageProcessor.ExecuteJoinVisitor(this, new MessageEventArgs(clientSession, "", visitor));
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
