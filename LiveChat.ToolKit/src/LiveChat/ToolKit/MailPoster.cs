/*
 * Sends Mail objects over SMTP. For each recipient in To, it sends a separate message carrying the
 * same subject, body, encoding and attachments. Send(Mail) reads the host and an optional port
 * from SmtpServer and builds one SmtpClient shared by all recipients. Each message is first tried
 * without SSL or credentials; on failure, the client switches to SSL with the mail's user name and
 * password, and stays that way for the remaining recipients. Recieve always returns null.
 */
using System;
using System.Text;
using System.Net.Mail;
using System.Net;

namespace LiveChat.ToolKit
{
    public class MailPoster
    {
        #region 构造函数
        public MailPoster()
        { }
        #endregion

        #region 方法

        /// <summary>
        /// 发送多封电子邮件
        /// </summary>
        /// <param name="mails"></param>
        public void Send(Mail[] mails)
        {
            // A null array is ignored. A null element would throw when its SmtpServer is read.
            if (mails != null)
            {
                foreach (Mail mail in mails)
                {
                    Send(mail);
                }
            }
        }

        /// <summary>
        /// 发送电子邮件
        /// </summary>
        public void Send(Mail mail)
        {
            string mailServer = "";
            int mailPort = 25;
            // "host:587" gives host and port 587. For "host:abc" or "host:", the port parse fails
            // after the host is set, so the catch keeps the host and uses port 25.
            if (mail.SmtpServer.IndexOf(":") > -1)
            {
                try
                {
                    string[] temp = mail.SmtpServer.Split(':');
                    mailServer = temp[0];
                    mailPort = int.Parse(temp[1]);
                }
                catch
                {
                    // The host is still empty here only when the part before the colon was empty,
                    // and then the whole setting is used as the server name.
                    if (mailServer == "")
                    {
                        mailServer = mail.SmtpServer;
                    }
                    mailPort = 25;
                }
            }
            else
            {
                mailServer = mail.SmtpServer;
                mailPort = 25;
            }

            SmtpClient client = new SmtpClient(mailServer);
            client.Port = mailPort;
            // The client is shared, so a switch to SSL made for one recipient carries over to the
            // ones after it.
            client.UseDefaultCredentials = false;
            client.DeliveryMethod = SmtpDeliveryMethod.Network;
            if (mail.To != null)
            {
                foreach (string to in mail.To)
                {
                    using (MailMessage message = new MailMessage(mail.From, to, mail.Subject, mail.Body))
                    {
                        message.IsBodyHtml = mail.IsBodyHtml;
                        message.BodyEncoding = mail.Encoding;

                        //添加附件
                        if (mail.Attachments != null)
                        {
                            foreach (string att in mail.Attachments)
                            {
                                // Each message opens its own attachments from the file paths
                                // given. Disposing the message at the end of the using block
                                // releases them.
                                Attachment attachment = new Attachment(att);
                                message.Attachments.Add(attachment);
                            }
                        }

                        //用户名和密码只在SSL连接上发送
                        if (!TrySendMail(client, message))
                        {
                            client.EnableSsl = true;
                            client.Credentials = new NetworkCredential(mail.UserName, mail.UserPassword);
                            // With EnableSsl now true, a second failure makes TrySendMail rethrow.
                            // That stops the recipients still left in the loop.
                            TrySendMail(client, message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 工作方法
        /// </summary>
        /// <param name="client"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool TrySendMail(SmtpClient client, MailMessage message)
        {
            try
            {
                client.Send(message);
                return true;
            }
            catch (Exception ex)
            {
                // A failure without SSL returns false so the caller can retry with SSL; a failure
                // with SSL already on is rethrown.
                if (client != null && !client.EnableSsl)
                {
                    return false;
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 接收电子邮件
        /// </summary>
        /// <returns></returns>
        public Mail[] Recieve()
        {
            return null;
        }
        #endregion
    }
}
