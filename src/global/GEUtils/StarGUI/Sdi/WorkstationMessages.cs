/*
 * Defines the workstation SDI messages that add, delete and stream component status lists. Each
 * Write first sets Hdr.MsgSize to the header size plus the exact body length, then calls
 * WriteFullHeader, then writes the body fields in the order that Read takes them back. The request
 * and reply of one exchange share a MsgType, and a reply can be built from the request it answers.
 * ComponentStatusListDataMsg queues status objects with their encoded bytes through
 * AddComponentStatus and AddNetworkStatus, and packs the queued bytes into one shared buffer on
 * each Write.
 */
using System;
using System.Collections;
using System.Text;
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Sdi;



namespace QuataTro.Sdi.Workstation
{
	#region ComponentStatusListAdd
	/// <summary>
	/// Request with a report period and a list name; the body is a 32-bit MillisecondPeriod
	/// followed by a length-prefixed UTF-8 name.
	/// </summary>
	public class ComponentStatusListAddRqst : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.ComponentStatusListAdd;

		#endregion

		#region protected members

		protected int m_MillisecondPeriod;
		protected string m_UserListName;
		#endregion

		public ComponentStatusListAddRqst()
			: base(MsgType)
		{
			Init();
		}

		protected ComponentStatusListAddRqst(WorkstationSdiMsgType msgType)
			: base(msgType)
		{
			Init();
		}

		public ComponentStatusListAddRqst(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
			Init();
		}

		protected void Init()
		{
		}

		#region Accessors

		public string UserListName
		{
			get
			{
				return m_UserListName;
			}
			set
			{
				m_UserListName = value;
			}
		}

		public int MillisecondPeriod
		{
			get
			{
				return m_MillisecondPeriod;
			}
			set
			{
				m_MillisecondPeriod = value;
			}
		}

		#endregion

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// Starts at 4 for the 32-bit MillisecondPeriod. A null name becomes an empty string
			// first, so that both the byte count and WriteLpString have a value.
			int byteCount = 4;
			if (m_UserListName == null)
				m_UserListName = "";
			byteCount += Encoding.UTF8.GetByteCount(m_UserListName) + (int)SdiMessage.LpStrLen;

			// MsgSize has to be set before WriteFullHeader sends the header. A 5-byte name gives a
			// body of 4 + 5 + LpStrLen bytes.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + (uint) byteCount;

			// write the header
			WriteFullHeader(writer, isRetry);

