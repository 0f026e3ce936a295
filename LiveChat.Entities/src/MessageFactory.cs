/*
 * Turns a raw text message into a typed message object by reading the code in front of the first
 * split tag and picking a MessageBase subclass for it. Instance is the entry point, and every
 * object it builds gets both that code and the whole unsplit text, so the subclass constructors
 * read the remaining fields. The caller then passes a Session to dispatch to act on the message.
 * Text without the split tag, an empty code, or an exception while building gives null, while an
 * unmatched code gives an UnknowMessage.
 */
using System;
using LiveChat.ToolKit;
namespace LiveChat.Entities
{
		// Factory Class
	public class MessageFactory
	{
		/// <summary>
		/// Returns null in three cases: messageData has no split tag, the text before the first tag
		/// trims to empty, or an exception is thrown inside the try. A null messageData throws at
		/// the IndexOf call, which sits outside the try, so that exception reaches the caller.
		/// </summary>
		public static MessageBase Instance(String messageData)
        {
            String m_messageCode = String.Empty;
            // Stays null unless a constructor below finishes, so a constructor that throws leaves
            // the method returning null.
            MessageBase m_message = null;
            if (messageData.IndexOf(MessageClass.MessageSplitTag) > -1)
            {
                try
                {
                    // StringSplitOptions.None keeps empty pieces, so tag[0] is always the text
                    // before the first tag, even when that text is empty.
                    String[] tag = messageData.Split(new String[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                    // Trim drops surrounding whitespace before the match, so " Chat " becomes
                    // "Chat". The switch compares case-sensitively, so "chat" still falls to the
                    // default branch.
                    m_messageCode = tag[0].Trim();
                    // A message that starts with the tag, or has only whitespace before it, ends
                    // here with null instead of reaching the default branch.
                    if (m_messageCode == String.Empty)
                    {
                        return null;
                    }
                    // Several codes map to the same class, for example three transfer codes to
                    // TransferMessage. Each object keeps its own code in messageCode, so the class
                    // can tell these cases apart.
                    switch (m_messageCode)
                    {
                        //Common
                        case "Reconnect":
                            m_message = new ReconnectMessage(m_messageCode, messageData);
                            break;
                        case "REDIRECT":
                            m_message = new RedirectMessage(m_messageCode, messageData);
                            break;
						case "LiveChatMessage":
                            m_message = new LiveChatMessage(m_messageCode, messageData);
                            break;
                        // The logout code builds the same class as "LiveChatMessage"; only the
                        // stored code differs between the two.
                        case "LiveChatLogoutMessage":
                            m_message = new LiveChatMessage(m_messageCode, messageData);
                            break;
                        case "Update":
                            m_message = new UpdateMessage(m_messageCode, messageData);
                            break;
                        case "Connected":
                            m_message = new ConnectedMessage(m_messageCode, messageData);
                            break;
                        case "WebRoot":
                            m_message = new WebRootMessage(m_messageCode, messageData);
                            break;
                        //与webserver连接测试
                        case "SocketTest":
                            // The code "SocketTest" is handled by ServerFeebackMessage.
                            m_message = new ServerFeebackMessage(m_messageCode, messageData);
                            break;
                        case "UserChat":
                            m_message = new UserChatMessage(m_messageCode, messageData);
                            break;
                        case "DeleteUserResult":
                            m_message = new OperateUserMessage(m_messageCode, messageData);
                            break;
                        case "EnableUserResult":
                            m_message = new OperateUserMessage(m_messageCode, messageData);
                            break;
                        case "DisableService":
                            m_message = new OperateUserMessage(m_messageCode, messageData);
                            break;
                        // Three codes ("MonitorChat", "UserChat" and "Chat") all build
                        // UserChatMessage.
                        case "MonitorChat":
                            m_message = new UserChatMessage(m_messageCode, messageData);
                            break;
                        case "SendTransfer":
                            m_message = new TransferMessage(m_messageCode, messageData);
                            break;
                        case "AcceptTransfer":
                            m_message = new TransferMessage(m_messageCode, messageData);
                            break;
                        case "RejectTransfer":
                            m_message = new TransferMessage(m_messageCode, messageData);
                            break;
                        case "MoveKnowledgeResult":
                            m_message = new KnowledgeResultMessage(m_messageCode, messageData);
                            break;
                        case "DeleteKnowledgeResult":
                            m_message = new KnowledgeResultMessage(m_messageCode, messageData);
                            break;
                        case "DeleteGroupResult":
                            m_message = new DeleteGroupResultMessage(m_messageCode, messageData);
                            break;
                        case "SetDefaultGroupResult":
                            m_message = new SetDefaultGroupResultMessage(m_messageCode, messageData);
                            break;
                        case "ReturnSystemLog":
                            m_message = new DownLoadAdminHistoryMessage(m_messageCode, messageData);
                            break;
                        case "BreakChat":
                            m_message = new BreakChatMessage(m_messageCode, messageData);
                            break;
                        case "Chat":
                            m_message = new UserChatMessage(m_messageCode, messageData);
                            break;
                        case "UserChangeStatus":
                            m_message = new ServiceChangeStatusMessage(m_messageCode, messageData);
                            break;
                        case "StartChat":
                            m_message = new StartChatMessage(m_messageCode, messageData);
                            break;
                        case "ServiceConnected":
                            m_message = new ServiceConnectedMessage(m_messageCode, messageData);
                            break;
                        case "ServiceLogout":
                            m_message = new ServiceLogoutMessage(m_messageCode, messageData);
                            break;
                        case "ReturnHistoryUrl":
                            m_message = new DownLoadHistoryMessage(m_messageCode, messageData);
                            break;
                        case "UpdateKnowledge":
                            m_message = new UpdateKnowledgeMessage(m_messageCode, messageData);
                            break;
                        case "AcceptInvite":
                            m_message = new VisitorAcceptInviteMessage(m_messageCode, messageData);
                            break;
                        case "ReturnDownKnowledge":
                            m_message = new DownloadKnowledgeMessage(m_messageCode, messageData);
                            break;
                        case "VisitorChangeStatus":
                            m_message = new VisitorChangeStatusMessage(m_messageCode, messageData);
                            break;
                        case "VisitorData":
                            m_message = new VisitorDataMessage(m_messageCode, messageData);
                            break;
                        case "JoinVisitor":
                            m_message = new JoinVisitorMessage(m_messageCode, messageData);
                            break;
                        case "ReturnVisitors":
                            m_message = new VisitorListMessage(m_messageCode, messageData);
                            break;
                        case "SendRequest":
                            m_message = new VisitorChatRequestMessage(m_messageCode, messageData);
                            break;
                        case "SendMessage":
                            m_message = new VisitorChatMessageMessage(m_messageCode, messageData);
                            break;
                        case "LogoutService":
                            m_message = new LogoutServiceMessage(m_messageCode, messageData);
                            break;
                        case "EndChat":
                            m_message = new EndChatMessage(m_messageCode, messageData);
                            break;
                        case "UnreplyOfflineMessageCount":
                            m_message = new UnreplyOMCountMessage(m_messageCode, messageData);
                            break;
                        case "LockOfflineMessage":
                            m_message = new OfflineMessageLockResultMessage(m_messageCode, messageData);
                            break;
                        case "AddToBlackList":
                            m_message = new AddToBlackLisMessage(m_messageCode, messageData);
                            break;
                        case "SYSINFO":
                            m_message = new SystemMessage(m_messageCode, messageData);
                            break;
                        //Unknow Message
                        default:
                            // Any non-empty code not listed above ends up here, so for input that
                            // contains the tag a null result comes only from an empty code or a
                            // thrown exception.
                            m_message = new UnknowMessage(m_messageCode, messageData);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so the caller only sees a null
                    // return and must check for it.
                    UserErrorLog.Log(ex, "处理消息出错");
                }
            }
            return m_message;
        }
	}
    /// <summary>
    /// Base type for every message the factory builds. Subclasses take their fields from rawMessage
    /// and implement dispatch.
    /// </summary>
    public abstract class MessageBase
    {
        /// <summary>
        /// The caller passes the session that the message acts on. Each subclass decides what
        /// dispatching means for its code.
        /// </summary>
        public abstract void dispatch(Session clientSession);

        /// <summary>
        /// Stores both values unchanged. Any parsing of the message body is left to the subclass.
        /// </summary>
        public MessageBase(String code, String data)
        {
            messageCode = code;
            rawMessage = data;
        }
        /// <summary>
        /// Still holds the leading code and the split tags exactly as received, so a subclass that
        /// splits it again finds the code as the first piece.
        /// </summary>
        protected String rawMessage;
        /// <summary>
        /// The trimmed code that selected the class in the factory. It lets classes shared by
        /// several codes tell which case they are in.
        /// </summary>
        protected String messageCode;
    }
}
