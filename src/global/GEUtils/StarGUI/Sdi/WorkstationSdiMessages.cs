/*
 * Defines workstation SDI requests and replies for the local time offset, a device's designated
 * talker, raw UDP packet collection, log retrieval and the software version. Each Write sets
 * Hdr.MsgSize to the header size plus the exact body length before calling WriteFullHeader, then
 * writes the body fields in the order that Read consumes them. Requests that take no parameters
 * send only the header. RawUdpPacket holds one captured datagram and reports its own encoded size,
 * and StopAndGetRawPacketsCollectionRply adds these sizes up to size its message.
 */
using System;
using System.Collections;
using System.Net;
using System.Reflection;
using QuataTro.Automation;
using QuataTro.Util;


namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// Header-only request for the workstation's offset between local time and UTC.
	/// </summary>
	public class GetLocalTimeDifferenceRqst : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetLocalTimeDifference;

		#endregion


		public GetLocalTimeDifferenceRqst()
			: base(MsgType)
		{
		}

		public GetLocalTimeDifferenceRqst(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf;

			// write the header
			WriteFullHeader(writer, isRetry);
		}

		public override void Read(IBinaryReader reader)
		{
		}
	} // class GetLocalTimeDifferenceRqst

	/// <summary>
	/// Reply that carries the offset as three 32-bit fields: hours, minutes and seconds.
	/// </summary>
	public class GetLocalTimeDifferenceRply : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetLocalTimeDifference;

		#endregion

		#region protected members

		protected TimeSpan  m_LocalTimeDiff;

		#endregion

		public GetLocalTimeDifferenceRply(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
			Init();
		}

		public GetLocalTimeDifferenceRply(GetLocalTimeDifferenceRqst rqst)
			: base(rqst)
		{
			Init();
		}

		/// <summary>
		/// Computes the offset at construction from a single UtcNow reading, so both sides of the
		/// subtraction are the same instant. A zone at UTC+5:30 gives 5 hours 30 minutes. A later
		/// Read overwrites this value.
		/// </summary>
		private void Init()
		{
			DateTime nowUtc = DateTime.UtcNow;
			m_LocalTimeDiff = nowUtc.ToLocalTime() - nowUtc;
		}

		#region Accessors

		public TimeSpan LocalTimeDiff
		{
			get
			{
				return m_LocalTimeDiff;
			}
		}			
		
		#endregion

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// Three ints follow the header. Only the Hours, Minutes and Seconds components are
			// sent, so any whole days in the span are not carried.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + (sizeof(int) * 3);

			// write the header
			WriteFullHeader(writer, isRetry);

			// write the local system time difference
			writer.Write(m_LocalTimeDiff.Hours);
			writer.Write(m_LocalTimeDiff.Minutes);
			writer.Write(m_LocalTimeDiff.Seconds);
		}

		public override void Read(IBinaryReader reader)
		{
			int hours = reader.ReadInt32();
			int minutes = reader.ReadInt32();
			int seconds = reader.ReadInt32();

			// A negative offset survives the round trip because each component carries the sign.
			// UTC-3:30 is sent as -3, -30, 0 and this constructor rebuilds it as minus 3 hours 30
			// minutes.
			m_LocalTimeDiff = new TimeSpan(hours,minutes,seconds);
		}
	} // class GetLocalTimeDifferenceRply

	/// <summary>
	/// Asks which talker is designated for the device named by DeviceName, which is sent as one
	/// length-prefixed UTF-8 string.
	/// </summary>
	public class GetDesignatedTalkerRqst : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetDesignatedTalker;
		#endregion

		#region protected members
		protected string m_DeviceName = "";
		#endregion

		public GetDesignatedTalkerRqst()
			: base(MsgType)
		{
		}

		public GetDesignatedTalkerRqst(WorkstationSdiHeader wkstnHeader) :
			base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		#region Accessors

		public string DeviceName
		{
			get
			{
				return m_DeviceName;
			}
			set
			{
				m_DeviceName = value;
			}
		}

		#endregion

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// The size counts UTF-8 bytes rather than characters, plus LpStrLen for the length
			// prefix.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
						  (uint) (System.Text.Encoding.UTF8.GetByteCount(DeviceName) +
						          SdiMessage.LpStrLen);

			// write the header
			WriteFullHeader(writer, isRetry);

			writer.WriteLpString(DeviceName);
		}

		public override void Read(IBinaryReader reader)
		{
			DeviceName = reader.ReadLpString();
		}
	}

	/// <summary>
	/// Reply with the talker's address and the device name, each sent as a length-prefixed string;
	/// the constructor that takes the request copies its DeviceName.
	/// </summary>
	public class GetDesignatedTalkerRply : WorkstationSdiMessage
	{
		#region Static Members
		
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetDesignatedTalker;

		#endregion

		#region protected members
		
		protected IPAddress m_Address;
		protected string m_DeviceName = "";
		
		#endregion

		public GetDesignatedTalkerRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
		}

		public GetDesignatedTalkerRply(GetDesignatedTalkerRqst rqst) : base(rqst)
		{
			m_DeviceName = rqst.DeviceName;
		}

		#region Accessors

		public IPAddress Address
		{
			get
			{
				return m_Address;
			} 
			set 
			{ 
				m_Address = value;
			}
		}

		public string DeviceName
		{
			get
			{
				return m_DeviceName;
			}

			set
			{
				m_DeviceName = value;
			}
		}

		#endregion

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// A null Address is sent as an empty string, and Read turns an empty string back into
			// a null Address.
			string addr = "";
			if(Address != null)
			{
				addr = Address.ToString();
			}

			Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
						  (uint) (System.Text.Encoding.UTF8.GetByteCount(addr) +
						  SdiMessage.LpStrLen) +
						  (uint) (System.Text.Encoding.UTF8.GetByteCount(DeviceName) +
						  SdiMessage.LpStrLen);

			// write the header
			WriteFullHeader(writer, isRetry);
			writer.WriteLpString(addr);
			writer.WriteLpString(DeviceName.ToString());
		}

		public override void Read(IBinaryReader reader)
		{
			string addr = reader.ReadLpString();

			// An address that fails to parse is logged and Address is left unset. The device name
			// is still read afterwards, so the reader stays at the right position.
			if(addr != null && addr.Length > 0)
			{
				try
				{
					Address = IPAddress.Parse(addr);
				}
				catch(Exception ex)
				{
					GeTrace.WriteLineIf(GeTrace.TraceError, "Invalid designated talker address " + addr + " Exception:  " + ex.Message);
				}
			}
			DeviceName = reader.ReadLpString();
		}
	} // class GetDesignatedTalkerRply

	#region Snoop socket monitor support

	/// <summary>
	/// One captured datagram: the sender address, a private copy of the payload and the receive
	/// time.
	/// </summary>
	public class RawUdpPacket : QuataTro.Automation.IRawUdpPacket
	{
		protected long m_FromAddress;
		protected byte[] m_MessageBytes;
		protected DateTime m_ReceiveTime;

		public RawUdpPacket(long fromAddr, byte[] msgBytes, DateTime receiveTime, int numMsgBytes)
		{
			m_FromAddress = fromAddr;
			// Copies only the first numMsgBytes bytes, so the caller can pass a buffer longer than
			// the payload.
			m_MessageBytes = new byte[numMsgBytes];
			Buffer.BlockCopy(msgBytes,0,m_MessageBytes,0,numMsgBytes);
			m_ReceiveTime = receiveTime;
		}

		public string FromIPAddress
		{
			get
			{
				return new IPAddressEx(m_FromAddress).ToString();
			}
		}

		public long FromAddress
		{
			get
			{
				return m_FromAddress;
			}
		}

		public byte[] MessageBytes
		{
			get
			{
				return m_MessageBytes;
			}
		}

		public DateTime ReceiveTime
		{
			get
			{
				return m_ReceiveTime;
			}
		}

		/// <summary>
		/// Encoded size as StopAndGetRawPacketsCollectionRply writes it: a 4-byte address, a 2-byte
		/// length, the payload, then TimeSpec.NumBytes for the time stamp. A 100-byte payload gives
		/// 106 plus TimeSpec.NumBytes.
		/// </summary>
		public uint SizeOf()
		{
			return sizeof(uint) + // from address
						   sizeof(ushort) + // length of bytes
						   (uint) m_MessageBytes.Length + // bytes themselves
						   TimeSpec.NumBytes;	// time stamp
		}
	}

	/// <summary>
	/// Header-only request to start collecting raw packets.
	/// </summary>
	public class StartCollectRawPacketsRqst : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.StartCollectRawPackets;
		
		#endregion

		public StartCollectRawPacketsRqst()
			: base(MsgType)
		{
		}

		public StartCollectRawPacketsRqst(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf;

			// write the header
			WriteFullHeader(writer, isRetry);
		}

		public override void Read(IBinaryReader reader)
		{
		}
	}

	/// <summary>
	/// Reply with one boolean result. Building it from the request sets the result to true; the
	/// header-only constructor leaves it false until Read runs.
	/// </summary>
	public class StartCollectionRawPacketsRply : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.StartCollectRawPackets;

		#endregion

		#region protected members

		protected bool m_OK;
		#endregion

		public StartCollectionRawPacketsRply(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
		}

		public StartCollectionRawPacketsRply(StartCollectRawPacketsRqst rqst)
			: base(rqst)
		{
			m_OK = true;
		}

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 1;

			// write the header
			WriteFullHeader(writer, isRetry);

			// write the subtype
			writer.Write(m_OK);
		}

		public override void Read(IBinaryReader reader)
		{
			// read the portion specific to the message
			m_OK = reader.ReadBoolean();
		}
	}

	/// <summary>
	/// Header-only request to stop collecting and return the packets gathered.
	/// </summary>
	public class StopAndGetRawPacketsCollectionRqst : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.StopAndGetRawPacketsCollection;
		
		#endregion

		public StopAndGetRawPacketsCollectionRqst()
			: base(MsgType)
		{
		}

		public StopAndGetRawPacketsCollectionRqst(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf;

			// write the header
			WriteFullHeader(writer, isRetry);
		}

		public override void Read(IBinaryReader reader)
		{
		}
	}

	/// <summary>
	/// Reply with a 32-bit packet count, followed by each packet as address, length, payload and
	/// time stamp.
	/// </summary>
	public class StopAndGetRawPacketsCollectionRply : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.StopAndGetRawPacketsCollection;

		#endregion

		#region protected members

		protected RawUdpPacket[] m_RawMessages;
		protected uint m_TotalPacketsCollected;
		#endregion

		public StopAndGetRawPacketsCollectionRply(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
		}

		public StopAndGetRawPacketsCollectionRply(StopAndGetRawPacketsCollectionRqst rqst)
			: base(rqst)
		{
		}

		#region Accessors

		public RawUdpPacket[] RawMessages
		{
			get
			{
				return m_RawMessages;
			}
			// Setting RawMessages also sets the count that Write sends, with 0 for null, so the
			// count and the array stay in step.
			set 
			{ 
				m_RawMessages = value;
				if (value == null)
				{
					m_TotalPacketsCollected = 0;
				}
				else
				{
					m_TotalPacketsCollected = (uint)value.Length;
				}
			}
		}

		#endregion

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			uint totalBytes = 0;
			if (m_RawMessages != null)
			{
				for (int msg = 0; msg < m_RawMessages.Length; msg++)
				{
					totalBytes += m_RawMessages[msg].SizeOf();
				}
			}

			// Header plus 4 for the count plus each packet's SizeOf. Two packets of 10 and 20
			// bytes add 4 + 16 + 26 + 2 * TimeSpec.NumBytes.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + sizeof(uint) + totalBytes;

			// write the header
			WriteFullHeader(writer, isRetry);

			// write the subtype
			writer.Write(m_TotalPacketsCollected);


			for(int i = 0; i < (int)m_TotalPacketsCollected; i++)
			{
				// The address is written as 32 bits, so only the low 32 bits of FromAddress are
				// sent.
				writer.Write((uint)m_RawMessages[i].FromAddress);
				writer.Write((ushort)m_RawMessages[i].MessageBytes.Length);
				writer.Write(m_RawMessages[i].MessageBytes);

				// The receive time is converted to a TimeSpec and written as its seconds and
				// nanoseconds.
				TimeSpec ts = new TimeSpec(m_RawMessages[i].ReceiveTime);
				writer.Write(ts.Seconds);
				writer.Write(ts.Nanoseconds);
			}
		}

		public override void Read(IBinaryReader reader)
		{
			// read the portion specific to the message
			m_TotalPacketsCollected = reader.ReadUInt32();
			ArrayList packets = new ArrayList();
			for(uint i = 0; i < m_TotalPacketsCollected; i++)
			{
				// The 32-bit address is read as unsigned and widened to long, so it stays
				// non-negative.
				long from = reader.ReadUInt32();
				
				ushort numBytes = reader.ReadUInt16();

				byte[] bytes;
				// A zero-length payload becomes an empty array without a call to ReadByteArray.
				if (numBytes > 0)
				{
					bytes = reader.ReadByteArray(numBytes);
				}
				else
				{
					bytes = new byte[0];
				}

				uint seconds = reader.ReadUInt32();
				uint nanosecs = reader.ReadUInt32();

				TimeSpec ts = new TimeSpec(seconds, (int)nanosecs);
				// Each packet is rebuilt with its time stamp converted to a UTC DateTime.
				packets.Add(new RawUdpPacket(from , bytes, ts.ToUTCDateTime(), bytes.Length));
			}
			m_RawMessages = (RawUdpPacket[])packets.ToArray(typeof(RawUdpPacket));
		}
	}

	
	/// <summary>
	/// Header-only request for the current raw packet count.
	/// </summary>
	public class NumberOfRawPacketsRqst : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.NumberOfRawPackets;
		#endregion

		public NumberOfRawPacketsRqst()
			: base(MsgType)
		{
		}

		public NumberOfRawPacketsRqst(WorkstationSdiHeader wkstnHeader) :
			base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf;

			// write the header
			WriteFullHeader(writer, isRetry);
		}

		public override void Read(IBinaryReader reader)
		{
		}
	}

	/// <summary>
	/// Reply with the packet count as a 32-bit int and the collecting flag as one byte, since
	/// sizeof(bool) is 1 in C#.
	/// </summary>
	public class NumberOfRawPacketsRply : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.NumberOfRawPackets;
		#endregion

		public NumberOfRawPacketsRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
		}

		public NumberOfRawPacketsRply(NumberOfRawPacketsRqst rqst) : base(rqst)
		{
		}

		#region Accessors

		private int m_NumberOfPackets;
		private bool m_IsCollecting;

		public int NumberOfPackets
		{
			get
			{
				return m_NumberOfPackets;
			}
			set
			{
				m_NumberOfPackets = value;
			}
		}

		public bool IsCollecting
		{
			get
			{
				return m_IsCollecting;
			}
			set
			{
				m_IsCollecting = value;
			}
		}

		#endregion

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 
						  sizeof(int) + sizeof(bool);

			// write the header
			WriteFullHeader(writer, isRetry);

			writer.Write(m_NumberOfPackets);
			writer.Write(m_IsCollecting);
		}

		public override void Read(IBinaryReader reader)
		{
			m_NumberOfPackets = reader.ReadInt32();
			m_IsCollecting = reader.ReadBoolean();
		}
	}
	#endregion

	#region GetWorkstationLogs

	/// <summary>
	/// Request for workstation logs with a 32-bit LogType, which is 0 unless set.
	/// </summary>
	public class GetWorkstationLogsRqst : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetWorkstationLogs;
		#endregion

		public GetWorkstationLogsRqst()
			: base(MsgType)
		{
            m_LogType = 0;
		}

        public GetWorkstationLogsRqst(WorkstationSdiHeader wkstnHeader) :
			base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
            m_LogType = 0;
		}

		#region Accessors

		private int m_LogType;

        public int LogType
		{
			get
			{
				return m_LogType;
			}
			set
			{
				m_LogType = value;
			}
		}			
		
		#endregion

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// sizeof(uint) is 4, the same width as the int LogType written after the header.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + sizeof(uint) ;

			// write the header
			WriteFullHeader(writer, isRetry);
            writer.Write(m_LogType);
		}

		public override void Read(IBinaryReader reader)
		{
            m_LogType = reader.ReadInt32();
		}
	} // GetWorkstationLogsRqst


	/// <summary>
	/// Reply with the log bytes, preceded by their length as a 32-bit int.
	/// </summary>
	public class GetWorkstationLogsRply : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetWorkstationLogs;

		#endregion

		public GetWorkstationLogsRply(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
		}

		public GetWorkstationLogsRply(GetWorkstationLogsRqst rqst)
			: base(rqst)
		{
		}

		#region Accessors

		byte[] contents;

		public byte[] FileContents
		{
			get
			{
				return contents;
			}

			set
			{
				contents = value;
			}
		}			
		#endregion

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// FileContents must be set before Write, because its length sizes the message.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + (uint)(sizeof(int) + contents.Length);

			// write the header
			WriteFullHeader(writer, isRetry);

			writer.Write(contents.Length);
			writer.Write(contents, 0, contents.Length);
		}

		public override void Read(IBinaryReader reader)
		{
			// read the length 
			int length = reader.ReadInt32();

			// A negative length, or one larger than what MsgSize says remains, is rejected with
			// InvalidDataException before any content bytes are read.
			if (length < 0 || (long) length > (long) m_SdiHeader.MsgSize - reader.BytesRead)
			{
				throw new System.IO.InvalidDataException("Log contents length " + length + " exceeds message size " + m_SdiHeader.MsgSize);
			}

			// read the contents
			contents = reader.ReadByteArray(length);
		}
	}
	#endregion	// GetWorkstationLogs

	#region GetWorkstationSTVersion

	/// <summary>
	/// Header-only request for the workstation software version.
	/// </summary>
	public class GetWorkstationSTVersionRqst : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetWorkstationSTVersion;
		#endregion

		public GetWorkstationSTVersionRqst()
			: base(MsgType)
		{
		}

		public GetWorkstationSTVersionRqst(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf;

			// write the header
			WriteFullHeader(writer, isRetry);
		}

		public override void Read(IBinaryReader reader)
		{
		}
	}


	/// <summary>
	/// Reply with one length-prefixed version string; Version shows the value this object last
	/// wrote or read.
	/// </summary>
	public class GetWorkstationSTVersionRply : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetWorkstationSTVersion;

		#endregion

		#region protected members
		protected string m_Version = "V00.00.00C";
		#endregion

		public GetWorkstationSTVersionRply(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
		}

		public GetWorkstationSTVersionRply(GetWorkstationSTVersionRqst rqst)
			: base(rqst)
		{
		}


		#region Accessors

		public string Version
		{
			get
			{
				return m_Version;
			}
		}


		#endregion



		public override void Write(IBinaryWriter writer, bool isRetry)
		{

			// When the entry assembly has an AssemblyInformationalVersionAttribute, its value
			// replaces m_Version before writing; otherwise the field's initial value is sent. This
			// step has to come before the size calculation so that MsgSize matches the string that
			// is written.
			object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes( typeof( System.Reflection.AssemblyInformationalVersionAttribute ), false );
			if( attributes.GetLength(0) > 0 )
			{
				m_Version =  ((System.Reflection.AssemblyInformationalVersionAttribute)attributes[0]).InformationalVersion;
			}

			// set the header//
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
						(uint) (System.Text.Encoding.UTF8.GetByteCount(m_Version) +
						SdiMessage.LpStrLen);  

			// write the header
			WriteFullHeader(writer, isRetry);

			writer.WriteLpString(m_Version);
		}

		public override void Read(IBinaryReader reader)
		{

			//read the portion specific to the message
			m_Version = reader.ReadLpString();

		}
	}




	#endregion	// GetWorkstationSTVersion
}
