/*
 * Builds the request for the care-about device list. The request has no body, so Write sends only
 * a header sized to WorkstationSdiHeader.SizeOf, and Read consumes nothing.
 */
namespace QuataTro.Sdi.Workstation
{
    public class GetCareaboutDeviceListRqst : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetCareAboutDeviceList;

        #region Constructors

        public GetCareaboutDeviceListRqst()
            : base(GetCareaboutDeviceListRqst.MsgType)
        {
        }
        public GetCareaboutDeviceListRqst(WorkstationSdiHeader wkstnHeader)
            : base(wkstnHeader)
        {
            // Only the user context is copied from the received header's inner header; the rest
            // comes from the base constructor.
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
        public override void Read(Util.IBinaryReader reader)
        {
            // Nothing.
        }
        #endregion // Methods
    }
}
