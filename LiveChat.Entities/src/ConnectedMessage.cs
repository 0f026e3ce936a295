/*
 * Handles the server's logon reply. It parses the logon result and, on success, deserializes the
 * user record from the fifth field into the static LCUser state and chooses the interface
 * language. On every path it then raises the logon event through UserMessageProcessor. The event
 * carries either the parsed result or Failed if processing the user record throws.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class ConnectedMessage : MessageBase
    {
        public ConnectedMessage(string code, string messageData) : base(code, messageData) { }


        public override void dispatch(Session clientSession)
        {

            // At most 5 pieces, so parameters[4] keeps everything after the fourth separator,
            // separators included, and the serialized user record may contain the separator text.
            var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 5, StringSplitOptions.None);

            // Enum.Parse throws for a name that is not a LogonResult member, and this sits outside
            // the try block below, so such a message never reaches ExecuteLogon.
            LogonResult ret = (LogonResult)Enum.Parse(typeof(LogonResult), parameters[2]);
            TestLiveUser t = null;
            // Stays UNKNOW unless the user record is fully parsed, so a failed or short reply
            // reports UNKNOW.
            UserType userType = UserType.UNKNOW;
            string res = "";
            if (ret == LogonResult.Successed)
            {
                try
                {
                    // A payload under 10 characters is only logged: ret stays Successed and LCUser
                    // is left untouched.
                    if (parameters[4].Length < 10)
                    {
                        UserErrorLog.Log(new Exception("收到登录消息错误"), "--客服上线已经使用另外的指令");
                    }
                    else
                    {
                        // Each successful logon starts a new Stopwatch that replaces any earlier
                        // one.
                        LCUser.SysTimer = new System.Diagnostics.Stopwatch();
                        LCUser.SysTimer.Reset();
                        LCUser.SysTimer.Start();

                        // If the cast yields null, LCUser.User is assigned null before
                        // t.AutoUserId throws, and the catch then turns the result into Failed.
                        t = Serializer.ConvertToObject(parameters[4], typeof(TestLiveUser)) as TestLiveUser;

                        LCUser.User = t;
                        LCUser.AutoUserId = t.AutoUserId;
                        LCUser.CompanyId = t.CompanyId;
                        LCUser.UserId = t.UserId;
                        LCUser.UserName = t.UserName;
                        LCUser.ServerDateTime = t.LogonTime;
                        LCUser.AuthCode = t.AuthCode;

                        // The second field is matched to UserType ignoring case.
                        userType = (UserType)Enum.Parse(typeof(UserType), parameters[1], true);
                        LCUser.UserType = userType;

                        #region 设置用户界面语言
                        // Only the exact, case-sensitive strings "zh-CN", "zh-TW" and "EN" match
                        // here, so "en" or "zh-cn" fall through to the culture check.
                        switch (t.Language)
                        {
                            case "zh-CN":
                                LCUser.ClientLanugage = ClientLanguageType.Simplified_Chinese;
                                break;
                            case "zh-TW":
                                LCUser.ClientLanugage = ClientLanguageType.Traditional_Chinese;
                                break;
                            case "EN":
                                LCUser.ClientLanugage = ClientLanguageType.English;
                                break;
                            default:
                                SetLanguageByCulture();
                                break;
                        }
                        #endregion

                    }
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "处理登录结果时发生错误");
                    // Any exception in the block reports the logon as Failed, but LCUser fields
                    // assigned before the exception keep their new values.
                    ret = LogonResult.Failed;
                }
            }

            UserMessageProcessor.ExecuteLogon(this, new LogonEventArgs(ret, userType));
        }


        /// <summary>
        /// Falls back to the current Windows culture. Its lower-cased name "zh-cn" or "zh-chs"
        /// gives Simplified Chinese, "zh-tw" or "zh-cht" gives Traditional Chinese, and any other
        /// name, for example "zh-hk" or "fr-fr", gives English.
        /// </summary>
        private void SetLanguageByCulture()
        {
            System.Globalization.CultureInfo curCulture = System.Globalization.CultureInfo.CurrentCulture;
            switch (curCulture.Name.ToLower())
            {
                case "zh-cn":
                case "zh-chs":
                    LCUser.ClientLanugage = ClientLanguageType.Simplified_Chinese;
                    break;
                case "zh-tw":
                case "zh-cht":
                    LCUser.ClientLanugage = ClientLanguageType.Traditional_Chinese;
                    break;
                default:
                    LCUser.ClientLanugage = ClientLanguageType.English;
                    break;
            }
        }
    }
}
