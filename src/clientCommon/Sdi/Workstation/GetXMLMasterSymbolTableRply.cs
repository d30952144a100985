/*
 * Replies with the XML master symbol table as one UTF-8 block. Write sets the size to the header
 * plus a 4-byte count plus the encoded bytes, then sends the header, the Int32 byte count and the
 * bytes. Read reads the count, then that many bytes, and decodes them back into the string.
 */
using System.Text;

using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
    public class GetXMLMasterSymbolTableRply : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType = 
            WorkstationSdiMsgType.GetXMLMasterSymbolTable;
        
        #region Members
        
        // Description:
        //   The XML-encoded master symbol table.
        protected string m_XMLMasterSymbolTable = "";
        #endregion // Members

        #region Constructors
        
        public GetXMLMasterSymbolTableRply(WorkstationSdiHeader wkstnHeader)
            : base(wkstnHeader)
        {
        }
        public GetXMLMasterSymbolTableRply(GetXMLMasterSymbolTableRqst rqst)
            : base(rqst)
        {
        }
        #endregion // Constructors

        #region Accessors
		
        public string XMLMasterSymbolTable
        {
            get { return m_XMLMasterSymbolTable; }
            // The setter does not turn null into empty. A null here would make
            // Encoding.UTF8.GetBytes throw ArgumentNullException in Write.
            set { m_XMLMasterSymbolTable = value;  }
        }
        #endregion // Accessors
        
        #region Methods
        
        public override void Write(IBinaryWriter writer,
                                   bool isRetry)
        {
            byte[] xmlMasterSymbolTableBytes =
                    Encoding.UTF8.GetBytes(m_XMLMasterSymbolTable);
    
            // The count is in bytes, not characters. Example: a table of 50 ASCII characters plus
            // one "é" encodes to 52 bytes, giving SizeOf + 56.
            Hdr.MsgSize = WorkstationSdiHeader.SizeOf + (uint)(4 + xmlMasterSymbolTableBytes.Length);

            WriteFullHeader(writer, isRetry);
            
            writer.Write(xmlMasterSymbolTableBytes.Length);

            writer.Write(xmlMasterSymbolTableBytes,
                         0,
                         xmlMasterSymbolTableBytes.Length);
        }
        public override void Read(IBinaryReader reader)
        {
            int xmlMasterSymbolTableBytesLength = reader.ReadInt32();

            byte[] xmlMasterSymbolTableBytes =
                reader.ReadByteArray(xmlMasterSymbolTableBytesLength);

            // The whole array is decoded, so a zero count gives an empty string rather than null.
            m_XMLMasterSymbolTable =
                Encoding.UTF8.GetString(xmlMasterSymbolTableBytes,
                                           0,
                                           xmlMasterSymbolTableBytes.Length);
        }
        #endregion // Methods
    }
}