			// write the subtype
			writer.Write(MillisecondPeriod);
			writer.WriteLpString(m_UserListName);
		}

		public override void Read(IBinaryReader reader)
		{
			// read the portion specific to the ComponentStatusListAdd message
			MillisecondPeriod = reader.ReadInt32();
			// The name is optional on the wire. It is read only when MsgSize says more bytes
			// remain than have been read so far; otherwise UserListName keeps its current value.
			if (m_SdiHeader.MsgSize > reader.BytesRead)
			{
				m_UserListName = reader.ReadLpString();
			}
		}
	}

	/// <summary>
	/// Reply to ComponentStatusListAddRqst; it carries only the header.
	/// </summary>
	public class ComponentStatusListAddRply : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.ComponentStatusListAdd;

		#endregion

		public ComponentStatusListAddRply(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
			Init();
		}

		public ComponentStatusListAddRply(ComponentStatusListAddRqst rqst)
			: base(rqst)
		{
			Init();
		}

		private void Init()
		{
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

	#endregion	// ComponentStatusListAdd

	#region ComponentStatusListDelete

	/// <summary>
	/// Request with no body beyond the header.
	/// </summary>
	public class ComponentStatusListDeleteRqst : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.ComponentStatusListDelete;

		#endregion

		public ComponentStatusListDeleteRqst()
			: base(MsgType)
		{
		}

		public ComponentStatusListDeleteRqst(WorkstationSdiHeader wkstnHeader)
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
	/// Reply that reports in one byte whether the list existed.
	/// </summary>
	public class ComponentStatusListDeleteRply : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.ComponentStatusListDelete;

		#endregion

		#region protected members

		protected bool m_ListExisted;
		#endregion

		public ComponentStatusListDeleteRply(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
		}

		public ComponentStatusListDeleteRply(ComponentStatusListDeleteRqst rqst)
			: base(rqst)
		{
		}

		#region Accessors

		public bool ListExisted
		{
			get
			{
				return m_ListExisted;
			}
			set
			{
				m_ListExisted = value;
			}
		}
		#endregion

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// One byte after the header holds ListExisted as 1 or 0.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 1;

			// write the header
			WriteFullHeader(writer, isRetry);

			// write the subtype
			byte boolByte = ListExisted ? (byte)1 : (byte)0;
			writer.Write(boolByte);
		}

		public override void Read(IBinaryReader reader)
		{
			// read the portion specific to the ComponentStatusListDelete message
			byte boolByte = reader.ReadByte();
			// Only the low bit is tested, so any odd byte reads as true and any even byte reads as
			// false.
			ListExisted = ((boolByte & 1) == 0 ? false : true);
		}
	}

	#endregion	// ComponentStatusListDelete

	#region ComponentStatusListData

	// This class will be one BIG class to handle whatever we need in the future, but will clumsily 
	// handle now what the workstation needs in the near future...
	public class ComponentStatusListDataMsg : WorkstationSdiMessage
	{
		#region Static Members

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.ComponentStatusListData;

		#endregion

		#region protected members

		protected TimeSpec          m_TimeStamp;
		protected byte[]            m_Data;
		/// <summary>
		/// Fixed 28-byte prefix filled by GetBytes: the workstation header at offset 0, TimeStamp
		/// seconds at 16, nanoseconds at 20 and the data length at 24.
		/// </summary>
		protected byte[]            m_HeaderBuffer = new byte[28];

		/// <summary>
		/// Encoded records in the order they were added; Write copies them into m_Data each time it
		/// runs.
		/// </summary>
		protected ArrayList         m_ComponentStatiBytes;
		/// <summary>
		/// Case-insensitive lookup filled by AddComponentStatus; when a name is added twice, the
		/// first status is kept but both buffers are queued.
		/// </summary>
		private IDictionary         m_ComponentStatusByName;

		protected ArrayList         m_NetworkStatiBytes;
		private IDictionary         m_NetworkStatusByName;

		private String				m_NetworkMonitorHostName = "";
		private bool				m_NetworkMonitorConnected;

		/// <summary>
		/// Number of m_Data bytes that Write sends: the sum of the queued record sizes plus 4 for
		/// the two 16-bit record counts, or 0 before anything is added.
		/// </summary>
		private int					m_DataUsed;
		private byte[]				m_NetMonNameBytes;
		#endregion

		#region helper class for byte array management

		/// <summary>
		/// Pairs a record buffer with its valid length; Write copies only the first BufferSize
		/// bytes.
		/// </summary>
		internal class BufferAndLengthUsed
		{
			internal int BufferSize;
			internal byte[] Buffer;

			internal BufferAndLengthUsed(byte[] data, int size)
			{
				Buffer = data;
				BufferSize = size;
			}
		}
		#endregion

		public ComponentStatusListDataMsg(WorkstationSdiHeader wkstnHeader)
			: base(wkstnHeader)
		{
			Init();
		}

		public ComponentStatusListDataMsg(uint userContext)
			: base(MsgType)
		{
			Hdr.UserContext = userContext;
			Init();
		}

		protected ComponentStatusListDataMsg(uint userContext, WorkstationSdiMsgType msgType)
			: base(msgType)
		{
			Hdr.UserContext = userContext;
			Init();
		}

		#region Accessors

		public IComponentStatus this[string name]
		{
			get
			{
				return (IComponentStatus) m_ComponentStatusByName[name];
			}
		}

		public INetworkStatusEx GetNetworkStatus(string netName)
		{
			return (INetworkStatusEx)m_NetworkStatusByName[netName];
		}

		private void Init()
		{
			m_TimeStamp = new TimeSpec(0, 0);
			m_ComponentStatiBytes = new ArrayList();
			m_ComponentStatusByName = new System.Collections.Specialized.HybridDictionary(true);
			m_NetworkStatiBytes = new ArrayList();
			m_NetworkStatusByName = new System.Collections.Specialized.HybridDictionary(true);
		}

		public TimeSpec TimeStamp
		{
			get 
			{ 
				return m_TimeStamp; 
			}
			set 
			{ 
				m_TimeStamp = value; 
			}
		}

		public string NetworkMonitorHostName
		{
			get
			{
				return m_NetworkMonitorHostName;
			}
			set
			{
				m_NetworkMonitorHostName = value;
			}
		}
		
		public bool NetworkMonitorConnected
		{
			get
			{
				return m_NetworkMonitorConnected;
			}
			set
			{
				m_NetworkMonitorConnected = value;
			}
		}

		public byte[] Data
		{
			get
			{
				return m_Data;
			}
		}

		#endregion

		/// <summary>
		/// Queues one encoded component record and sizes m_Data for it. Example: a first call with
		/// a 30-byte buffer allocates 3000 bytes and sets m_DataUsed to 34, and a second 30-byte
		/// record raises it to 64. A too-small m_Data is replaced by an empty larger array, which
		/// loses nothing because Write rebuilds the block from the queued records.
		/// </summary>
		public void AddComponentStatus(IComponentStatus stat, byte[] bytes, int bufferSize)
		{
			m_ComponentStatiBytes.Add(new BufferAndLengthUsed(bytes, bufferSize));
			if (!m_ComponentStatusByName.Contains(stat.Name))
			{
				m_ComponentStatusByName.Add(stat.Name, stat);
			}
			if(m_Data == null)
			{
				m_Data = new byte[100 * bytes.Length];
				m_DataUsed = bufferSize + 4;  // 4 bytes of headroom...
			}
			else
			{
				// m_DataUsed can be 0 while a buffer exists, for example after Read has filled
				// m_Data, so the 4 count bytes are added back first.
				if(m_DataUsed == 0) // last time, data got cleared...
				{
					m_DataUsed = 4;
				}
				m_DataUsed += bufferSize;
				if (m_Data.Length < m_DataUsed)
				{

					m_Data = new byte[m_DataUsed + (10 * bytes.Length)];
				}
			}
		}

		/// <summary>
		/// Same sizing rules as AddComponentStatus; the status is looked up by NetworkName.
		/// </summary>
		public void AddNetworkStatus(INetworkStatusEx stat, byte[] bytes, int bufferSize)
		{
			m_NetworkStatiBytes.Add(new BufferAndLengthUsed(bytes, bufferSize));
			if (!m_NetworkStatusByName.Contains(stat.NetworkName))
			{
				m_NetworkStatusByName.Add(stat.NetworkName, stat);
			}
			if(m_Data == null)
			{
				m_Data = new byte[100 * bytes.Length];
				m_DataUsed = bufferSize + 4;  // 4 bytes of headroom...
			}
			else
			{
				if(m_DataUsed == 0) // last time, data got cleared...
				{
					m_DataUsed = 4;
				}
				m_DataUsed += bufferSize;
				if (m_Data.Length < m_DataUsed)
				{

					m_Data = new byte[m_DataUsed + (10 * bytes.Length)];
				}
			}
		}

		/// <summary>
		/// Drops the queued records but keeps the name lookups and the buffer, so the next Write
		/// sends only records added after this call. When a buffer exists, m_DataUsed falls back to
		/// the 4 count bytes.
		/// </summary>
		public void ClearChangedComponentAndNetworkStatus()
		{
			m_ComponentStatiBytes.Clear();
			m_NetworkStatiBytes.Clear();
			m_DataUsed = m_Data == null ? 0 : 4;
		}

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			if (m_NetworkMonitorHostName == null)
			{
				m_NetworkMonitorHostName = string.Empty;
			}

			// The name bytes must exist before GetBytes runs, because their length goes into
			// MsgSize.
			m_NetMonNameBytes = Encoding.UTF8.GetBytes(m_NetworkMonitorHostName);

			GetBytes();

			writer.Write(m_HeaderBuffer);
			// The host name is sent as a 16-bit length followed by its UTF-8 bytes, and Read takes
			// it back with ReadLpString.
			writer.Write((ushort)m_NetMonNameBytes.Length);
			writer.Write(m_NetMonNameBytes);


			if(m_Data != null)
			{
				// Lays out m_Data as a 16-bit network record count, the network records, a 16-bit
				// component record count, then the component records; BitConverter writes the
				// counts in the machine's byte order. With one 30-byte component record and no
				// network records, bytes 0-1 hold 0, bytes 2-3 hold 1 and bytes 4-33 hold the
				// record, which matches an m_DataUsed of 34.
				int byteIndex = 0;
				ushort statCount = (ushort)m_NetworkStatiBytes.Count;
				BitConverter.GetBytes(statCount).CopyTo(m_Data,byteIndex);
				byteIndex += 2;
				foreach (BufferAndLengthUsed stat in m_NetworkStatiBytes)
				{
					Buffer.BlockCopy(stat.Buffer, 0, m_Data, byteIndex, stat.BufferSize);
					byteIndex += stat.BufferSize;
				}
				statCount = (ushort)m_ComponentStatiBytes.Count;
				BitConverter.GetBytes(statCount).CopyTo(m_Data,byteIndex);
				byteIndex += 2;
				foreach (BufferAndLengthUsed stat in m_ComponentStatiBytes)
				{
					Buffer.BlockCopy(stat.Buffer, 0, m_Data, byteIndex, stat.BufferSize);
					byteIndex += stat.BufferSize;
				}
 				writer.Write(m_Data,0,m_DataUsed);
			}
			// The connected flag goes last; Read picks it up only if bytes remain.
			writer.Write(m_NetworkMonitorConnected);
		}

		/// <summary>
		/// Sets MsgSize and fills m_HeaderBuffer, and expects m_NetMonNameBytes to be set already.
		/// The fixed 4 counts the data-length field at offset 24, and the final 1 counts the
		/// connected flag.
		/// </summary>
		public virtual byte[] GetBytes()
		{
			// set the header
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 
				          TimeSpec.NumBytes +
				          4 +
				          (uint) m_DataUsed +
				          SdiMessage.LpStrLen + (uint)m_NetMonNameBytes.Length +
				          1;		// 1 boolean for m_NetworkMonitorConnected


			m_WorkstationHeader.GetBytes().CopyTo(m_HeaderBuffer, 0);
			BitConverter.GetBytes(TimeStamp.Seconds).CopyTo(m_HeaderBuffer,16);
			BitConverter.GetBytes(TimeStamp.Nanoseconds).CopyTo(m_HeaderBuffer,20);
			BitConverter.GetBytes(m_DataUsed).CopyTo(m_HeaderBuffer,24);

			return m_HeaderBuffer;
		}

		public override void Read(IBinaryReader reader)
		{
			// read the portion specific to the ComponentStatus message
			m_TimeStamp.Seconds = reader.ReadUInt32();
			m_TimeStamp.Nanoseconds = reader.ReadInt32();
			uint dataSize = reader.ReadUInt32();

			m_NetworkMonitorHostName = reader.ReadLpString();

			// A data size larger than what the header says remains is rejected with
			// InvalidDataException before anything is allocated or read.
			if ((long) dataSize > (long) m_SdiHeader.MsgSize - reader.BytesRead)
			{
				throw new System.IO.InvalidDataException("Status data size " + dataSize + " exceeds message size " + m_SdiHeader.MsgSize);
			}

			// Data receives the packed block as raw bytes. It is not split back into records, so
			// the name lookups stay empty after Read.
			m_Data = reader.ReadByteArray((int) dataSize);

			if (reader.BytesRead < m_SdiHeader.MsgSize)
			{
				m_NetworkMonitorConnected = reader.ReadBoolean();
			}
		}

	}

	#endregion
}
