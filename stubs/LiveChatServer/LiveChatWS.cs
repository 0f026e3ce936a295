/*
 * Stand-in for the LiveChat web site's service LiveChat.asmx (served under /LiveChatCP/), which is
 * not part of this repository: only resetLiveChatPassword, the one operation the client calls (the
 * logon's "find password"). It works on the store; the mail that the real service sends is shown
 * on the console.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace LiveChat.Server
{
    [ServiceContract]
    public interface LiveChatWSSoap
    {
        [OperationContract(Action = "http://tempuri.org/resetLiveChatPassword", ReplyAction = "*")]
        int resetLiveChatPassword(string companynamekey, int secondsearchtype, string secondsearchtext, out string message);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class LiveChatWS : LiveChatWSSoap
    {
        private Store store;
        private Random random = new Random();

        public LiveChatWS(Store store)
        {
            this.store = store;
        }

        /// <summary>
        /// Finds the administrator (RoleId 1) of the company of that name by the second search:
        /// type 0 the company id, 1 the administrator's user id, 2 the administrator's e-mail. Gives
        /// that administrator a new password and returns 1, else 0 with the reason in message.
        /// </summary>
        public int resetLiveChatPassword(string companynamekey, int secondsearchtype, string secondsearchtext, out string message)
        {
            lock (store.Lock)
            {
                DataRow[] companies = Array.FindAll(store.Data.Tables["Company"].Select(), c => string.Equals((string)c["CompanyName"], companynamekey.Trim(), StringComparison.OrdinalIgnoreCase));
                if (companies.Length == 0)
                {
                    message = "NOTFOUND";
                    return 0;
                }
                if (secondsearchtype < 0 || secondsearchtype > 2)
                {
                    message = "NEEDMOREINFO";
                    return 0;
                }
                List<DataRow> admins = new List<DataRow>();
                foreach (DataRow company in companies)
                {
                    if (secondsearchtype == 0 && company["CompanyId"].ToString() != secondsearchtext.Trim())
                    {
                        continue;
                    }
                    foreach (DataRow user in store.Data.Tables["Users"].Select("RoleId=1 and CompanyId=" + company["CompanyId"]))
                    {
                        if (secondsearchtype == 0 || string.Equals((string)user[secondsearchtype == 1 ? "UserId" : "Email"], secondsearchtext.Trim(), StringComparison.OrdinalIgnoreCase))
                        {
                            admins.Add(user);
                        }
                    }
                }
                message = admins.Count == 0 ? "INACCURACY" : admins.Count > 1 ? "TOOMANYADMIN" : "";
                if (secondsearchtype == 0 && admins.Count == 0 && Array.Exists(companies, c => c["CompanyId"].ToString() == secondsearchtext.Trim()))
                {
                    message = "NOADMIN";
                }
                if (admins.Count != 1)
                {
                    return 0;
                }
                string password = "";
                for (int i = 0; i < 8; i++)
                {
                    password += "abcdefghijkmnpqrstuvwxyz23456789"[random.Next(32)];
                }
                admins[0]["UserPassword"] = password;
                store.Save();
                Console.WriteLine("mail to {0} ({1}, company {2}): your new LiveChat password is {3}", admins[0]["Email"], admins[0]["UserId"], admins[0]["CompanyId"], password);
                return 1;
            }
        }
    }
}
