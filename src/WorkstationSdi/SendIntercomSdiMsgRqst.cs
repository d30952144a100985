/*
 * Carries XML intercom text between a workstation and a server as a request and reply pair that
 * share one message type and one wire layout. The layout is the header, then a 32-bit byte count,
 * then the UTF-8 bytes of the text. Write computes the header size from the encoded text before
 * sending it. Read starts at the body, reads the count and decodes that many bytes back into
 * XMLIntercomMsg. A reply can be built from a request, which passes it that request's header
 * through the base constructor.
 */
using System.Text;

using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Sdi;

namespace QuataTro.Sdi.Workstation
{
	public class SendIntercomSdiMsgRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.SendIntercomSdi;
		#region Locals

		private string	m_XMLIntercomMsg;
		#endregion


		public SendIntercomSdiMsgRqst() : base(MsgType) 
		{ 
			m_XMLIntercomMsg = "";
		}
		public SendIntercomSdiMsgRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
			m_XMLIntercomMsg = "";
		}

		public string XMLIntercomMsg 
		{
			get { return m_XMLIntercomMsg; }
			set { m_XMLIntercomMsg = value; }
		}

		#region ISdiMessage implementation
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			byte[]	b = Encoding.UTF8.GetBytes(m_XMLIntercomMsg);
			// The size covers the header, the 4-byte length prefix and the encoded text, so for
			// "<a/>" (4 bytes) it is SizeOf + 8. It is set before the header is written, so the
			// header that goes out carries the total.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + (uint)(sizeof(int) + b.Length);
			WriteFullHeader(writer, isRetry);
			writer.Write(b.Length);
			writer.Write(b,0,b.Length);
		}

		public override void Read(IBinaryReader reader)
		{
			int msgSize = reader.ReadInt32();
			byte[] b = reader.ReadByteArray(msgSize);
			this.XMLIntercomMsg = Encoding.UTF8.GetString( b, 0, b.Length ); 
		}
		#endregion
	}

	public class SendIntercomSdiMsgRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.SendIntercomSdi;
		#region Locals

		private string m_XMLIntercomMsg;
		#endregion


		public SendIntercomSdiMsgRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{ 
			m_XMLIntercomMsg = "";
		}
		public SendIntercomSdiMsgRply(SendIntercomSdiMsgRqst rqst) : base(rqst)
		{
			m_XMLIntercomMsg = "";
		}

		public string XMLIntercomMsg 
		{
			get { return m_XMLIntercomMsg; }
			set { m_XMLIntercomMsg = value; }
		}

		#region ISdiMessage implementation
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			byte[]	b = Encoding.UTF8.GetBytes(m_XMLIntercomMsg);
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + (uint)(sizeof(int) + b.Length);
			WriteFullHeader(writer, isRetry);
			writer.Write(b.Length);
			writer.Write(b,0,b.Length);
		}

		public override void Read(IBinaryReader reader)
		{
			int msgSize = reader.ReadInt32();
			byte[] b = reader.ReadByteArray(msgSize);
			this.XMLIntercomMsg = Encoding.UTF8.GetString( b, 0, b.Length ); 
		}
		#endregion
	}
}
