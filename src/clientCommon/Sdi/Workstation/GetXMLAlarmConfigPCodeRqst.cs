/*
 * Requests the XML alarm configuration p-code. The request has no body, so Write sends a header
 * sized to SizeOf alone, and Read reads nothing.
 */
namespace QuataTro.Sdi.Workstation
{
    public class GetXMLAlarmConfigPCodeRqst : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetXMLAlarmConfigPCode;

        #region Constructors

        public GetXMLAlarmConfigPCodeRqst()
            : base(GetXMLAlarmConfigPCodeRqst.MsgType)
        {
        }
        public GetXMLAlarmConfigPCodeRqst(WorkstationSdiHeader wkstnHeader)
            : base(wkstnHeader)
        {
            // Only the user context is copied from the received header's inner header.
            Hdr.UserContext = wkstnHeader.Hdr.UserContext;
        }

        #endregion // Constructors

        #region Methods
        
        public override void Write(Util.IBinaryWriter writer,
                                   bool isRetry)
        {
            Hdr.MsgSize = WorkstationSdiHeader.SizeOf;
            WriteFullHeader(writer, isRetry);
        }
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            // Nothing.
        }
        #endregion // Methods
    }
}
