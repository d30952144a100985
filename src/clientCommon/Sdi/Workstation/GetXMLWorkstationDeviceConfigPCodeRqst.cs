/*
 * Requests the XML workstation device configuration p-code. The request has no body, so Write
 * sends only a header sized to SizeOf, and Read consumes nothing.
 */
namespace QuataTro.Sdi.Workstation
{
    public class GetXMLWorkstationDeviceConfigPCodeRqst : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType =
            WorkstationSdiMsgType.GetXMLWorkstationDeviceConfigPCode;

        #region Constructors

        public GetXMLWorkstationDeviceConfigPCodeRqst()
            :
            base(GetXMLWorkstationDeviceConfigPCodeRqst.MsgType)
        {
        }
        public GetXMLWorkstationDeviceConfigPCodeRqst(WorkstationSdiHeader wkstnHeader)
            :
            base(wkstnHeader)
        {
            // Only the user context is copied from the received header's inner header; the rest of
            // the header comes from the base constructor.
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
