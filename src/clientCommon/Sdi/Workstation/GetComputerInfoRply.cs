/*
 * Carries the machine name in reply to a computer-info request. Write sends it after the header as
 * one length-prefixed UTF-8 string, and Read reads it back the same way.
 */
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
    public class GetComputerInfoRply : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetComputerInfo;
        
        // Description:
        //   The name of the Machine.
        protected string m_MachineName;

        #region Constructors

        public GetComputerInfoRply(WorkstationSdiHeader wkstnHeader)
            : base(wkstnHeader)
        {
        }
        public GetComputerInfoRply(GetComputerInfoRqst rqst)
            : base(rqst)
        {
        }

        #endregion // Constructors

        #region Accessors

        public string MachineName
        {
            set { m_MachineName = value; }
            get
            {
                // A null name reads as empty. Write goes through this getter, so it never passes
                // null to GetByteCount or WriteLpString.
                return ((m_MachineName == null) ? "" : m_MachineName);
            }
        }
        #endregion // Accessors
        
        #region Methods
        
        public override void Write(IBinaryWriter writer,
                                   bool isRetry)
        {
            // Example: the name "PC1" gives SizeOf + 3 + LpStrLen, and an unset name gives SizeOf
            // + LpStrLen.
            Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
                (uint)(System.Text.Encoding.UTF8.GetByteCount(MachineName) +
                       SdiMessage.LpStrLen);
            WriteFullHeader(writer, isRetry);
            
            writer.WriteLpString(MachineName);
        }
        public override void Read(IBinaryReader reader)
        {
            MachineName = reader.ReadLpString();
        }
        #endregion // Methods
    }
}
