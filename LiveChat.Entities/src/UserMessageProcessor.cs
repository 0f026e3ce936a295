/*
 * Acts as a static hub between the chat client's TCP connection and the rest of the program. It
 * owns a two-thread job pool that turns raw server datagrams into dispatched messages, and it
 * keeps one multicast handler field per notification, which callers raise through the matching
 * Execute method. Data flows from the TCP client's received-datagram callback into AddJob, then
 * onto a pool worker in pool_ProcessThreadJob, where it is split into terminated messages and
 * handed to MessageFactory for dispatch. Start must run before AddJob or Init, because jobs are
 * skipped while the running flag is false. Stop, ClientDisconnect and a server disconnect each
 * wipe every subscribed handler through ClearEvents, so subscribers must register again
 * afterwards.
 */
namespace LiveChat.Entities
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 消息处理类
    /// </summary>
    public static class UserMessageProcessor
    {
        /// <summary>
        /// Shared switch for the pool lifecycle. Start sets it only after the new pool's threads
        /// have started. AddJob drops jobs while it is false. Stop clears it before tearing the
        /// pool down, so a later Start builds a fresh pool instead of reusing the stopped one.
        /// </summary>
        private static bool isrunning = false;
        /// <summary>
        /// 重定向事件，只供加载加注册使用！
        /// </summary>
        private static DefaultEvent m_OnRedirect;
        /// <summary>
        /// 重连事件处理器，只供加载加注册使用！
        /// </summary>
        private static DefaultEvent m_OnReconnect;
        /// <summary>
        /// 连接相应事件
        /// </summary>
        private static MessageEvent m_OnConnectedServer;
        /// <summary>
        /// 断开连接事件
        /// </summary>
        private static MessageEvent m_OnDisconnectedServer;
        /// <summary>
        /// 消息处理
        /// </summary>
        private static MessageEvent m_ReceivedMessage;
        /// <summary>
        /// 客服消息处理
        /// </summary>
        private static DefaultEvent m_OnLiveChatMessage;
        /// <summary>
        /// 转连处理
        /// </summary>
        private static TransferEvent m_OnTransferChat;
        /// <summary>
        /// 用户消息处理
        /// </summary>
        private static UserMessageEvent m_OnUserMessage;
        /// <summary>
        /// 客服状态事件
        /// </summary>
        private static ServiceChangeStatusEvent m_OnServiceChangeStatus;
        /// <summary>
        /// 客户端下载了知识库文件
        /// </summary>
        private static DefaultEvent m_DownloadKnowledgeEvent;
        /// <summary>
        /// 开始聊天会话
        /// </summary>
        private static ChatSessionEvent m_OnChatStart;
        /// <summary>
        /// 结束聊天会话
        /// </summary>
        private static ChatSessionEvent m_OnChatEnd;
        /// <summary>
        /// 添加到黑名单
        /// </summary>
        private static ChatSessionEvent m_OnAddToBlackList;
        /// <summary>
        /// 升级客户端
        /// </summary>
        private static DefaultEvent m_OnUpdate;
        /// <summary>
        /// 客服服务器来信(返回数据，提交客户信息)
        /// </summary>
        private static DefaultEvent m_OnServerFeedback;
        /// <summary>
        /// 系统提示,想这个事件中注册相应处理方法，处理消息,处理信息
        /// </summary>
        private static DefaultEvent m_OnSystemPrompt;
        /// <summary>
        /// 得到WEB ROOT目录
        /// </summary>
        private static MessageEvent m_OnReceivedWebRoot;
        /// <summary>
        /// 用户请求登录,当接到用户请求登录时会产生此事件
        /// </summary>
        private static LogonEvent m_OnLogon;
        /// <summary>
        /// 接到不识别的请求时的处理方式,如果组件不能识别指令时,会产生此事件
        /// </summary>
        private static MessageEvent m_OnUnknowMessage;
        /// <summary>
        /// 用户事件处理
        /// </summary>
        private static UserEvent m_OnUserEvent;
        /// <summary>
        /// 知识库操作事件
        /// </summary>
        private static DefaultEvent m_OnKnowledgeOperate;
        /// <summary>
        /// 设置默认分组事件
        /// </summary>
        private static DefaultEvent m_OnSetDefaultGroup;
        /// <summary>
        /// 删除分组事件
        /// </summary>
        private static DeleteGroupEvent m_OnDeleteGroup;
        /// <summary>
        /// 客服登录成功事件
        /// </summary>
        private static ServiceConnectedEvent m_OnServiceConnected;
        /// <summary>
        /// 客服登出成功事件
        /// </summary>
        private static ServiceLogoutEvent m_OnServiceLogout;
        /// <summary>
        /// 客户端下载客服记录事件
        /// </summary>
        private static DefaultEvent m_DownloadAdminHistoryEvent;
        /// <summary>
        /// 下载会话历史事件
        /// </summary>
        private static DefaultEvent m_DownloadHistoryEvent;
        /// <summary>
        /// 知识库更新事件
        /// </summary>
        private static DefaultEvent m_ReceiveKnowledgeUpdate;
        /// <summary>
        /// 访客状态改变
        /// </summary>
        private static VisitorChangeStatusEvent m_OnVisitorChangeStatus;
        /// <summary>
        /// 客服请求退出服务事件
        /// </summary>
        private static UserEvent m_OnLogoutService;
        /// <summary>
        /// 接收到离线消息事件
        /// </summary>
        private static MessageEvent m_ReceivedUnreplyMessageCount;
        /// <summary>
        /// 接收到离线消息锁定结果事件
        /// </summary>
        private static MessageEvent m_ReceivedOfflineMessageLockResult;
        /// <summary>
        /// 接收到访客数量事件
        /// </summary>
        private static MessageEvent m_ReceiveVisitorList;
        /// <summary>
        /// 接收到访客数据事件
        /// </summary>
        private static MessageEvent m_ReceiveVisitorData;
        /// <summary>
        /// 有访客进入事件
        /// </summary>
        private static MessageEvent m_JoinVisitor;
        /// <summary>
        /// 收到访客发起对话邀请事件
        /// </summary>
        private static MessageEvent m_ReceiveVisitorChatRequest;
        /// <summary>
        /// 访客接受了对话邀请事件
        /// </summary>
        private static ChatSessionEvent m_VisitorAcceptInvite;
        /// <summary>
        /// 收到访客聊天消息事件
        /// </summary>
        private static UserMessageEvent m_ReceiveVisitorChatMessage;

        /// <summary>
        /// 清理事件,提取提取UserMessageProcessor中所有已经注册的事件
        /// </summary>
        /// <remarks> 此方法在掉线，重连和停止客户端的时候会调用</remarks>
        public static void ClearEvents()
        {
            // Nulls every handler field declared above, all 38 of them. After this call no Execute
            // method reaches any subscriber until code subscribes again. Stop, ClientDisconnect
            // and the disconnect callback all call it, so a handler registered before a disconnect
            // or stop does not survive it.
            try
            {
                m_OnLogon = null;
                m_OnUnknowMessage = null;
                m_OnLogoutService = null;
                m_OnConnectedServer = null;
                m_OnDisconnectedServer = null;
                m_ReceivedMessage = null;
                m_OnReceivedWebRoot = null;
                m_DownloadHistoryEvent = null;
                m_DownloadAdminHistoryEvent = null;
                m_OnSetDefaultGroup = null;
                m_OnVisitorChangeStatus = null;
                m_OnServiceConnected = null;
                m_OnServiceLogout = null;
                m_OnSystemPrompt = null;
                m_OnChatEnd = null;
                m_OnChatStart = null;
                m_DownloadKnowledgeEvent = null;
                m_OnServiceChangeStatus = null;
                m_OnUserMessage = null;
                m_ReceiveVisitorChatMessage = null;
                m_OnDeleteGroup = null;
                m_ReceivedUnreplyMessageCount = null;
                m_ReceiveVisitorList = null;
                m_ReceiveVisitorData = null;
                m_JoinVisitor = null;
                m_ReceiveVisitorChatRequest = null;
                m_OnTransferChat = null;
                m_OnUserEvent = null;
                m_ReceivedOfflineMessageLockResult = null;
                m_OnKnowledgeOperate = null;
                m_OnServerFeedback = null;
                m_ReceiveKnowledgeUpdate = null;
                m_OnUpdate = null;
                m_OnLiveChatMessage = null;
                m_VisitorAcceptInvite = null;
                m_OnReconnect = null;
                m_OnRedirect = null;
                m_OnAddToBlackList = null;
            }
            catch (Exception exception)
            {
                UserErrorLog.Log(exception, "清理UMP事件出错");
            }
        }

        /// <summary>
        /// 重定向
        /// </summary>
        public static event DefaultEvent OnRedirect
        {
            // Synchronized on a static accessor takes the lock on the UserMessageProcessor type
            // object. Adds and removes on any of these events are therefore serialized against
            // each other, and two threads cannot lose a subscription in the read, combine and
            // write-back sequence.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine returns value alone when the field is null; otherwise it
                // returns a new invocation list with value appended. Handlers therefore run in the
                // order they subscribed, and subscribing the same handler twice makes it run twice
                // per raise.
                m_OnRedirect = (DefaultEvent)System.Delegate.Combine(m_OnRedirect, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Delegate.Remove drops the last matching occurrence of value. Removing a handler
                // that was never added leaves the field unchanged. Removing the only handler sets
                // the field back to null, which the Execute method treats as having no
                // subscribers.
                m_OnRedirect = (DefaultEvent)System.Delegate.Remove(m_OnRedirect, value);
            }
        }
        /// <summary>
        /// 执行重定向
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteRedirect(object sender, DefaultEventArgs e)
        {
            // All registered handlers run synchronously on the caller's thread, in subscription
            // order. If one throws, the rest of the invocation list is skipped and the exception
            // is logged here instead of reaching the caller, so the caller cannot tell that a
            // handler failed.
            try
            {
                // A null field means there are no subscribers, which includes the state right
                // after ClearEvents. Without this check the invocation would throw
                // NullReferenceException, and the catch would only log it.
                if(m_OnRedirect != null)
                {
                    m_OnRedirect(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteRedirect方法出错");
            }
        }
        /// <summary>
        /// 重连事件处理
        /// </summary>
        public static event DefaultEvent OnReconnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Reconnect listeners stay in this field only until the next ClearEvents. Stop,
                // ClientDisconnect and the disconnect callback all clear it, so a listener that
                // should hear about later reconnects has to be added again after each of those
                // calls.
                m_OnReconnect = (DefaultEvent)System.Delegate.Combine(m_OnReconnect, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnReconnect = (DefaultEvent)System.Delegate.Remove(m_OnReconnect, value);
            }
        }
        /// <summary>
        /// 执行重连
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteReconect(object sender, DefaultEventArgs e)
        {
            try
            {
                if (m_OnReconnect != null)
                {
                    // The invocation uses the list the field held when it was read. A handler
                    // added by another thread while this runs is not included, because Combine
                    // builds a new list and leaves the one being invoked unchanged.
                    m_OnReconnect(sender, e);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteReconect方法出错");
            }
        }

        /// <summary>
        /// 连接到服务器
        /// </summary>
        public static event MessageEvent OnConnectedServer
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Handlers here are reached from LCUser_Client_ConnectedServer after a connection
                // made by ClientConnect. On the first connection after Reconnect,
                // Reconnect_ConnectedServer runs instead and this event is not raised for that
                // connection.
                m_OnConnectedServer = (MessageEvent)System.Delegate.Combine(m_OnConnectedServer, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnConnectedServer = (MessageEvent)System.Delegate.Remove(m_OnConnectedServer, value);
            }
        }

        /// <summary>
        /// 执行连接相关事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteConnectedServer(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_OnConnectedServer != null)
                {
                    // When raised from LCUser_Client_ConnectedServer, sender is the NetEventArgs
                    // itself and the message text is empty, so a handler gets the client from e
                    // rather than from a sender of the TCP client type.
                    m_OnConnectedServer(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteConnectedServer方法出错");
            }
        }
        /// <summary>
        /// 断开服务器连接
        /// </summary>
        public static event MessageEvent OnDisconnectedServer
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnDisconnectedServer = (MessageEvent)System.Delegate.Combine(m_OnDisconnectedServer, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnDisconnectedServer = (MessageEvent)System.Delegate.Remove(m_OnDisconnectedServer, value);
            }
        }
        /// <summary>
        /// 执行断开连接后的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteDisconnectedServer(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_OnDisconnectedServer != null)
                {
                    // LCUser_Client_DisConnectedServer raises this just before it clears all
                    // handlers. It is therefore the last notification any subscriber receives
                    // before it has to register again.
                    m_OnDisconnectedServer(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteDisconnectedServer方法出错");
            }
        }

        /// <summary>
        /// 接到客户端消息
        /// 如果相应的命令类未被实例化那么此事件将不被调用,因为此事件只是消息命令类的一个静态变量
        /// </summary>
        public static event MessageEvent OnReceivedMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ReceivedMessage = (MessageEvent)System.Delegate.Combine(m_ReceivedMessage, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ReceivedMessage = (MessageEvent)System.Delegate.Remove(m_ReceivedMessage, value);
            }
        }

        /// <summary>
        /// 执行网络消息事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteRecievedMessage(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_ReceivedMessage != null)
                {
                    // Nothing is buffered when the list is empty. A message raised before any
                    // handler has subscribed, or after ClearEvents, is lost rather than delivered
                    // later.
                    m_ReceivedMessage(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteRecievedMessage方法出错");
            }
        }
        /// <summary>
        /// 处理实时对话的消息
        /// </summary>
        public static event DefaultEvent OnLiveChatMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnLiveChatMessage = (DefaultEvent)System.Delegate.Combine(m_OnLiveChatMessage, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnLiveChatMessage = (DefaultEvent)System.Delegate.Remove(m_OnLiveChatMessage, value);
            }
        }
        /// <summary>
        /// 执行客服消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteLiveChatMessage(object sender, DefaultEventArgs e)
        {
            try
            {
                if(m_OnLiveChatMessage != null)
                {
                    // Handlers receive DefaultEventArgs. A chat view that subscribed before a
                    // disconnect gets nothing here until it subscribes again, because the
                    // disconnect callback empties this list along with all the others.
                    m_OnLiveChatMessage(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteLiveChatMessage方法出错");
            }
        }
        /// <summary>
        /// 转连，指将此次会话转事件，将当前会话转交给其他对象
        /// </summary>
        public static event TransferEvent OnTransferChat
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnTransferChat = (TransferEvent)System.Delegate.Combine(m_OnTransferChat, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnTransferChat = (TransferEvent)System.Delegate.Remove(m_OnTransferChat, value);
            }
        }

        /// <summary>
        /// 执行转连事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteTransferMessage(object sender, TransferEventArgs e)
        {
            try
            {
                if(m_OnTransferChat != null)
                {
                    // Failures are logged under the text 执行OnTransferChat方法出错, which names the
                    // event rather than this method, so search logs by that text.
                    m_OnTransferChat(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行OnTransferChat方法出错");
            }
        }
        /// <summary>
        /// 用户消息
        /// </summary>
        public static event UserMessageEvent OnUserMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnUserMessage = (UserMessageEvent)System.Delegate.Combine(m_OnUserMessage, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnUserMessage = (UserMessageEvent)System.Delegate.Remove(m_OnUserMessage, value);
            }
        }

        /// <summary>
        /// 执行用户消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteUserMessage(object sender, UserMessageEventArgs e)
        {
            try
            {
                if(m_OnUserMessage != null)
                {
                    // A handler that throws hides the message from every handler after it in the
                    // list; only the log line records that it happened.
                    m_OnUserMessage(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行OnUserMessage方法出错");
            }
        }
        /// <summary>
        /// 注册服务器改变状态的事件
        /// </summary>
        public static event ServiceChangeStatusEvent OnServiceChangeStatus
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // The status arguments arrive as ServiceChangeStatusEventArgs, a different type
                // from the visitor status event further down. The two events keep separate lists,
                // and a handler on one never sees the other's changes.
                m_OnServiceChangeStatus = (ServiceChangeStatusEvent)System.Delegate.Combine(m_OnServiceChangeStatus, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnServiceChangeStatus = (ServiceChangeStatusEvent)System.Delegate.Remove(m_OnServiceChangeStatus, value);
            }
        }

        /// <summary>
        /// 执行客服状态事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteServiceChangeStatus(object sender, ServiceChangeStatusEventArgs e)
        {
            try
            {
                if(m_OnServiceChangeStatus != null)
                {
                    m_OnServiceChangeStatus(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteServiceChangeStatus方法出错");
            }
        }
        /// <summary>
        /// 下载知识库
        /// </summary>
        public static event DefaultEvent DownloadKnowledgeEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_DownloadKnowledgeEvent = (DefaultEvent)System.Delegate.Combine(m_DownloadKnowledgeEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_DownloadKnowledgeEvent = (DefaultEvent)System.Delegate.Remove(m_DownloadKnowledgeEvent, value);
            }
        }
        /// <summary>
        /// 执行下载知识库事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteDownloadKnowledge(object sender, DefaultEventArgs e)
        {
            try
            {
                if(m_DownloadKnowledgeEvent != null)
                {
                    // Knowledge-download listeners share DefaultEvent with several other events,
                    // so one handler method may be attached to more than one of them. It can tell
                    // them apart only by which event it was added to.
                    m_DownloadKnowledgeEvent(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteDownloadKnowledge方法出错");
            }
        }
        /// <summary>
        /// 注册开始会话事件
        /// </summary>
        public static event ChatSessionEvent OnChatStart
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Chat start, chat end, adding to the blacklist and a visitor accepting an invite
                // all use ChatSessionEvent. A handler method with that signature can be subscribed
                // to any of them, but each keeps its own invocation list.
                m_OnChatStart = (ChatSessionEvent)System.Delegate.Combine(m_OnChatStart, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnChatStart = (ChatSessionEvent)System.Delegate.Remove(m_OnChatStart, value);
            }
        }

        /// <summary>
        /// 执行开始会话的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteStartChat(object sender, ChatSessionEventArgs e)
        {
            try
            {
                if(m_OnChatStart != null)
                {
                    // Raises chat-start handlers with the ChatSessionEventArgs unchanged; all
                    // handlers see the same args instance in order, so a change one handler makes
                    // to it is visible to the next.
                    m_OnChatStart(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteStartChat方法出错");
            }
        }
        /// <summary>
        /// 注册会话结束事件
        /// </summary>
        public static event ChatSessionEvent OnChatEnd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnChatEnd = (ChatSessionEvent)System.Delegate.Combine(m_OnChatEnd, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnChatEnd = (ChatSessionEvent)System.Delegate.Remove(m_OnChatEnd, value);
            }
        }
        /// <summary>
        /// 执行会话结束事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteEndChat(object sender, ChatSessionEventArgs e)
        {
            try
            {
                if(m_OnChatEnd != null)
                {
                    // Chat-end handlers run on whatever thread calls this method. That is a pool
                    // worker when the call comes from a dispatched server message, so UI handlers
                    // must marshal to their own thread.
                    m_OnChatEnd(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteEndChat方法出错");
            }
        }
        /// <summary>
        /// 注册添加黑名单事件
        /// </summary>
        public static event ChatSessionEvent OnAddToBlackList
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnAddToBlackList = (ChatSessionEvent)System.Delegate.Combine(m_OnAddToBlackList, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnAddToBlackList = (ChatSessionEvent)System.Delegate.Remove(m_OnAddToBlackList, value);
            }
        }
        /// <summary>
        /// 执行添加黑名单事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteAddToBlackList(object sender, ChatSessionEventArgs e)
        {
            try
            {
                if(m_OnAddToBlackList != null)
                {
                    // Blacklist handlers are invoked with the same try/catch pattern: one throwing
                    // stops the rest and is logged under this method's name.
                    m_OnAddToBlackList(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteAddToBlackList方法出错");
            }
        }
        /// <summary>
        /// 升级客户端
        /// </summary>
        public static event DefaultEvent OnUpdate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnUpdate = (DefaultEvent)System.Delegate.Combine(m_OnUpdate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnUpdate = (DefaultEvent)System.Delegate.Remove(m_OnUpdate, value);
            }
        }
        /// <summary>
        /// 执行升级客户端事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteUpdate(object sender, DefaultEventArgs e)
        {
            try
            {
                if(m_OnUpdate != null)
                {
                    // Update listeners get DefaultEventArgs with no type of their own; whatever
                    // update data the caller provides travels inside those args.
                    m_OnUpdate(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteUpdate方法出错");
            }
        }
        /// <summary>
        /// 接受服务器信息所触发的事件
        /// </summary>
        public static event DefaultEvent OnServerFeedback
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnServerFeedback = (DefaultEvent)System.Delegate.Combine(m_OnServerFeedback, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnServerFeedback = (DefaultEvent)System.Delegate.Remove(m_OnServerFeedback, value);
            }
        }
        /// <summary>
        /// 执行接受服务器反馈事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteServerFeedback(object sender, DefaultEventArgs e)
        {
            try
            {
                if(m_OnServerFeedback != null)
                {
                    // Server feedback handlers are raised only when some caller invokes this
                    // method. The timestamp in LCUser.LastServerFeeback is set separately, on
                    // every received datagram, and does not depend on this event.
                    m_OnServerFeedback(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteServerFeedback方法出错");
            }
        }
        /// <summary>
        /// Event for system prompts, kept in m_OnSystemPrompt with the same synchronized combine
        /// and remove pattern as the other events, and emptied with them by ClearEvents.
        /// </summary>
        public static event DefaultEvent OnSystemPrompt
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnSystemPrompt = (DefaultEvent)System.Delegate.Combine(m_OnSystemPrompt, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnSystemPrompt = (DefaultEvent)System.Delegate.Remove(m_OnSystemPrompt, value);
            }
        }
        /// <summary>
        /// Raises system-prompt handlers in subscription order. An exception from a handler is
        /// logged and not passed to the caller.
        /// </summary>
        public static void ExecuteSystemPrompt(object sender, DefaultEventArgs e)
        {
            try
            {
                if(m_OnSystemPrompt != null)
                {
                    m_OnSystemPrompt(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteSystemPrompt方法出错");
            }
        }

        /// <summary>
        /// 接到用户请求得到根目录时的处理
        /// </summary>
        public static event MessageEvent OnReceivedWebRoot
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnReceivedWebRoot = (MessageEvent)System.Delegate.Combine(m_OnReceivedWebRoot, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnReceivedWebRoot = (MessageEvent)System.Delegate.Remove(m_OnReceivedWebRoot, value);
            }
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteWebRoot(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_OnReceivedWebRoot != null)
                {
                    // Web-root handlers receive MessageEventArgs like the connection events. The
                    // message text is whatever the caller put there.
                    m_OnReceivedWebRoot(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteWebRoot方法出错");
            }
        }

        /// <summary>
        /// 用户请求登录
        /// </summary>
        public static event LogonEvent OnLogon
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnLogon = (LogonEvent)System.Delegate.Combine(m_OnLogon, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnLogon = (LogonEvent)System.Delegate.Remove(m_OnLogon, value);
            }
        }
        /// <summary>
        /// 执行登录指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteLogon(object sender, LogonEventArgs e)
        {
            try
            {
                if(m_OnLogon != null)
                {
                    // Logon handlers get LogonEventArgs. As with every event here, if no handler
                    // is subscribed, for example right after a disconnect, the logon notification
                    // is silently dropped.
                    m_OnLogon(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteLogon方法出错");
            }
        }

        /// <summary>
        /// 接到不能识别的指令时
        /// </summary>
        public static event MessageEvent OnUnknowMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnUnknowMessage = (MessageEvent)System.Delegate.Combine(m_OnUnknowMessage, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnUnknowMessage = (MessageEvent)System.Delegate.Remove(m_OnUnknowMessage, value);
            }
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteOnUnknowMessage(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_OnUnknowMessage != null)
                {
                    // Handlers here are how unrecognized messages become visible. With none
                    // subscribed, such a message produces neither an event nor a log entry from
                    // this method.
                    m_OnUnknowMessage(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteOnUnknowMessage方法出错");
            }
        }
        /// <summary>
        /// 接到用户事件的处理
        /// </summary>
        public static event UserEvent OnUserEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnUserEvent = (UserEvent)System.Delegate.Combine(m_OnUserEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnUserEvent = (UserEvent)System.Delegate.Remove(m_OnUserEvent, value);
            }
        }
        /// <summary>
        /// 执行用户事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteUserEvent(object sender, UserEventArgs e)
        {
            try
            {
                if(m_OnUserEvent != null)
                {
                    // OnUserEvent and OnLogoutService both use UserEvent but keep separate lists.
                    // Raising one never runs the other's handlers.
                    m_OnUserEvent(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteUserEvent方法出错");
            }
        }
        /// <summary>
        /// 知识库操作事件
        /// </summary>
        public static event DefaultEvent OnKnowledgeOperate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnKnowledgeOperate = (DefaultEvent)System.Delegate.Combine(m_OnKnowledgeOperate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnKnowledgeOperate = (DefaultEvent)System.Delegate.Remove(m_OnKnowledgeOperate, value);
            }
        }
        /// <summary>
        /// 执行知识库操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteKnowledgeOperate(object sender, DefaultEventArgs e)
        {
            // Unlike most Execute methods there is no try/catch here. An exception from any
            // knowledge-operation handler propagates to the caller, and handlers after it in the
            // invocation list do not run.
            if(m_OnKnowledgeOperate != null)
            {
                m_OnKnowledgeOperate(sender, e);
            }
        }

        /// <summary>
        /// 设置默认分组事件
        /// </summary>
        public static event DefaultEvent OnSetDefaultGroup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnSetDefaultGroup = (DefaultEvent)System.Delegate.Combine(m_OnSetDefaultGroup, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnSetDefaultGroup = (DefaultEvent)System.Delegate.Remove(m_OnSetDefaultGroup, value);
            }
        }
        /// <summary>
        /// 执行设置默认分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteSetDefaultGroup(object sender, DefaultEventArgs e)
        {
            // Also unguarded: a throwing default-group handler reaches the caller, and later
            // handlers are skipped.
            if(m_OnSetDefaultGroup != null)
            {
                m_OnSetDefaultGroup(sender, e);
            }
        }
        /// <summary>
        /// 删除分组事件
        /// </summary>
        public static event DeleteGroupEvent OnDeleteGroup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnDeleteGroup = (DeleteGroupEvent)System.Delegate.Combine(m_OnDeleteGroup, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnDeleteGroup = (DeleteGroupEvent)System.Delegate.Remove(m_OnDeleteGroup, value);
            }
        }
        /// <summary>
        /// 执行删除分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteDeleteGroup(object sender, DeleteGroupEventArgs e)
        {
            // Also unguarded: the caller sees exceptions from delete-group handlers directly,
            // while the null check still makes a call with no subscribers a no-op.
            if(m_OnDeleteGroup != null)
            {
                m_OnDeleteGroup(sender, e);
            }
        }
        /// <summary>
        /// 注册客服连接服务器事件
        /// </summary>
        public static event ServiceConnectedEvent OnServiceConnected
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnServiceConnected = (ServiceConnectedEvent)System.Delegate.Combine(m_OnServiceConnected, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnServiceConnected = (ServiceConnectedEvent)System.Delegate.Remove(m_OnServiceConnected, value);
            }
        }
        /// <summary>
        /// 注册客服退出事件
        /// </summary>
        public static event ServiceLogoutEvent OnServiceLogout
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnServiceLogout = (ServiceLogoutEvent)System.Delegate.Combine(m_OnServiceLogout, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnServiceLogout = (ServiceLogoutEvent)System.Delegate.Remove(m_OnServiceLogout, value);
            }
        }
        /// <summary>
        /// 执行客服退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteServiceLogout(object sender, DefaultEventArgs e)
        {
            try
            {
                if(m_OnServiceLogout != null)
                {
                    // The field is a ServiceLogoutEvent invoked with DefaultEventArgs, so that
                    // delegate type takes an object and a DefaultEventArgs.
                    m_OnServiceLogout(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteServiceLogout方法出错");
            }
        }
        /// <summary>
        /// 执行客服连接服务器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteServiceConnected(object sender, DefaultEventArgs e)
        {
            try
            {
                if(m_OnServiceConnected != null)
                {
                    // Same for ServiceConnectedEvent, which this invokes with DefaultEventArgs.
                    // This notification is separate from OnConnectedServer, which the TCP
                    // connection callback raises.
                    m_OnServiceConnected(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteServiceConnected方法出错");
            }
        }
        /// <summary>
        /// 注册客户端下载客服记录事件
        /// </summary>
        public static event DefaultEvent DownloadAdminHistoryEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_DownloadAdminHistoryEvent = (DefaultEvent)System.Delegate.Combine(m_DownloadAdminHistoryEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_DownloadAdminHistoryEvent = (DefaultEvent)System.Delegate.Remove(m_DownloadAdminHistoryEvent, value);
            }
        }
        /// <summary>
        /// 执行客户端下载客服列表事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteDownloadAdminHistoryEvent(object sender, DefaultEventArgs e)
        {
            try
            {
                if(m_DownloadAdminHistoryEvent != null)
                {
                    // Failures here are logged under the text 执行DownloadAdminHistoryEvent方法出错,
                    // which names the event rather than the method.
                    m_DownloadAdminHistoryEvent(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行DownloadAdminHistoryEvent方法出错");
            }
        }
        /// <summary>
        /// 注册下载聊天记录事件
        /// </summary>
        public static event DefaultEvent DownloadHistoryEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_DownloadHistoryEvent = (DefaultEvent)System.Delegate.Combine(m_DownloadHistoryEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_DownloadHistoryEvent = (DefaultEvent)System.Delegate.Remove(m_DownloadHistoryEvent, value);
            }
        }
        /// <summary>
        /// 执行下载聊天记录事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteDownloadHistoryEvent(object sender, DefaultEventArgs e)
        {
            try
            {
                if(m_DownloadHistoryEvent != null)
                {
                    // Session-history download handlers run synchronously. A slow handler delays
                    // the caller, which is a pool worker when the call comes from dispatched
                    // server data.
                    m_DownloadHistoryEvent(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行DownloadHistoryEvent方法出错");
            }
        }
        /// <summary>
        /// 注册知识库更新事件
        /// </summary>
        public static event DefaultEvent OnReceiveKnowledgeUpdate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ReceiveKnowledgeUpdate = (DefaultEvent)System.Delegate.Combine(m_ReceiveKnowledgeUpdate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ReceiveKnowledgeUpdate = (DefaultEvent)System.Delegate.Remove(m_ReceiveKnowledgeUpdate, value);
            }
        }
        /// <summary>
        /// Raises knowledge-update handlers with the same guarded pattern. Errors are logged and
        /// not passed to the caller.
        /// </summary>
        public static void ExecuteKnowledgeUpdate(object sender, DefaultEventArgs e)
        {
            try
            {
                if(m_ReceiveKnowledgeUpdate != null)
                {
                    m_ReceiveKnowledgeUpdate(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteKnowledgeUpdate方法出错");
            }
        }
        /// <summary>
        /// 注册访客状态改变事件
        /// </summary>
        public static event VisitorChangeStatusEvent OnVisitorChangeStatus
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnVisitorChangeStatus = (VisitorChangeStatusEvent)System.Delegate.Combine(m_OnVisitorChangeStatus, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnVisitorChangeStatus = (VisitorChangeStatusEvent)System.Delegate.Remove(m_OnVisitorChangeStatus, value);
            }
        }
        /// <summary>
        /// 执行访客状态改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteVisitorChangeStatus(object sender, VisitorChangeStatusEventArgs e)
        {
            try
            {
                if(m_OnVisitorChangeStatus != null)
                {
                    // Visitor status changes use their own args type and list, separate from the
                    // service status event above.
                    m_OnVisitorChangeStatus(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteVisitorChangeStatus方法出错");
            }
        }
        /// <summary>
        /// 注册客服请求退出服务事件
        /// </summary>
        public static event UserEvent OnLogoutService
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnLogoutService = (UserEvent)System.Delegate.Combine(m_OnLogoutService, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnLogoutService = (UserEvent)System.Delegate.Remove(m_OnLogoutService, value);
            }
        }
        /// <summary>
        /// 执行客服退出服务事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteLogoutService(object sender, UserEventArgs e)
        {
            try
            {
                if(m_OnLogoutService != null)
                {
                    // Raises the service-logout request handlers. This is a different list from
                    // m_OnServiceLogout, which ExecuteServiceLogout raises.
                    m_OnLogoutService(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteLogoutService方法出错");
            }
        }
        /// <summary>
        /// 注册接收离线消息事件
        /// </summary>
        public static event MessageEvent OnReceivedUnreplyMessageCount
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ReceivedUnreplyMessageCount = (MessageEvent)System.Delegate.Combine(m_ReceivedUnreplyMessageCount, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ReceivedUnreplyMessageCount = (MessageEvent)System.Delegate.Remove(m_ReceivedUnreplyMessageCount, value);
            }
        }
        /// <summary>
        /// 执行接收离线消息命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteOfflineMessageCount(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_ReceivedUnreplyMessageCount != null)
                {
                    // This method raises the list behind OnReceivedUnreplyMessageCount; its name
                    // and the event name differ, so subscribe through
                    // OnReceivedUnreplyMessageCount.
                    m_ReceivedUnreplyMessageCount(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行ExecuteOfflineMessageCount方法出错");
            }
        }
        /// <summary>
        /// 注册接收离线消息锁定结果事件
        /// </summary>
        public static event MessageEvent OnReceivedOfflineMessageLockResult
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ReceivedOfflineMessageLockResult = (MessageEvent)System.Delegate.Combine(m_ReceivedOfflineMessageLockResult, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ReceivedOfflineMessageLockResult = (MessageEvent)System.Delegate.Remove(m_ReceivedOfflineMessageLockResult, value);
            }
        }
        /// <summary>
        /// 执行接收离线消息锁定结果事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExcuteOfflineMessageLockResult(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_ReceivedOfflineMessageLockResult != null)
                {
                    // Raises OnReceivedOfflineMessageLockResult handlers. Failures are logged
                    // under the event's name rather than this method's.
                    m_ReceivedOfflineMessageLockResult(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行OnReceivedOfflineMessageLockResult方法出错");
            }
        }
        /// <summary>
        /// 注册接收访客数量事件
        /// </summary>
        public static event MessageEvent OnReceiveVisitorList
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ReceiveVisitorList = (MessageEvent)System.Delegate.Combine(m_ReceiveVisitorList, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ReceiveVisitorList = (MessageEvent)System.Delegate.Remove(m_ReceiveVisitorList, value);
            }
        }
        /// <summary>
        /// 执行接收访客数量事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteVisitorList(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_ReceiveVisitorList != null)
                {
                    // Raises OnReceiveVisitorList handlers with the caller's MessageEventArgs
                    // unchanged.
                    m_ReceiveVisitorList(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行OnReceiveVisitorList方法出错");
            }
        }
        /// <summary>
        /// 注册接收访客数据事件
        /// </summary>
        public static event MessageEvent OnReceiveVisitorData
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ReceiveVisitorData = (MessageEvent)System.Delegate.Combine(m_ReceiveVisitorData, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ReceiveVisitorData = (MessageEvent)System.Delegate.Remove(m_ReceiveVisitorData, value);
            }
        }
        /// <summary>
        /// 执行接收访客数据事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteVisitorData(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_ReceiveVisitorData != null)
                {
                    // Raises OnReceiveVisitorData handlers. It is separate from the visitor-list
                    // event even though both use MessageEvent.
                    m_ReceiveVisitorData(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行OnReceiveVisitorData方法出错");
            }
        }
        /// <summary>
        /// 注册访客加入事件
        /// </summary>
        public static event MessageEvent OnJoinVisitor
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_JoinVisitor = (MessageEvent)System.Delegate.Combine(m_JoinVisitor, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_JoinVisitor = (MessageEvent)System.Delegate.Remove(m_JoinVisitor, value);
            }
        }
        /// <summary>
        /// 执行访客加入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteJoinVisitor(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_JoinVisitor != null)
                {
                    // Raises OnJoinVisitor handlers, which are emptied on disconnect like every
                    // other event, so a visitor monitor must resubscribe after reconnecting.
                    m_JoinVisitor(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行OnJoinVisitor方法出错");
            }
        }
        /// <summary>
        /// 注册收到访客聊天请求事件
        /// </summary>
        public static event MessageEvent OnReceiveVisitorChatRequest
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ReceiveVisitorChatRequest = (MessageEvent)System.Delegate.Combine(m_ReceiveVisitorChatRequest, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ReceiveVisitorChatRequest = (MessageEvent)System.Delegate.Remove(m_ReceiveVisitorChatRequest, value);
            }
        }
        /// <summary>
        /// 执行收到访客聊天请求事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteVisitorChatRequest(object sender, MessageEventArgs e)
        {
            try
            {
                if(m_ReceiveVisitorChatRequest != null)
                {
                    // Raises chat-request handlers. With none subscribed, a visitor's request goes
                    // unnoticed by this class.
                    m_ReceiveVisitorChatRequest(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行OnReceiveVisitorChatRequest方法出错");
            }
        }
        /// <summary>
        /// 注册访客同意对话事件
        /// </summary>
        public static event ChatSessionEvent OnVisitorAcceptInvite
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_VisitorAcceptInvite = (ChatSessionEvent)System.Delegate.Combine(m_VisitorAcceptInvite, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_VisitorAcceptInvite = (ChatSessionEvent)System.Delegate.Remove(m_VisitorAcceptInvite, value);
            }
        }
        /// <summary>
        /// 执行访客同意对话事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteVisitorAcceptInvite(object sender, ChatSessionEventArgs e)
        {
            try
            {
                if(m_VisitorAcceptInvite != null)
                {
                    // Raises invite-accepted handlers with ChatSessionEventArgs, the same args
                    // type used for chat start and end.
                    m_VisitorAcceptInvite(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行OnVisitorAcceptInvite方法出错");
            }
        }
        /// <summary>
        /// 注册收到访客聊天消息事件
        /// </summary>
        public static event UserMessageEvent OnReceiveVisitorChatMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // OnReceiveVisitorChatMessage shares UserMessageEvent with OnUserMessage but is a
                // separate list. A handler on one does not receive the other's messages.
                m_ReceiveVisitorChatMessage = (UserMessageEvent)System.Delegate.Combine(m_ReceiveVisitorChatMessage, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ReceiveVisitorChatMessage = (UserMessageEvent)System.Delegate.Remove(m_ReceiveVisitorChatMessage, value);
            }
        }
        /// <summary>
        /// 执行收到访客聊天消息事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ExecuteVisitorChatMessage(object sender, UserMessageEventArgs e)
        {
            try
            {
                if(m_ReceiveVisitorChatMessage != null)
                {
                    // Raises visitor chat message handlers on the calling thread; an exception is
                    // logged under the event's name.
                    m_ReceiveVisitorChatMessage(sender, e);
                }
            }
            catch(Exception ex)
            {
                UserErrorLog.Log(ex, "执行OnReceiveVisitorChatMessage方法出错");
            }
        }

        /// <summary>
        /// 开始处理消息
        /// </summary>
        public static void Start()
        {
            // Calling this while already running does nothing, so ClientConnect and Reconnect can
            // call it without checking first. On the first call it replaces the unstarted pool
            // from the field initializer; after Stop it replaces the stopped pool.
            try
            {
                if (!isrunning)
                {
                    pool = new MyThreadPool<LC_AsyncMessageTask, LC_AsyncMessageTask>(2, 1000);
                    // The job handler is attached before StartThreads, so no worker can take a job
                    // while it has no handler.
                    pool.ProcessThreadJob += new MyThreadPool<LC_AsyncMessageTask, LC_AsyncMessageTask>.ProcessJobHandler(pool_ProcessThreadJob);
                    pool.StartThreads();// 启动后台的处理线程
                    // The flag is set only after the threads start. If construction or start
                    // throws, it stays false and AddJob keeps dropping jobs.
                    isrunning = true;
                }
            }
            catch (Exception exception)
            {
                UserErrorLog.Log(exception, "执行Start方法出错");
            }
        }

        /// <summary>
        /// 将消息队列中的消息加入处理任务
        /// </summary>
        public static void Init()
        {
            // Drains LCUser.MessageQueue completely, and each entry becomes a job with a null
            // client, so dispatch for these messages receives null. AddJob ignores jobs while not
            // running, so calling this before Start empties the queue and discards every message.
            // There is no try/catch here, so an exception from the queue reaches the caller.
            while (LCUser.MessageQueue.Count > 0)
            {
                string task = LCUser.MessageQueue.Dequeue();
                AddJob(new LC_AsyncMessageTask(task, null));
            }
        }

        /// <summary>
        /// 任务总数
        /// </summary>
        /// <returns></returns>
        public static int JobCount()
        {
            try
            {
                // Reads the count from whichever pool the field holds; before the first Start that
                // is the unstarted initializer pool. Any exception is logged and reported as 0, so
                // a result of 0 does not prove the queue is empty.
                return pool.JobCount;
            }
            catch (Exception exception)
            {
                UserErrorLog.Log(exception, "获得JobCount出错");
                return 0;
            }
        }

        /// <summary>
        /// 添加用户请求任务
        /// </summary>
        /// <param name="job"></param>
        public static void AddJob(LC_AsyncMessageTask job)
        {
            try
            {
                // While not running, for example before Start or after Stop, the job is dropped
                // without a log entry, and a datagram arriving then is never processed.
                if (isrunning)
                {
                    pool.AddJob(job);
                }
            }
            catch (Exception exception)
            {
                UserErrorLog.Log(exception, "执行AddJob方法出错");
            }
        }

        /// <summary>
        /// Stop异步动作
        /// </summary>
        public static void Stop()
        {
            // Does nothing unless running. Queued jobs are purged first, so pending datagrams are
            // discarded rather than processed. The flag is cleared before the threads stop, so
            // from then on AddJob skips the pool. Handlers are cleared before StopThreads, so a
            // job still finishing on a worker finds no subscribers.
            if (isrunning)
            {
                // Every exception is swallowed without logging. If PurgeJobs throws, the flag
                // stays true, the handlers remain and the threads keep running.
                try
                {
                    pool.PurgeJobs();
                    isrunning = false;
                    ClearEvents();
                    pool.StopThreads();
                }
                catch (System.Threading.ThreadAbortException)
                {
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Created at type initialization with the same arguments Start uses, so JobCount has a
        /// pool to read before Start. This instance is never started; Start replaces it.
        /// </summary>
        private static MyThreadPool<LC_AsyncMessageTask, LC_AsyncMessageTask> pool = new MyThreadPool<LC_AsyncMessageTask, LC_AsyncMessageTask>(2, 1000);
        /// <summary>
        /// 处理线程工作
        /// 
        /// </summary>
        /// <param name="job"></param>
        /// <param name="context"></param>
        private static void pool_ProcessThreadJob(LC_AsyncMessageTask job, LC_AsyncMessageTask context)
        {
            // Runs on a pool worker for each queued job. A datagram is processed only if it ends
            // with MessageClass.MessageEnd; one that does not is discarded whole, and nothing here
            // keeps it to join with later data.
            try
            {
                string msg = job.Message;
                if (msg.EndsWith(MessageClass.MessageEnd))
                {
                    // Splitting with StringSplitOptions.None keeps empty pieces. With the
                    // terminator written T, the datagram aTbT yields a, b and a trailing empty
                    // string. The blank check below skips that trailing piece and any
                    // whitespace-only piece between terminators.
                    foreach (string mss in msg.Split(new string[] { MessageClass.MessageEnd }, StringSplitOptions.None))
                    {
                        if (mss.Trim() != "")
                        {
                            // Each piece is dispatched in order with the client that delivered it,
                            // or null for jobs from Init. The try wraps the whole loop, so if one
                            // piece throws, later pieces in the same datagram are not dispatched;
                            // the error is logged and the worker moves on to the next job.
                            MessageFactory.Instance(mss).dispatch(job.Client);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                UserErrorLog.Log(exception, "执行任务出错");
            }
        }

        /// <summary>
        /// 重新连接网络
        /// </summary>
        public static void Reconnect()
        {
            // Start comes first so the pool accepts jobs again. After a Stop, every datagram
            // received on the new connection would otherwise be dropped by AddJob.
            Start();
            if (LCUser.TCPClient != null)
            {
                // 去除现有事件
                LCUser.TCPClient.ConnectedServer -= new NetEvent(LCUser_Client_ConnectedServer);
                // Both connected handlers are removed, because either may be attached depending on
                // whether the last connection came from ClientConnect or from Reconnect. Delegate
                // equality compares target and method, so -= with a fresh delegate of a static
                // method removes the earlier subscription, and each handler ends up attached at
                // most once.
                LCUser.TCPClient.ConnectedServer -= new NetEvent(Reconnect_ConnectedServer);
                LCUser.TCPClient.DisConnectedServer -= new NetEvent(LCUser_Client_DisConnectedServer);
                LCUser.TCPClient.ReceivedDatagram -= new NetEvent(LCUser_Client_ReceivedDatagram);
                // Close runs after the handlers are detached, so callbacks the old connection
                // raises while closing do not reach this class through the removed subscriptions.
                LCUser.TCPClient.Close();

                // 再次注册连接服务器后的事件
                LCUser.TCPClient.ConnectedServer += new NetEvent(Reconnect_ConnectedServer);
                // 服务器来消息的处理
                LCUser.TCPClient.ReceivedDatagram += new NetEvent(LCUser_Client_ReceivedDatagram);

                // Reuses the same TcpCli object with the stored address and port, without the
                // empty-address and port checks that ClientConnect makes. Once connected,
                // Reconnect_ConnectedServer runs instead of LCUser_Client_ConnectedServer.
                LCUser.TCPClient.Connect(LCUser.ServerIP, LCUser.ServerPort);
            }
            else
            {
                // Without an existing client there is nothing to reuse, so the attempt only writes
                // this log entry. Creating a client is ClientConnect's job.
                UserErrorLog.Log("[LC掉线重连] 重连遇到错误", "LCUser.TCPClient为null");
            }
        }

        /// <summary>
        /// 第二次连接服务器的事件，增加了LC用户信息认证
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Reconnect_ConnectedServer(object sender, NetEventArgs e)
        {
            // Sends the reconnect message built from the stored company id, user id, password and
            // current status, identifying this user to the server on the new connection.
            // OnConnectedServer subscribers are not notified on this path.
            LCUser.Send(MessageClass.GetReconnectMessage(LCUser.CompanyId, LCUser.AutoUserId, LCUser.Password, LCUser.Status));
            UserErrorLog.Log("[LC掉线重连] 连接服务器成功，发送重连指令", "Reconnect_ConnectedServer");

            // 去除现有事件，连接上了
            LCUser.TCPClient.ConnectedServer -= new NetEvent(Reconnect_ConnectedServer);
            // The reconnect handler detaches itself and attaches the normal connected handler. The
            // reconnect message therefore goes out once per Reconnect call, and any later
            // connection on this client raises OnConnectedServer as usual.
            LCUser.TCPClient.ConnectedServer += new NetEvent(LCUser_Client_ConnectedServer);
        }

        /// <summary>
        /// 连接服务器
        /// </summary>
        public static void ClientConnect()
        {
            try
            {
                // Start runs before the address check, so the pool is running even when the check
                // below fails.
                Start();
                // If ServerIP is empty or ServerPort is 0, the thrown exception is caught and
                // logged below. The caller sees no exception, no TcpCli is created, and
                // LCUser.TCPClient keeps whatever it held before.
                if (!string.IsNullOrEmpty(LCUser.ServerIP) && LCUser.ServerPort > 0)
                {
                    // A new TcpCli is created on each call, so handlers attached to an earlier
                    // client stay on that object. Only ConnectedServer and ReceivedDatagram are
                    // attached to the new one here.
                    LCUser.TCPClient = new TcpCli();
                    // 连接上服务器后的事件
                    LCUser.TCPClient.ConnectedServer += new NetEvent(LCUser_Client_ConnectedServer);
                    // 服务器来消息的处理
                    LCUser.TCPClient.ReceivedDatagram += new NetEvent(LCUser_Client_ReceivedDatagram);

                    LCUser.TCPClient.Connect(LCUser.ServerIP, LCUser.ServerPort);
                }
                else
                {
                    throw new Exception("Invalid server ip or port");
                }
            }
            catch (Exception exception)
            {
                UserErrorLog.Log(exception, "执行ClientConnect方法出错");
            }
        }

        /// <summary>
        /// 断开服务器,不能再重连了
        /// </summary>
        public static void ClientDisconnect()
        {
            try
            {
                // Handlers are cleared before Stop, so subscribers are gone even when Stop does
                // nothing because the pool was not running. Close comes last, after jobs are
                // purged and the flag is cleared, so data arriving during close is refused by
                // AddJob.
                ClearEvents();
                Stop();
                if (LCUser.TCPClient != null)
                {
                    LCUser.TCPClient.Close();
                }
            }
            catch (Exception exception)
            {
                UserErrorLog.Log(exception, "执行ClientDisconnect方法出错");
            }
        }

        /// <summary>
        /// 服务器来消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void LCUser_Client_ReceivedDatagram(object sender, NetEventArgs e)
        {
            try
            {
                // The feedback time is stamped before queuing, so it records each datagram's
                // arrival even if the job is later dropped by AddJob or fails during dispatch.
                LCUser.LastServerFeeback = LCUser.curWinSystemDateTime;
                // Only the raw datagram and its client are queued; splitting and dispatch happen
                // later on a pool worker. The network callback does no parsing, and any handler an
                // incoming message triggers runs on a pool thread.
                AddJob(new LC_AsyncMessageTask(e.Client.Datagram, e.Client));
            }
            catch (Exception exception)
            {
                UserErrorLog.Log(exception, "执行LCUser_Client_ReceivedDatagram方法出错");
            }
        }

        /// <summary>
        /// 连接断开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void LCUser_Client_DisConnectedServer(object sender, NetEventArgs e)
        {

            // 执行断开连接的事件
            try
            {
                // Subscribers are notified before ClearEvents wipes them; reversing the two calls
                // would leave no one to hear about the disconnect. The NetEventArgs is passed as
                // sender, along with an empty message.
                ExecuteDisconnectedServer(e, new MessageEventArgs(e.Client, ""));
                ClearEvents();
            }
            catch (Exception exception)
            {
                UserErrorLog.Log(exception, "执行LCUser_Client_DisConnectedServer方法出错");
            }
        }

        /// <summary>
        /// 连接服务器如果成功，执行相关事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void LCUser_Client_ConnectedServer(object sender, NetEventArgs e)
        {
            try
            {
                // Forwards a successful normal connection to OnConnectedServer subscribers,
                // passing the NetEventArgs as sender and an empty message. Errors are logged by
                // both this method and ExecuteConnectedServer's own catch.
                ExecuteConnectedServer(e, new MessageEventArgs(e.Client, ""));
            }
            catch (Exception exception)
            {
                UserErrorLog.Log(exception, "执行LCUser_Client_ConnectedServer方法出错");
            }
        }
    }
}
