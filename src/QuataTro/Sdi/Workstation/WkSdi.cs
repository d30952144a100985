/*
 * Layers workstation messages over the SDI transport by following the common SDI header with a
 * 32-bit workstation message type. A workstation message owns a WorkstationSdiHeader that is
 * handed the message's own m_SdiHeader object, so both point to one header. Messages are built
 * fresh from a type, as replies that copy a request's UserContext and type, or from an already
 * received workstation header. Serializing goes through WriteFullHeader, which emits the SDI
 * header and then the 4-byte type before any body.
 */
namespace QuataTro.Sdi.Workstation
{
    using System;
    using QuataTro.Util;

    public class WorkstationSdiHeader : SdiMessage
    {
        /// <summary>
        /// The extra 4 bytes are the Int32 workstation message type written after the SDI header.
        /// </summary>
        public static readonly UInt32 SizeOf = SdiHeader.SizeOf + 4;

        protected WorkstationSdiMsgType m_WorkstationMsgType;
        // message handlers use this to reuse this object since they are only processed one at a time
        private Byte[] m_Buffer;

        public WorkstationSdiHeader(WorkstationSdiMsgType workstationSdiMsgType)
            : base(0, true)
        {
            // Marks the outer SDI header as a workstation message, and with MsgSize set to SizeOf
            // it counts only the two headers.
            Hdr.MsgType = SdiMsgType.WorkstationMessage;
            Hdr.MsgSize = SizeOf;
            m_WorkstationMsgType = workstationSdiMsgType;
            m_Buffer = new Byte[SdiHeader.SizeOf + sizeof(UInt32)];
        }

        public WorkstationSdiHeader(SdiHeader hdr, WorkstationSdiMsgType workstationSdiMsgType)
            : base(hdr)
        {
            // Keeps the caller's header object rather than a copy, so changes made through the
            // owning message show up here.
            m_SdiHeader = hdr;
            m_WorkstationMsgType = workstationSdiMsgType;
            m_Buffer = new Byte[SdiHeader.SizeOf + sizeof(UInt32)];
        }//constructor

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            Hdr.Write(writer, isRetry);
            writer.Write((int)m_WorkstationMsgType);
        }//Write

        /// <summary>
        /// Copies the SDI header bytes to offset 0 and the type to offset SdiHeader.SizeOf; the
        /// same array is returned on every call, so a later call overwrites bytes an earlier caller
        /// still holds.
        /// </summary>
        public Byte[] GetBytes()
        {
            // get sdi header bytes
            m_SdiHeader.GetBytes().CopyTo( m_Buffer, 0 );
            // get this data
            BitConverter.GetBytes( (int)m_WorkstationMsgType ).CopyTo( m_Buffer, (int)SdiHeader.SizeOf );
            return m_Buffer;
        }//GetBytes

        public override void Read(IBinaryReader reader)
        {
            // Reads only the 4-byte type; the SDI header is not read here.
            m_WorkstationMsgType = (WorkstationSdiMsgType)reader.ReadInt32();
        }//Read

        public WorkstationSdiMsgType WorkstationSdiMsgType
        {
            get { return m_WorkstationMsgType; }
            set { m_WorkstationMsgType = value;  }
        }//WorkstationSdiMsgType
    }//WorkstationSdiHeader

    //provides common functionality to all Workstation Sdi messages
    public abstract class WorkstationSdiMessage : SdiMessage
    {
        protected WorkstationSdiHeader m_WorkstationHeader;

        protected WorkstationSdiMessage( WorkstationSdiMsgType workstationSdiMsgType )
            : base( 0, true )
        {
            m_SdiHeader.MsgType = SdiMsgType.WorkstationMessage;
            m_WorkstationHeader = new WorkstationSdiHeader( m_SdiHeader, workstationSdiMsgType );
        }

        protected WorkstationSdiMessage( WorkstationSdiMessage rqst )
            : base( 0, true )
        {
            m_SdiHeader.MsgType = SdiMsgType.WorkstationMessage;
            // Copies the request's UserContext and type so the reply carries the same context and
            // message type as the request.
            m_SdiHeader.UserContext = rqst.Hdr.UserContext;
            m_WorkstationHeader = new WorkstationSdiHeader( m_SdiHeader, rqst.WorkstationSdiMsgType );
        }

        protected WorkstationSdiMessage( WorkstationSdiHeader wkstnHeader )
            : base( wkstnHeader.Hdr )
        {
            // Reuses the received SDI header as this message's header and wraps it with the
            // received workstation type.
            m_WorkstationHeader = new WorkstationSdiHeader( m_SdiHeader, wkstnHeader.WorkstationSdiMsgType );
        }

        protected void WriteFullHeader( IBinaryWriter writer, bool isRetry )
        {
            m_WorkstationHeader.Write( writer, isRetry );
        }

        //---------------------------- Pulbic properties ----------------------------
        public WorkstationSdiHeader WorkstationSdiHeader
        {
            get{ return m_WorkstationHeader; }
        }

        public WorkstationSdiMsgType WorkstationSdiMsgType
        {
            get { return m_WorkstationHeader.WorkstationSdiMsgType; }
        }
    }//WorkstationSdiMessage

    public class GetComputerInfoRqst : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType;

        static GetComputerInfoRqst()
        {
        }

        public GetComputerInfoRqst():
            base( MsgType )
        {
        }

        public GetComputerInfoRqst( WorkstationSdiHeader wkstnHeader )
            : base( wkstnHeader )
        {
            // Carries the received UserContext over to this request's header.
            Hdr.UserContext = wkstnHeader.Hdr.UserContext;
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // The request has no body, so its size is just the two headers: SdiHeader.SizeOf + 4.
            Hdr.MsgSize = QuataTro.Sdi.Workstation.WorkstationSdiHeader.SizeOf;
            WriteFullHeader(writer, isRetry);
        }

        /// <summary>
        /// There is no body to read beyond the headers.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
        }
    } //GetComputerInfoRqst
}
