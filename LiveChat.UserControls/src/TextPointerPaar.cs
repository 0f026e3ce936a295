/*
 * Holds a start and an end TextPointer that mark a span of a flow document.
 */
using System;
using System.Windows.Documents;
using System.Runtime.Serialization;


namespace LiveChat.UserControls
{
    public class TextPointerPaar : ISerializable
    {
        TextPointer m_Start;
        TextPointer m_End;

        public TextPointerPaar()
        { }

        /// <summary>
        /// Adds no values, so serializing an instance keeps neither pointer.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        { }

        /// <summary>
        /// Always returns an empty string, whatever the pointers hold.
        /// </summary>
        public override string ToString()
        {
            return String.Empty;
        }

        public TextPointerPaar(TextPointer start, TextPointer end)
        {
            Start = start;
            End = end;
        }

        public TextPointer Start
        {
            get { return m_Start; }
            set { m_Start = value; }
        }

        public TextPointer End
        {
            get { return m_End; }
            set { m_End = value; }
        }

    }
}
