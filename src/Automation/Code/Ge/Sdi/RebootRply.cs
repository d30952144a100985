using QuataTro.Util;

namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// Reply to the request to reboot the SDI device.
    /// See also WriteFileRply.
    /// </summary>
    public class RebootRply : SdiMessage
    {
        /// <summary>
        /// The unique ID for RebootRply
        /// </summary>
        public static SdiMsgType MsgType = SdiMsgType.Reboot;

        public RebootRply()
            : base(0, true)
        {
            Hdr.MsgTypeClassic = MsgType;
        }

        public RebootRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Header-only reply. UserContext is copied from the request so the two pair up.
        /// </summary>
        public RebootRply(RebootRqst rqst)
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

        /// <summary>
        /// No body follows the header.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
        }
    }
}
