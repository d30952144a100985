/*
 * Requests historian variable information for one historian type, filtered by a mask and a
 * collection. Both constructors default the historian type to ClientApplication. Write sends the
 * header, then the type as a 16-bit value, then the two length-prefixed strings, and Read takes
 * them back in that same order.
 */
namespace QuataTro.Sdi.Workstation
{
    using QuataTro.Automation;
    using QuataTro.Util;

    public class GetHistorianVariableInfoRqst : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetHistorianVariableInfo;

        #region Members

        // Identify the desired historian.
        private HistorianTypes m_HistorianType;

        // Mask.
        private string m_Mask;

        // Simulation or real?
        private string m_Collection;

        #endregion // Members

        #region Constructors

        public GetHistorianVariableInfoRqst()
            : base(GetHistorianVariableInfoRqst.MsgType)
        {
            m_HistorianType = HistorianTypes.ClientApplication;
        }
        public GetHistorianVariableInfoRqst(WorkstationSdiHeader wkstnHeader)
            : base(wkstnHeader)
        {
            Hdr.UserContext = wkstnHeader.Hdr.UserContext;
            m_HistorianType = HistorianTypes.ClientApplication;
        }

        #endregion // Constructors

       #region Accessors

       public HistorianTypes HistorianType
       {
           set { m_HistorianType = value; }
           get { return m_HistorianType;  }
       }

       public string Mask
       {
           set { m_Mask = value; }
           get { return m_Mask; }
       }

       public string Collection
       {
           set { m_Collection = value; }
           get { return m_Collection; }
       }
        #endregion // Accessors

        #region Methods
        
        public override void Write(IBinaryWriter writer,
                                   bool isRetry)
        {
            // The 2 counts the ushort historian type, and each string adds one LpStrLen. Counting
            // the joined strings gives their combined UTF-8 length, and C# concatenation treats a
            // null as empty. Example: mask "T*" and collection "Sim" give SizeOf + 2 + 5 + 2 *
            // LpStrLen.
            Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 2 + (uint)(System.Text.Encoding.UTF8.GetByteCount(m_Mask + m_Collection) + 2 * SdiMessage.LpStrLen);
            WriteFullHeader(writer, isRetry);

            writer.Write((ushort)m_HistorianType);
            writer.WriteLpString(m_Mask);
            writer.WriteLpString(m_Collection);
        }
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            // The cast keeps any 16-bit value, even one that no HistorianTypes member names.
            m_HistorianType = (HistorianTypes)reader.ReadUInt16();
            m_Mask = reader.ReadLpString();
            m_Collection = reader.ReadLpString();
        }
        #endregion // Methods
    }
}
