/*
 * Builds and parses the request for archived historian data. The request holds a historian type,
 * compression settings, an event-data flag, a sample limit, an end and a start time, and a list of
 * variables, each sent as raw bytes with a 32-bit length. Constructors call Init to give every
 * field a default and an empty list. Write sums the list sizes into MsgSize before writing the
 * header. Read fills the fields back in the same order and appends the variables to the list.
 */
using System;
using System.Collections;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	#region GetHistorianArchivedDataRqst

	public class GetHistorianArchivedDataRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetHistorianArchivedData;
		HistorianTypes		m_HistorianType;
		/// <summary>
		/// Each element must be a byte[]; Write casts every item, and any other type fails with
		/// InvalidCastException.
		/// </summary>
		ArrayList				m_VariableList;
		DateTime			m_StartTime;
		DateTime			m_EndTime;
		CompressionTypes	m_CompressionType;
		CompressionExtensions m_CompressionExtension;
		Int64				m_MaxSamplesPerVariable;
		bool				m_IncludeEventData;

		//--------------------------------
		public GetHistorianArchivedDataRqst(): base(MsgType)
		{
			Init();
		}

		//--------------------------------
		public GetHistorianArchivedDataRqst(WorkstationSdiHeader wkstnHeader): base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
			Init();
		}

		//--------------------------------
		public HistorianTypes HistorianType
		{
    		get{return m_HistorianType;}
			set{m_HistorianType=value;}
		}
		
		//--------------------------------
		public ArrayList VariableList
		{
			get{return m_VariableList;}
			set{m_VariableList=value;}
		}

		//--------------------------------
		public DateTime StartTime
		{
			get{return m_StartTime;}
			set{m_StartTime=value;}
		}

		//--------------------------------
		public DateTime EndTime 
		{
			get{return m_EndTime;}
			set{m_EndTime=value;}
		}

		//--------------------------------
		public CompressionTypes 	CompressionType
		{
			get{return m_CompressionType;}
			set{m_CompressionType=value;}
		}

		//--------------------------------
		public CompressionExtensions CompressionExtension
		{
			get{return m_CompressionExtension;}
			set{m_CompressionExtension=value;}
		}

		//--------------------------------
		public Int64	MaxSamplesPerVariable
		{
			get{return m_MaxSamplesPerVariable;}
			set{m_MaxSamplesPerVariable=value;}
		}

		//--------------------------------
		public bool	IncludeEventData
		{
			get{return m_IncludeEventData;}
			set{m_IncludeEventData=value;}
		}

		//--------------------------------
		private void Init()
		{
			m_HistorianType							= new HistorianTypes();
			m_VariableList							= new ArrayList();
			// Start is set to the latest and end to the earliest possible time, so an unset range
			// has start after end.
			m_StartTime								= DateTime.MaxValue;
			m_EndTime								= DateTime.MinValue;
			m_CompressionType						= 0;	
			m_CompressionExtension					= 0;
			m_MaxSamplesPerVariable					= 0;
			m_IncludeEventData						= false;
		}

		//--------------------------------
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// Each variable costs a 4-byte length prefix plus its bytes: two variables of 3 and 5
			// bytes give 2*4 + 3 + 5 = 16.
			int varlistlen = m_VariableList.Count * 4;
			for(int i=0;i < m_VariableList.Count;i++)
			{
				byte[] data = (byte[])m_VariableList[i];
				varlistlen				+= data.Length;
			}

			// The fixed part totals 35 bytes (2+2+2+1+8+8+8+4), so the example list above makes
			// MsgSize equal SizeOf + 51.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 
				2 +  // HistorianTypes m_HistorianType;
				2 +  // CompressionTypes	m_CompressionType;
				2 +  // CompressionExtensions m_CompressionExtension;			
				1 +  // Bool m_IncludeEventData;
				8 +  // Int (long) MaxSamplesPerVariable;	
				8 +  // DateTime m_EndTime;
				8 +  // DateTime m_StartTime;
				4 +  // Length of the array block (4) + 
				(uint)varlistlen; // Size of the block belonging to the array (m_DataMsg.Length)
			WriteFullHeader(writer,isRetry);
			writer.Write((UInt16)m_HistorianType);
			writer.Write((UInt16)m_CompressionType);
			writer.Write((UInt16)m_CompressionExtension);
			writer.Write(m_IncludeEventData);
			// Signed values are cast to unsigned for writing and read back as Int64, which keeps
			// the same 64-bit pattern.
			writer.Write((UInt64)m_MaxSamplesPerVariable);
			// End time precedes start time on the wire. Only Ticks are sent, so the DateTime Kind
			// is not carried, and Read builds the values with Kind Unspecified.
			writer.Write((UInt64)m_EndTime.Ticks);
			writer.Write((UInt64)m_StartTime.Ticks);

			writer.Write(m_VariableList.Count);
			for(int i=0;i < m_VariableList.Count;i++)
			{
				byte[] data = (byte[])m_VariableList[i];
				writer.Write(data.Length);
				writer.Write(data);
			}
		}

		//--------------------------------
		public override void Read(IBinaryReader reader)
		{
			m_HistorianType = (HistorianTypes)reader.ReadUInt16();
			m_CompressionType = (CompressionTypes)reader.ReadUInt16();
			m_CompressionExtension = (CompressionExtensions)reader.ReadUInt16();
			m_IncludeEventData = reader.ReadBoolean();
			m_MaxSamplesPerVariable = reader.ReadInt64();
			m_EndTime=new DateTime(reader.ReadInt64());
			m_StartTime=new DateTime(reader.ReadInt64());

			
			int varCount = reader.ReadInt32();
			// Each entry needs at least its 4-byte length, so a count above MsgSize / 4 cannot fit
			// and is rejected, as is a negative count.
			if (varCount < 0 || (uint)varCount > Hdr.MsgSize / 4)
				throw new System.IO.InvalidDataException("Invalid variable count: " + varCount);
			for(int i=0;i < varCount;i++)
			{   
				int varLen = reader.ReadInt32();
				// Checking each entry against the whole message size keeps a corrupt length from
				// allocating an oversized array.
				if (varLen < 0 || (uint)varLen > Hdr.MsgSize)
					throw new System.IO.InvalidDataException("Invalid variable length: " + varLen);
				// Entries are appended to the list made by Init, so the list holds only this
				// message's variables when Read runs on a freshly constructed object.
				m_VariableList.Add(reader.ReadByteArray(varLen));
			}
	
		}



	}

	#endregion
}
