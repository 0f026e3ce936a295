using System;
using System.Net.Sockets;

namespace LiveChat.Entities
{
    /// <summary>
    /// One connection to the server: its socket, its id and the received text not yet raised.
    /// </summary>
    public class Session : ICloneable
    {
        public enum ExitType
        {
            NormalExit,
            ExceptionExit
        }

        private Socket _clientSocket;
        private SessionId _id;
        private string _datagram;
        private ExitType _typeOfExit;

        public Session(Socket clientSocket)
        {
            _clientSocket = clientSocket;
            _id = new SessionId(clientSocket.Handle.ToInt32());
        }

        public Socket ClientSocket
        {
            get { return _clientSocket; }
        }

        public SessionId ID
        {
            get { return _id; }
        }

        public string Datagram
        {
            get { return _datagram; }
            set { _datagram = value; }
        }

        public ExitType TypeOfExit
        {
            get { return _typeOfExit; }
            set { _typeOfExit = value; }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public void Close()
        {
            _clientSocket.Shutdown(SocketShutdown.Both);
            _clientSocket.Close();
        }
    }
}
