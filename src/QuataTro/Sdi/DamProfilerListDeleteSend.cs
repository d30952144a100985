/*
 * Builds a header-only request that deletes the profiler list, plus an empty reply for it. The
 * header size covers only the header, and Write sends nothing after it.
 */
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Sdi
{
    public class DamProfilerListDeleteSend : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamProfilerListDelete;

        public DamProfilerListDeleteSend() : base(0, true)
        {
            Hdr.MsgType = MsgType;
            // No body follows the header, so the size is the header alone.
            Hdr.MsgSize = SdiHeader.SizeOf;   
            Hdr.SdiMsgTypeNumber = (int)SdiMsgType.DamProfilerListDelete;
        }


        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            Hdr.Write(writer, isRetry);
        }

        public override void Read(IBinaryReader reader)
        {
        }

        #endregion
    }

    public class DamProfilerListDeleteReply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamProfilerListDelete;
        public DamProfilerListDeleteReply(SdiHeader hdr) : base(hdr) { }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
        }

        public override void Read(IBinaryReader reader)
        {
        }

        #endregion
    }
}
