using System;
using System.Collections.Specialized;

using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	//-----------------------------------------------------------
	/// <summary>
	/// 
	/// </summary>
	//-----------------------------------------------------------
	public class TagListAddRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagListAdd;
	
		protected string m_DeviceName;
		protected Int32 m_MillisecondPeriod;
		protected StringCollection m_VarNames;
		protected bool m_UseSdiToControllerForValueUpdates=false;//backwards compat for older clients.
		protected string m_UserListName;

		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		public TagListAddRqst() : base(MsgType)
		{
			Init();
		} 
		//-----------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="msgType"></param>
		//-----------------------------------------------------------
		protected TagListAddRqst(WorkstationSdiMsgType msgType) : base(msgType)
		{
			Init();
		}
		//-----------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="wkstnHeader"></param>
		//-----------------------------------------------------------
		public TagListAddRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			// The user context from the incoming header is copied onto this message's header.
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
			Init();
		} // Constructor(2)
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		protected void Init()
		{
			// Called by every constructor, so VarNames is never null after construction.
			m_VarNames = new StringCollection();			
		}
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		public string DeviceName
		{
			get 
			{			
				// Null reads as empty, so the size count and WriteLpString always get a string.
				if(m_DeviceName==null)
				{
					return string.Empty;
				}
				return m_DeviceName;
			}
			set {m_DeviceName = value;}
		}
		//-----------------------------------------------------------
		/// <summary>
		/// If UseSdiToControllerForValueUpdates is true then ocdaplgn will directly send a message
		/// to the database controller to keep the value updated rather than calling the database server.
		/// 
		/// </summary>
		//-----------------------------------------------------------
		public bool UseSdiToControllerForValueUpdates
		{
			get {return m_UseSdiToControllerForValueUpdates;}
			set {m_UseSdiToControllerForValueUpdates=value;}
		}
				//-----------------------------------------------------------
		/// <summary>
		/// Provide a name for this lists variables. This name can then later be used to 
		/// write to all the variables in the list.
		/// 
		/// </summary>
		//-----------------------------------------------------------
		public string UserListName	{	get { return m_UserListName ;} set { m_UserListName = value;}}
		//-----------------------------------------------------------
		/// <summary>
		/// Milliseconds between value readings.
		/// </summary>
		//-----------------------------------------------------------
		public int MillisecondPeriod
		{
			get {return m_MillisecondPeriod;}
			set {m_MillisecondPeriod=value;}
		}

		//-----------------------------------------------------------
		/// <summary>
		/// Returns the number of variables contained in this message.
		/// </summary>
		//-----------------------------------------------------------
		public int NumVars
		{
			get 
			{
				if(m_VarNames==null)
					return 0;
				else
					return m_VarNames.Count;
			}
		}
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		public StringCollection VarNames
		{
			get
			{
				return m_VarNames;
			}
		}

		//-----------------------------------------------------------
		/// <summary>
		/// Returns the extra number of header bytes when using a derived class.
		/// </summary>
		/// <returns></returns>
		//-----------------------------------------------------------
		virtual protected int GetExtraHeaderSize()
		{
			return 0;
		}
		//-----------------------------------------------------------
		/// <summary>
		/// Method for writing extra header elements to the message header.
		/// </summary>
		/// <param name="writer"></param>
		//-----------------------------------------------------------
		virtual protected void WriteExtraHeaderElements(IBinaryWriter writer)
		{
		}

		//-----------------------------------------------------------
		/// <summary>
		/// Method for writing to a binary writer 
		/// </summary>
		/// <param name="writer">Binary writer for writing message bytes.</param>
		/// <param name="isRetry">
		/// true if the message is being resent.
		/// </param>
		//-----------------------------------------------------------
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			int varLength=0;

			// Calculate the size of this message payload.
			varLength += System.Text.Encoding.UTF8.GetByteCount(DeviceName) + (int)SdiMessage.LpStrLen;// LpString

			varLength	+= 4; // Size of Period

			varLength	+= 4;// Size of number of variables (4 byte integer).

			varLength	+= 4;// Size of padding

			// One byte for the flag, which is written right after the period.
			varLength   += 1; // Size of m_UseSdiToControllerForValueUpdates

			// Walk through the variable list computing each variable's size.
			// Each variable consists of a Name (LpString).
			foreach (string varName in this.VarNames) 
			{   
				varLength   += System.Text.Encoding.UTF8.GetByteCount(varName) + (int)SdiMessage.LpStrLen;
			}

			// Set to empty before its size is counted, so the size and the bytes written agree.
			if(m_UserListName==null) m_UserListName= "";

			varLength	+= System.Text.Encoding.UTF8.GetByteCount(m_UserListName) + (int)SdiMessage.LpStrLen;


			// Message payload size plus header size
			Hdr.MsgSize = (uint)(WorkstationSdiHeader.SizeOf + varLength + GetExtraHeaderSize());  

			// Write the header information (with type cast).
			WriteFullHeader(writer,isRetry);  

			// Write the message body.
			writer.WriteLpString(DeviceName);
			writer.Write(MillisecondPeriod);
			writer.Write(m_UseSdiToControllerForValueUpdates);
			{// Write padding to return to 4 byte boundary.
				UInt32 val=0;
				writer.Write(val);
			}
			// Extra fields go after the padding and before the count. Read calls
			// ReadExtraHeaderElements at the same point.
			WriteExtraHeaderElements(writer);
			writer.Write((UInt32)NumVars);
			foreach(string varName in VarNames)
			{
				writer.WriteLpString(varName);
			}

			writer.WriteLpString(m_UserListName);
		} // Write
			//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		virtual protected void ReadExtraHeaderElements(IBinaryReader reader)
		{
		}
		//-----------------------------------------------------------
		/// <summary>
		/// Method for reading from a binary reader 
		/// </summary>
		/// <param name="reader">Binary reader for reading message bytes.</param>
		//-----------------------------------------------------------
		public override void Read(IBinaryReader reader)
		{
			DeviceName = reader.ReadLpString();
			MillisecondPeriod= reader.ReadInt32();
			m_UseSdiToControllerForValueUpdates=reader.ReadBoolean();
			reader.ReadUInt32();//padding
			// Cleared first, so a reused message does not keep names from an earlier read.
			VarNames.Clear();

			ReadExtraHeaderElements(reader);

			UInt32 count = reader.ReadUInt32();
			// Every name needs at least LpStrLen bytes, so count times LpStrLen bounds the count
			// against the bytes left.
			if ((long)count * (long)SdiMessage.LpStrLen > (long)m_SdiHeader.MsgSize - reader.BytesRead)
				throw new System.IO.InvalidDataException("Variable count exceeds message size.");
			for(UInt32 i=0;i<count;++i)
			{
				VarNames.Add(reader.ReadLpString());
			}
			// The list name is read only if bytes remain after the names. Otherwise UserListName
			// keeps its current value.
			if (m_SdiHeader.MsgSize > reader.BytesRead)
			{
				this.m_UserListName = reader.ReadLpString();
			}
		} // Read
	}// class TagListAddRqst
	
}
