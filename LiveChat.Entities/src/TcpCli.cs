/*
 * Asynchronous TCP client for one server connection. Connect starts a connect, and its callback
 * creates the Session, raises ConnectedServer and starts a receive loop over one shared 8192-byte
 * buffer. RecvData decodes each chunk with the Coder and joins it to any incomplete text kept in
 * the session. It then splits the text on MessageClass.MessageEndTag, raises ReceivedDatagram once
 * per complete message and posts the next receive. Send pads short text with spaces and writes
 * synchronously. Close releases the session and drops every event subscriber.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Net.Sockets;
using System.Net;

namespace LiveChat.Entities
{
    [Serializable]
    public class TcpCli
    {
        /// <summary>
        /// 默认接受数据缓冲区大小
        /// </summary>
        public const int DefaultBufferSize = 8192;
        /// <summary>
        /// 客户端连接
        /// </summary>
        private Session _session;
        /// <summary>
        /// 是否连接状态
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// 数据解析器
        /// </summary>
        private DatagramResolver _resolver;
        /// <summary>
        /// 编码器
        /// </summary>
        private Coder _coder;
        /// <summary>
        /// 连接上事件，该事件不能被屏蔽
        /// </summary>
        public event NetEvent ConnectedServer;
        /// <summary>
        /// 接收到数据报事件
        /// </summary>
        public event NetEvent ReceivedDatagram;
        /// <summary>
        /// 与服务器断开事件
        /// </summary>
        public event NetEvent DisConnectedServer;


        /// <summary>
        /// These let a caller check whether a handler is attached, for example after Close has
        /// cleared all three events.
        /// </summary>
        public bool ConnectedEnventIsNull
        {
            get
            {
                return this.ConnectedServer == null;
            }
        }
        public bool ReceivedEnventIsNull
        {
            get
            {
                return this.ReceivedDatagram == null;
            }
        }
        public bool DisconnectedEnventIsNull
        {
            get
            {
                return this.DisConnectedServer == null;
            }
        }
        /// <summary>
        /// 客户端连接会话
        /// 连接成功后有效
        /// </summary>
        public Session ClientSession
        {
            get { return _session; }
        }
        /// <summary>
        /// 是否连上服务端
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
        }
        /// <summary>
        /// 数据解析器，设置null将忽略所有数据
        /// </summary>
        public DatagramResolver Resovlver
        {
            get { return _resolver; }
            set { _resolver = value; }
        }

        public Coder ServerCoder
        {
            get { return _coder; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TcpCli()
        {
            // With the default constructor, outgoing and incoming text uses the Unicode coder.
            _coder = new Coder(Coder.EncodingMothord.Unicode);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="coder">编码器</param>
        public TcpCli(Coder coder)
        {
            _coder = coder;
        }
        /// <summary>
        /// A single buffer is shared by every receive, so a chunk must be decoded before the next
        /// BeginReceive reuses it.
        /// </summary>
        private byte[] _recvDataBuffer = new byte[DefaultBufferSize];
        /// <summary>
        /// 连接到一个服务端
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        public virtual void Connect(string ip, int port)
        {
            try
            {
                // Reconnecting first closes the current session, and that also removes every event
                // handler.
                if (IsConnected)
                {
                    Close();
                }
                Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // An address that is not an IPv4 literal makes IPAddress.Parse throw, and the
                // exception is only logged. Name resolution is not attempted.
                IPEndPoint iep = new IPEndPoint(IPAddress.Parse(ip), port);
                // Returns at once; Connected finishes the connect on a thread-pool callback, and
                // only then does IsConnected become true.
                client.BeginConnect(iep, Connected, client);
                return;
            }
            catch (Exception ex)
            {
                LiveChat.Entities.UserErrorLog.Log(ex, "TcpCli Connect Exception");
            }
        }
        /// <summary>
        /// 发送信息
        /// </summary>
        /// <param name="datagram">信息</param>
        public virtual void Send(string datagram)
        {
            try
            {
                // Empty text, and any text sent before Connected has run, are dropped without
                // error.
                if (datagram.Length == 0)
                {
                    return;
                }
                if (!_isConnected)
                {
                    return;
                }
                int dataByteCount = System.Text.Encoding.Unicode.GetByteCount(datagram);
                // Messages up to DefaultBufferSize UTF-16 bytes get trailing spaces. "abc"
                // measures 6 bytes, so 8186 spaces are added, giving 8189 characters. Longer
                // messages go out unpadded. Receivers trim pieces, as RecvData does.
                if (dataByteCount <= DefaultBufferSize)
                {
                    int padcount = DefaultBufferSize - dataByteCount;
                    datagram += "".PadRight(padcount);
                }
                byte[] data = _coder.GetEncodingBytes(datagram);
                // Synchronous send; a socket failure is logged along with its error code and does
                // not change IsConnected.
                _session.ClientSocket.Send(data);
            }
            catch (SocketException ex)
            {
                LiveChat.Entities.UserErrorLog.Log(ex,"SocketException ErrorCode:" + ex.ErrorCode.ToString());
            }
            catch (Exception ex)
            {
                LiveChat.Entities.UserErrorLog.Log(ex, "TcpCli Send Exception");
            }
        }
        /// <summary>
        /// 断开连接
        /// 特别注意，脱离服务端后，会话Session对象将被释放，即使事后还持有会话的引用也将是没有任何作用的。
        /// </summary>
        public virtual void Close()
        {
            try
            {
                // Does nothing when not connected, so the event handlers survive a Close made
                // before the connection opens.
                if (!_isConnected)
                {
                    return;
                }
                _session.Close();
                _session = null;
                _isConnected = false;
                // Handlers are removed, so after a reconnect the caller has to attach them again.
                ConnectedServer = null;
                DisConnectedServer = null;
                ReceivedDatagram = null;
            }
            catch (Exception ex)
            {
                LiveChat.Entities.UserErrorLog.Log(ex,"TcpCli Close() Exception");
            }
        }

        #region 异步回调方法
        protected virtual void SendDataEnd(IAsyncResult iar)
        {
            try
            {
                // Completes a send that was started with the socket as its state object; any
                // failure ends the send silently.
                if (iar == null || iar.AsyncState == null)
                {
                    return;
                }
                Socket remote = (Socket)iar.AsyncState;
                remote.EndSend(iar);
            }
            catch
            {
                return;
            }
        }
        protected virtual void Connected(IAsyncResult iar)
        {
            try
            {
                Socket client = (Socket)iar.AsyncState;
                // EndConnect throws if the connect failed. The exception is logged, no session is
                // created and IsConnected stays false.
                client.EndConnect(iar);
                _session = new Session(client);
                _isConnected = true;
                if (ConnectedServer != null)
                {
                    // ConnectedServer runs before the first receive is posted, so its handler
                    // finishes before any data arrives.
                    ConnectedServer(this, new NetEventArgs(_session));
                }
                _session.ClientSocket.BeginReceive(_recvDataBuffer, 0, DefaultBufferSize, SocketFlags.None, RecvData, client);
            }
            catch (Exception ex)
            {
                LiveChat.Entities.UserErrorLog.Log(ex,"TcpCli Connected() Exception");
                if (!_isConnected)
                {
                    ((Socket)iar.AsyncState).Close();
                }
            }
        }
        protected virtual void RecvData(IAsyncResult iar)
        {
            try
            {
                Socket remote = (Socket)iar.AsyncState;
                int recv = remote.EndReceive(iar);
                // A zero-byte read means the server closed the connection normally. No new receive
                // is posted, so the loop ends here. IsConnected is reset whether or not a
                // DisConnectedServer handler is attached.
                if (recv == 0)
                {
                    _session.TypeOfExit = Session.ExitType.NormalExit;
                    _isConnected = false;
                    if (DisConnectedServer != null)
                    {
                        DisConnectedServer(this, new NetEventArgs(_session));
                        _isConnected = false;
                    }
                    return;
                }
                // Only the recv bytes just read are decoded, so stale bytes left later in the
                // buffer are ignored.
                string datagram = _coder.GetEncodingString(_recvDataBuffer, recv);
                // With no ReceivedDatagram handler, the chunk is decoded and discarded, but
                // receiving continues.
                if (ReceivedDatagram != null)
                {
                    // Text left incomplete by the previous chunk goes in front of the new chunk
                    // before splitting, so a message that spans two reads is rebuilt.
                    if (_session.Datagram != null && _session.Datagram.Length > 0)
                    {
                        datagram = _session.Datagram + datagram;
                        _session.Datagram = "";
                    }
                    foreach (string _datagram in datagram.Split(new string[]{MessageClass.MessageEndTag},StringSplitOptions.RemoveEmptyEntries))
                    {

                        string _d = _datagram.Trim();
                        // With end tag T and terminator E, "xET yET z" yields the complete pieces
                        // "xE" and "yE", which are raised. "z" is stored to be joined with the
                        // next chunk. If several pieces lack E, only the last one is kept.
                        if (_d.EndsWith(MessageClass.MessageEnd))
                        {
                            // Each message is raised on a clone of the session, so every handler
                            // sees its own Datagram while the shared session keeps only the
                            // leftover text.
                            Session packSession = (Session)_session.Clone();
                            packSession.Datagram = _d;
                            ReceivedDatagram(this, new NetEventArgs(packSession));
                        }
                        else
                        {
                            if (_session == null)
                            {
                                return;
                            }
                            _session.Datagram = _d;
                        }
                    }
                }
                if (_session != null)
                {
                    // Re-arms the loop with the session's socket; the loop stops once Close has
                    // nulled the session.
                    _session.ClientSocket.BeginReceive(_recvDataBuffer, 0, DefaultBufferSize, SocketFlags.None, RecvData, _session.ClientSocket);
                }
            }
            catch(SocketException ex)
            {
                LiveChat.Entities.UserErrorLog.Log(ex,"TcpCli RecvData() SocketException");

                // A connection reset marks the session as an exception exit and raises
                // DisConnectedServer.
                if ((int)SocketError.ConnectionReset == ex.ErrorCode)
                {
                    _session.TypeOfExit = Session.ExitType.ExceptionExit;
                    if (DisConnectedServer != null)
                    {
                        DisConnectedServer(this, new NetEventArgs(_session));
                        _isConnected = false;
                    }
                }
                else
                {
                    // Other socket errors are logged a second time and no new receive is posted,
                    // so receiving stops; on the session's own socket the client is marked as
                    // disconnected, while one left on a socket that a reconnect replaced only ends.
                    LiveChat.Entities.UserErrorLog.Log( "[错误]","throw ex");
                    if (_session != null && iar.AsyncState == _session.ClientSocket)
                    {
                        _isConnected = false;
                        _session.TypeOfExit = Session.ExitType.ExceptionExit;
                        if (DisConnectedServer != null)
                        {
                            DisConnectedServer(this, new NetEventArgs(_session));
                        }
                    }

                }

            }
            catch(ObjectDisposedException ex)
            {
                LiveChat.Entities.UserErrorLog.Log(ex,"TcpCli RecvData() ObjectDisposedException");
                if (ex != null)
                {
                    ex = null;
                    
                    // A receive that completes after the session's socket has been disposed marks
                    // the client as disconnected and ends the loop. One left on an older socket
                    // that a reconnect replaced only ends, so the new connection stays usable.
                    if (_session != null && iar.AsyncState == _session.ClientSocket)
                    {
                        _isConnected = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LiveChat.Entities.UserErrorLog.Log(ex,"TcpCli RecvData() Exception");
            }
        }
        #endregion
    }
}
