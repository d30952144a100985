/*
 * Builds and parses a request that carries only the SDI header: the sending constructor stamps the
 * message type, Write sends the header alone, and Read has no body to consume.
 */
using QuataTro.Util;

namespace QuataTro.Sdi
{
    /// <summary>
    /// Asks the controller for the names of its capture buffers.
    /// </summary>
    public class GetCbufListRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.GetCbufList;

        public GetCbufListRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public GetCbufListRqst(SdiHeader hdr)
            : base(hdr)
        {
        }
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // With HasSdiHeader false, nothing at all is written.
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }
        public override void Read(IBinaryReader reader)
        {
        }
    }
}
