/*
 * Requests historical alarm data selected by an XML filter. The filter is sent as its UTF-8 bytes
 * after an Int32 byte count, not as a length-prefixed string. Read reverses this: it reads the
 * count, then that many bytes, and decodes them.
 */
using System.Text;

namespace QuataTro.Sdi.Workstation
{
    using QuataTro.Util;

    public class GetHistoricalAlarmDataRqst : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetHistoricalAlarmData;

        // XML alarm filter.
        private string m_XMLFilter;

        #region Constructors

        public GetHistoricalAlarmDataRqst()
            : base(GetHistoricalAlarmDataRqst.MsgType)
        {
            // Starting from an empty filter lets Write run before one is set. Assigning null
            // through the setter would make Encoding.UTF8.GetBytes throw ArgumentNullException.
            m_XMLFilter = "";
        }
        public GetHistoricalAlarmDataRqst(WorkstationSdiHeader wkstnHeader)
            : base(wkstnHeader)
        {
            Hdr.UserContext = wkstnHeader.Hdr.UserContext;
            m_XMLFilter = "";
        }

        #endregion // Constructors

       #region Accessors

       public string XMLAlarmFilter
       {
            get { return m_XMLFilter; }
            set { m_XMLFilter = value;  }
       }
        #endregion // Accessors

        #region Methods
        
        public override void Write(IBinaryWriter writer,
                                   bool isRetry)
        {
            byte[] XMLFilterBytes = Encoding.UTF8.GetBytes(m_XMLFilter);
    
            // The count is in bytes, not characters. Example: the filter "<é/>" has 4 characters
            // but 5 UTF-8 bytes, giving SizeOf + 4 + 5. An empty filter gives SizeOf + 4 and a
            // zero count.
            Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
                (uint)(4 + XMLFilterBytes.Length);

            WriteFullHeader(writer, isRetry);
            
            writer.Write(XMLFilterBytes.Length);

            writer.Write(XMLFilterBytes,
                         0,
                         XMLFilterBytes.Length);
        }
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            int XMLFilterBytesLength = reader.ReadInt32();

            byte[] XMLFilterBytes = reader.ReadByteArray(XMLFilterBytesLength);

            // A zero-length block decodes to an empty string, never null.
            m_XMLFilter = System.Text.Encoding.UTF8.GetString(XMLFilterBytes,
                                                              0,
                                                              XMLFilterBytes.Length);
        }
        #endregion // Methods
    }
}
