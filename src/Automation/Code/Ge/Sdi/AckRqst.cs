using QuataTro.Util;
using QuataTro.Automation;
using message_log = QuataTro.Automation.MessageLog;
using msglog = QuataTro.Automation.GelogMsgLog;
namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// This is a request to the DAMS298 requesting an acknowledgement.
    /// The SDI server responds with AckRply.
    /// </summary>
    public class AckRqst : SdiMessage
    {
        /// <summary>
        /// Header-only message with no payload. It uses the same Ack type as AckRply.
        /// </summary>
        public AckRqst()
            : base(0, true)
        {
            Hdr.MsgTypeClassic = MsgType;
        }

        public AckRqst(SdiHeader hdr)
            : base(hdr)
        {
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // Marshal header
            if (HasSdiHeader)
                Hdr.Write(writer, isRetry);
        }

        /// <summary>
        /// Nothing follows the header, so there is nothing to read.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
        }

        public static SdiMsgType MsgType = SdiMsgType.Ack;
    }
}
