using System.Text;

namespace QuataTro.Sdi.Classic
{
    public abstract class SdiMessage : QuataTro.Sdi.SdiMessage
    {
        protected SdiMessage(uint msgSize, bool hasHeader)
            : base(msgSize, hasHeader)
        {
        }

        /// <summary>
        /// Constructor.  This is used by the receiver to (possibly) parse sdi headers
        /// </summary>
        protected SdiMessage(SdiHeader hdr)
            : base(hdr)
        {
        }
    }

    public class ErrorRply : SdiMessage
    {
        protected string m_DebugMessage;
        
        /// <summary>
        /// Constructor.  This is used by the subscribers to parse subscription requests
        /// </summary>
        /// <param name="hdr"></param>
        public ErrorRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public ErrorRply(ErrorRply other)
            : base(other.Hdr)
        {
            Copy(other);
        }

        /// <summary>
        /// Header fields are copied only when the source carries an SDI header. DebugMessage is
        /// always copied.
        /// </summary>
        protected void Copy(ErrorRply other)
        {
            if (other.HasSdiHeader)
            {
                this.Hdr.MsgType = other.Hdr.MsgType;
                this.Hdr.UserContext = other.Hdr.UserContext;
                this.Hdr.MsgSize = other.Hdr.MsgSize;
            }
            DebugMessage = other.DebugMessage;
        }

        public string DebugMessage
        {
            set
            { m_DebugMessage = value; }
            // Never returns null: an unset message reads as an empty string, and that is what
            // Write then encodes.
            get
            {
                if (m_DebugMessage == null)
                {
                    return string.Empty;
                }

                return m_DebugMessage;
            }
        }

        /// <summary>
        /// This is used to write the message to the network socket
        /// </summary>
        /// <param name="writer"></param>
        public override void Write(QuataTro.Util.IBinaryWriter writer, bool isRetry)
        {
            byte[] debugMessage = Encoding.UTF8.GetBytes(DebugMessage);

            if (HasSdiHeader)
            {
                // The size counts the header, the UTF-8 bytes of the text and one trailing zero
                // byte. For "abc" that is SizeOf + 3 + 1.
                Hdr.MsgSize = QuataTro.Sdi.SdiHeader.SizeOf + (uint)Encoding.UTF8.GetByteCount(DebugMessage) + 1;
                Hdr.Write(writer, isRetry);
            }

            writer.Write(debugMessage, 0, debugMessage.Length);
            // A zero terminator follows the text, and Read relies on it through ReadZString.
            writer.Write((byte)0);
        }

        /// <summary>
        /// This is used to convert the from binary format into actual data members
        /// </summary>
        /// <param name="reader"></param>
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {

            // The payload length is taken from the header, so Hdr must already hold the received
            // size.
            int debugSize = (int)(Hdr.MsgSize - SdiHeader.SizeOf);

            // With no bytes after the header, the classic message type name stands in as the text.
            if (debugSize > 0)
            {
                DebugMessage = reader.ReadZString(debugSize);
            }
            else
            {
                DebugMessage = Hdr.MsgTypeClassic.ToString();
            }
        }
    }
}
