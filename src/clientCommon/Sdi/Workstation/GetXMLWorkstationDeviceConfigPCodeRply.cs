/*
 * Replies with the XML workstation device configuration p-code as one UTF-8 block. Write sets the
 * size to the header plus a 4-byte count plus the encoded bytes, then sends the header, the Int32
 * byte count and the bytes. Read reads the count, then that many bytes, and decodes them back into
 * the string.
 */
using System.Text;

using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
    public class GetXMLWorkstationDeviceConfigPCodeRply : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType =
            WorkstationSdiMsgType.GetXMLWorkstationDeviceConfigPCode;

        // Description:
        //   The XML-encoded workstation device configuration p-code.
        private string m_XMLWorkstationDeviceConfigPCode = "";

        #region Constructors
        
        public GetXMLWorkstationDeviceConfigPCodeRply(WorkstationSdiHeader wkstnHeader)
            :
            base(wkstnHeader)
        {
        }
        public GetXMLWorkstationDeviceConfigPCodeRply(GetXMLWorkstationDeviceConfigPCodeRqst rqst)
            :
            base(rqst)
        {
        }
        #endregion // Constructors

        #region Accessors
		
        public string XMLWorkstationDeviceConfigPCode
        {
            get { return m_XMLWorkstationDeviceConfigPCode; }
            // The setter does not turn null into empty. A null here would make
            // Encoding.UTF8.GetBytes throw ArgumentNullException in Write.
            set { m_XMLWorkstationDeviceConfigPCode = value;  }
        }
        #endregion // Accessors
        
        #region Methods
        
        public override void Write(IBinaryWriter writer,
                                   bool isRetry)
        {
            byte[] xmlDeviceConfigBytes =
                    Encoding.UTF8.GetBytes(m_XMLWorkstationDeviceConfigPCode);
    
            // The 4 is the Int32 byte count written after the header. Example: an encoded p-code
            // of 300 bytes gives SizeOf + 304, and an empty one gives SizeOf + 4.
            Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
                (uint)(4 + xmlDeviceConfigBytes.Length);

            WriteFullHeader(writer, isRetry);
            
            writer.Write(xmlDeviceConfigBytes.Length);

            writer.Write(xmlDeviceConfigBytes,
                         0,
                         xmlDeviceConfigBytes.Length);
        }
        public override void Read(IBinaryReader reader)
        {
            int xmlDeviceConfigBytesLength = reader.ReadInt32();

            byte[] xmlDeviceConfigBytes =
                reader.ReadByteArray(xmlDeviceConfigBytesLength);

            // The whole array is decoded, so a zero count gives an empty string rather than null.
            m_XMLWorkstationDeviceConfigPCode =
                Encoding.UTF8.GetString(xmlDeviceConfigBytes,
                                           0,
                                           xmlDeviceConfigBytes.Length);
        }
        #endregion // Methods
    }
}
