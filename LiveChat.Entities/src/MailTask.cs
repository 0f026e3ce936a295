/*
 * Sends one reply mail on a new background thread so the caller never waits. SendMail returns true
 * at once, and Send retries a failed post after a pause until no retries are left.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    [Serializable]
    public class MailTask
    {
        private LiveChat.ToolKit.Mail replayMail;
        public LiveChat.ToolKit.Mail ReplayMail
        {
            set { replayMail = value; }
        }

        public bool SendMail()
        {
            // The retry count is read from the TaskRetryTimes app setting on every call and
            // replaces the default of 5.
            retryTimes = int.Parse(System.Configuration.ConfigurationManager.AppSettings["TaskRetryTimes"],LangFactory.CultureInfo);
            System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(Send));
            t.Start();
            return true;
        }

        private int retryTimes = 5;
        private const int sleepTime = 10000;

        private void Send()
        {
            try
            {
                LiveChat.ToolKit.MailPoster poster = new MailPoster();
                poster.Send(replayMail);
            }
            catch (Exception ex)
            {
                // Each failure uses up one retry, sleeps sleepTime (10 s) and then recurses. With
                // 3 retries the mail is tried at most 4 times.
                if (retryTimes > 0)
                {
                    retryTimes--;
                    System.Threading.Thread.Sleep(sleepTime);
                    Send();
                }
                else
                {
                    UserErrorLog.Log(ex, "MailTask Send() Exception");
                }
            }
        }
    }
}
