using QuataTro.Util;

namespace QuataTro.Sdi
{
    /// <summary>
    /// Asks the controller to execute an online load.
    /// </summary>
    public class OnlineLoadExecRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.OnlineLoadExec;

        public OnlineLoadExecRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public OnlineLoadExecRqst(SdiHeader hdr)
            : base(hdr)
        {
        }
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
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
