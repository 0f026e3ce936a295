using System.Text;

namespace LiveChat.Entities
{
    /// <summary>
    /// Turns the text of the protocol into bytes for the socket and back. Decoding keeps the bytes
    /// of a character cut by the end of one read for the next read.
    /// </summary>
    public class Coder
    {
        public enum EncodingMothord
        {
            Unicode
        }

        private Encoding _encoding;
        private Decoder _decoder;

        public Coder(EncodingMothord type)
        {
            _encoding = Encoding.Unicode;
            _decoder = _encoding.GetDecoder();
        }

        public byte[] GetEncodingBytes(string datagram)
        {
            return _encoding.GetBytes(datagram);
        }

        public string GetEncodingString(byte[] dataBytes, int size)
        {
            char[] chars = new char[_encoding.GetMaxCharCount(size)];
            int count = _decoder.GetChars(dataBytes, 0, size, chars, 0);
            return new string(chars, 0, count);
        }
    }
}
