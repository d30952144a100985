using System;
using System.Collections;

using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	//-----------------------------------------------------------
	/// <summary>
	/// 
	/// </summary>
	//-----------------------------------------------------------
	public class TagListDataMsg : WorkstationSdiMessage,ITagListValues
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagListData;
		public static readonly int StartingVarOffset=0;

		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		protected TimeSpec m_TimeStamp;
		protected byte[] m_Data;
		protected bool m_UseListTimeStamp=false;//used for backwards compatibility.
		protected bool m_UseChgDetect=false;

		protected ArrayList m_SdiVars;
		protected int m_DataUsedLength;
		//-----------------------------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="wkstnHeader"></param>
		//-----------------------------------------------------------
		public TagListDataMsg(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			Init();
		}
		//-----------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="userContext"></param>
		//-----------------------------------------------------------
		public TagListDataMsg(UInt32 userContext):base(MsgType)
		{
			Hdr.UserContext = userContext;
			Init();
		}

		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="userContext"></param>
		/// <param name="msgType"></param>
		//-----------------------------------------------------------
		protected TagListDataMsg(UInt32 userContext,WorkstationSdiMsgType msgType) 
			:base(msgType)
		{
			Hdr.UserContext = userContext;
			Init();
		}

		void Init()
		{
			m_TimeStamp = new TimeSpec(0,0);			
		}
		//-----------------------------------------------------------
		/// <summary>
		/// The time stamp for the message.
		/// </summary>
		//-----------------------------------------------------------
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
		//-----------------------------------------------------------
		/// <summary>
		/// Retrieves the a TagListVar object based on a previously passed in object that it is not modified.
		/// 
		/// </summary>
		/// <param name="dataType"></param>
		/// <param name="arrayLength"></param>
		/// <param name="previousVar"></param>
		/// <param name="indexIntoArray"></param>
		/// <returns></returns>
		//-----------------------------------------------------------
		public TagListVar GetNextVar(DataType dataType,int arrayLength,TagListVar previousVar,int indexIntoArray)
		{
			// A non-negative index selects one element, so the variable is sized as a single item.
			if(indexIntoArray>=0)
				arrayLength=1;

			if(previousVar==null)
			{
				// Once a list exists, a null previousVar returns the cached first variable, and
				// the type and length passed in are ignored.
				if( m_SdiVars!=null && m_SdiVars.Count>0)
					return (TagListVar)m_SdiVars[0];
				
				// The first variable starts at StartingVarOffset and begins a new list. Its
				// position is kept in IndexInVarList for the next call.
				previousVar = new TagListVar( 
					dataType,arrayLength, m_Data,
					StartingVarOffset, m_UseListTimeStamp, m_UseChgDetect,indexIntoArray) ;
				m_SdiVars = new ArrayList();
				previousVar.IndexInVarList = m_SdiVars.Add(previousVar);
				return previousVar; 
			}
			else
			{
				if(m_SdiVars==null)
				{
					GEException.CheckForNullArgument(null,"previousVar");
					return null;
				}
				else
				{
					int index = previousVar.IndexInVarList;
					// Variables are cached in order, so a later pass over the same tags returns
					// the same objects instead of new ones, keeping their original type and
					// length.
					if(index>=0 && m_SdiVars.Count > index+1)
					{
						TagListVar retVar = (TagListVar)m_SdiVars[index+1];
						if(this.m_UseChgDetect)
						{
							// With change detect on, the cached variable is moved to the current
							// used length, so its offset depends on how much data is used when it
							// is fetched.
							retVar.Offset=m_DataUsedLength;
						}
						return retVar;
					}
					else
					{
						// Without change detect, variables lie back to back. Example: a previous
						// variable at offset 12 with 8 bytes puts the next one at 20.
						int offset = m_UseChgDetect?m_DataUsedLength:
							previousVar.Offset+previousVar.TotalNumBytes;

						TagListVar var = new TagListVar( 
							dataType,arrayLength, m_Data,
							offset, m_UseListTimeStamp, m_UseChgDetect,indexIntoArray);
						var.IndexInVarList = m_SdiVars.Add(var);
						return  var;
					}
				}

			}
		} 

		//-----------------------------------------------------------
		/// <summary>
		/// Retrieves a TagListVar created from the data if the tag's previously 
		/// obtained offset is still valid.
		/// </summary>
		/// <param name="dataType"></param>
		/// <param name="arrayLength"></param>
		/// <param name="msgOffset"></param>
		/// <returns></returns>
		//-----------------------------------------------------------
		public TagListVar GetVar(DataType dataType,int arrayLength,int msgOffset)
		{
			// Builds a new variable on every call and does not add it to the cached list. The -1
			// means no single element is selected.
			return new TagListVar( dataType,arrayLength, m_Data,
				msgOffset, m_UseListTimeStamp, m_UseChgDetect,-1);
		}

		//-----------------------------------------------------------
		/// <summary>
		/// Set this to true if this message contains timestamps for each 
		/// element in the array stored in this message.
		/// </summary>
		//-----------------------------------------------------------
		public bool UseListTimeStamp
		{
			get {return m_UseListTimeStamp;}
			set {m_UseListTimeStamp=value;}
		}
		//-----------------------------------------------------------
		/// <summary>
		/// True if this message contains change detect bits.
		/// This value cannot be altered for this specific data message.
		/// </summary>
		//-----------------------------------------------------------
		public bool UseChgDetect
		{
			get {return m_UseChgDetect;}
		}

		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		virtual public byte[] ChgDetectMask
		{
			// The plain message carries no mask, and the setter discards the value. Only the
			// change-detect subclass stores one.
			get {return null;}
			set {}
		}

		//-----------------------------------------------------------
		/// <summary>
		/// The data array.
		/// </summary>
		//-----------------------------------------------------------
		public byte[] Data
		{
			get {return m_Data;}
			set {m_Data=value;}
		} // Data

		/// <summary>
		/// Holds the header up to 16, then seconds at 16, nanoseconds at 20 and the data length at
		/// 24, 28 bytes in all. It is reused by every GetBytes call, so the returned array is
		/// overwritten by the next call.
		/// </summary>
		protected byte[] m_HeaderBuffer = new byte[28];
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="writer">Binary writer for writing message bytes to a byte array.</param>
		/// <param name="isRetry"></param>
		//-----------------------------------------------------------
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			UInt32 varDataSize;
			// Bytes is a packed structure
			GetBytes(out varDataSize);

			writer.Write(m_HeaderBuffer);
			if(m_Data!=null)
			{	
				writer.Write(m_Data);
			}
		}//Write


		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		//-----------------------------------------------------------
		virtual public byte[] GetBytes(out UInt32 varDataSize)
		{
			varDataSize=0;
			if(m_Data!=null) 
				varDataSize=(UInt32)m_Data.LongLength;
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + TimeSpec.NumBytes + sizeof(UInt32) + varDataSize;

			byte[] bytes = m_WorkstationHeader.GetBytes();
			bytes.CopyTo(m_HeaderBuffer,0);
			BitConverter.GetBytes(TimeStamp.Seconds ).CopyTo(m_HeaderBuffer,16);
			BitConverter.GetBytes(TimeStamp.Nanoseconds ).CopyTo(m_HeaderBuffer,20);
			BitConverter.GetBytes(varDataSize).CopyTo(m_HeaderBuffer,24);

			return m_HeaderBuffer;
		}

		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="reader"></param>
		//-----------------------------------------------------------
		public override void Read(IBinaryReader reader)
		{
			m_TimeStamp.Seconds = reader.ReadUInt32();
			m_TimeStamp.Nanoseconds = reader.ReadInt32(); 

			UInt32 varDataSize = reader.ReadUInt32();
			// Rejects a length larger than the rest of the message before allocating.
			if ((long)varDataSize > (long)m_SdiHeader.MsgSize - reader.BytesRead)
				throw new System.IO.InvalidDataException("Data size exceeds message size.");
			m_Data = reader.ReadByteArray((int)varDataSize);

		} // Read
	}// class TagListDataMsg
}
