namespace LiveChat.Entities
{
    /// <summary>
    /// Identifies a Session by the handle of its socket.
    /// </summary>
    public class SessionId
    {
        private int _id;

        public SessionId(int id)
        {
            _id = id;
        }

        public int ID
        {
            get { return _id; }
        }
    }
}
