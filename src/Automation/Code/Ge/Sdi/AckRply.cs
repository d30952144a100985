/*
 * Acknowledgement reply with no payload: only the header is marshalled, and Read consumes nothing.
 * The constructor that takes an AckRqst copies its UserContext so the reply can be matched to that
 * request.
 */
using QuataTro.Util;
using QuataTro.Automation;
using message_log = QuataTro.Automation.MessageLog;
using msglog = QuataTro.Automation.GelogMsgLog;

namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// This is a reply to AckRqst.
    /// </summary>
    public class AckRply : SdiMessage
    {
        /// <summary>
        /// The unique ID for AckRply
        /// </summary>
        public static SdiMsgType MsgType = SdiMsgType.Ack;

        public AckRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Passes 0 to the base, matching Write, which emits nothing after the header.
        /// </summary>
        public AckRply(AckRqst rqst)
          : base(0, true)
        {
            Hdr.MsgTypeClassic = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // Marshal header
            if (HasSdiHeader)
                Hdr.Write(writer, isRetry);
        }

        public override void Read(IBinaryReader reader)
        {
        }
    }
}
