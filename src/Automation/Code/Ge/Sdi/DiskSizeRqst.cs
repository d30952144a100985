using QuataTro.Util;
namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// Request the disk size from an SDI
    /// </summary>
    public class DiskSizeRqst : SdiMessage
    {
        /// <summary>
        /// The unique ID for DiskSizeRqst
        /// </summary>
        public static SdiMsgType MsgType = SdiMsgType.DiskSize;

        /// <summary>
        /// Header-only request; the body size is 0 and nothing follows the header.
        /// </summary>
        public DiskSizeRqst()
            : base(0, true)
        {
            Hdr.MsgTypeClassic = MsgType;
        }

        public DiskSizeRqst(SdiHeader hdr)
            : base(hdr)
        {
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
