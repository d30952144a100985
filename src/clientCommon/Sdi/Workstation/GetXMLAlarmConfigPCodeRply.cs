/*
 * Replies with the XML alarm configuration p-code as one UTF-8 block. Write sets the size to the
 * header plus a 4-byte count plus the encoded bytes, then sends the header, the Int32 byte count
 * and the bytes. Read reads the count, then that many bytes, and decodes them back into the
 * string.
 */
using System.Text;

using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
    public class GetXMLAlarmConfigPCodeRply : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetXMLAlarmConfigPCode;

        // Description:
        //   The XML-encoded alarm configuration p-code.
        private string m_XMLAlarmConfigPCode = "";

        #region Constructors
        
        public GetXMLAlarmConfigPCodeRply(WorkstationSdiHeader wkstnHeader)
            :
            base(wkstnHeader)
        {
        }
        public GetXMLAlarmConfigPCodeRply(GetXMLAlarmConfigPCodeRqst rqst)
            :
            base(rqst)
        {
        }
        #endregion // Constructors

        #region Accessors
		
        public string XMLAlarmConfigPCode
        {
            get { return m_XMLAlarmConfigPCode; }
            // The setter does not turn null into empty. A null here would make
            // Encoding.UTF8.GetBytes throw ArgumentNullException in Write.
            set { m_XMLAlarmConfigPCode = value;  }
        }
        #endregion // Accessors
        
        #region Methods
        
        public override void Write(IBinaryWriter writer,
                                   bool isRetry)
        {
            byte[] xmlAlarmConfigPCodeBytes =
                    Encoding.UTF8.GetBytes(m_XMLAlarmConfigPCode);
    
            // Example: a p-code that encodes to 120 bytes gives SizeOf + 124. An empty p-code
            // gives SizeOf + 4 and a zero count.
            Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
                (uint)(4 + xmlAlarmConfigPCodeBytes.Length);

            WriteFullHeader(writer, isRetry);
            
            writer.Write(xmlAlarmConfigPCodeBytes.Length);

            writer.Write(xmlAlarmConfigPCodeBytes,
                         0,
                         xmlAlarmConfigPCodeBytes.Length);
        }
        public override void Read(IBinaryReader reader)
        {
            int xmlAlarmConfigPCodeBytesLength = reader.ReadInt32();

            byte[] xmlAlarmConfigPCodeBytes =
                reader.ReadByteArray(xmlAlarmConfigPCodeBytesLength);

            // The whole array is decoded, so an empty block gives an empty string rather than
            // null.
            m_XMLAlarmConfigPCode =
                Encoding.UTF8.GetString(xmlAlarmConfigPCodeBytes,
                                           0,
                                           xmlAlarmConfigPCodeBytes.Length);
        }
        #endregion // Methods
    }
}
