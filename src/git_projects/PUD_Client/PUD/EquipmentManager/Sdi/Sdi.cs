/*
 * Defines the message payloads sent over the workstation SDI link for file status and locking,
 * variable configuration queries, directory browsing and directory creation, plus the two value
 * types, FileStatusEx and BrowseItem, that some messages carry. Each message class sets
 * Hdr.MsgSize from its payload before calling WriteFullHeader, because the header carries that
 * size, and then writes the payload fields in a fixed order. Its Read method takes the same fields
 * back in the same order and handles only the payload, not the header. FileStatusEx and BrowseItem
 * turn themselves into byte arrays through Sizeof and GetBytes, and rebuild themselves through
 * their byte-array constructors. The messages frame those arrays with a four-byte length prefix.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using QuataTro.Util;
using System.Collections.Generic;
using System.Text;
namespace QuataTro.Sdi.Workstation
{
	// File object to return useful file stats plus lock information
	public class FileStatusEx

	{
		/// <summary>
		/// Backed by a byte so GetBytes can store the request as one raw byte and the byte-array
		/// constructor can cast it back; the numeric values are what travel, so renumbering changes
		/// what the other side reads.
		/// </summary>
		public enum LockRequestType: byte		//lock request
		{
			None			= 0,
			Lock			= 1,
			Unlock			= 2,
			LockStatus		= 3,
			UnlockAndDelete	= 4,
			Relock			= 5,
			ForceUnlockAndDelete = 6
		}
		/// <summary>
		/// Also stored as one raw byte, the last byte of the serialized form; members take implicit
		/// values 0 to 3, so inserting a member shifts the wire values of the members after it.
		/// </summary>
		public enum LockStatusType:	byte	
		{
			Undefined,
			Unlocked,
			LockedByRequester,
			Locked
		}
		private	bool			m_ReadOnly;				// True if file is readonly.
		private	uint			m_FileSize;				// Size of the file in bytes.
		private	DateTime		m_CreationTime;
		private	DateTime		m_LastWriteTime;
		private	DateTime		m_LastAccessTime;
		private	bool			m_Exists;				// True if file exists.
		private	string			m_UserID;				// Username of lock owner.
		private	LockRequestType m_LockRequest;			// (LOCK || UNLOCK || LOCK_STATUS)
		private	LockStatusType	m_LockStatus;			// Status of lock attempt (UNLOCKED || LOCKED_TO_REQUESTER || LOCKED || NOT_DEFINED)
		/// <summary>
		/// Only the constructors assign this; IsLocked does not read it and works its answer out
		/// from m_UserID instead.
		/// </summary>
		private	bool			m_IsLocked;				// Set if file is locked by module (TRUE) or if tried to lock and failed (FALSE)
		// Error Stuff
		private	bool			m_Error;				// True if an error occurred
		private	string			m_Errormsg;				// If m_Error = true then a msg to go with it.

		/// <summary>
		/// Compares against the lock owner name without regard to case, so "OPERATOR" and
		/// "operator" match; with the default empty owner, only an empty userid matches.
		/// </summary>
		public  bool IsLockedByMe(string userid)
		{
			return string.Compare(userid, m_UserID, true) == 0;
		}
		public	bool			Error
		{
			get{return m_Error;}
			set{m_Error = value;}
		}
		public	string			ErrorMsg
		{
			get{return m_Errormsg;}
			set{m_Errormsg = value;}
		}
		public	bool			Exists
		{
			get{return m_Exists;}
			set{m_Exists = value;}
		}
		public	bool			ReadOnly
		{
			get{return m_ReadOnly;}
			set{m_ReadOnly = value;}
		}
		public	uint			FileSize
		{
			get{return m_FileSize;}
			set{m_FileSize = value;}
		}
		public	DateTime		CreationTime
		{
			get{return m_CreationTime;}
			set{m_CreationTime = value;}
		}
		public	DateTime		LastAccessTime
		{
			get{return m_LastAccessTime;}
			set{m_LastAccessTime = value;}
		}
		public	DateTime		LastWriteTime
		{
			get{return m_LastWriteTime;}
			set{m_LastWriteTime = value;}
		}
		public	string			UserID
		{
			get{return m_UserID;}
			set{m_UserID = value;}
		}
		public	LockRequestType LockRequest
		{
			get{return m_LockRequest;}
			set{m_LockRequest = value;}
		}
		public	LockStatusType	LockStatus
		{
			get{return m_LockStatus;}
            set { m_LockStatus = value; }
		}
		public bool IsLocked 
		{ 
			get 
			{	
				// Any non-empty owner name counts as locked; Length is read here, so m_UserID must
				// not be null, which both constructors ensure by starting it as an empty string.
				return (m_UserID.Length > 0);
			} 
		}
  

        /// <summary>
        /// Defaults describe an absent, unlocked file: empty strings rather than null so Sizeof,
        /// GetBytes and IsLocked can take their lengths, and DateTime.MinValue (zero ticks) for all
        /// three times.
        /// </summary>
        public	FileStatusEx()
        {
			m_ReadOnly			= false;
            m_FileSize			= 0;
			m_CreationTime		= DateTime.MinValue;
			m_LastWriteTime		= DateTime.MinValue;
			m_LastAccessTime	= DateTime.MinValue;
            m_UserID			= "";
            m_Exists			= false;
			m_LockRequest		= LockRequestType.None;	
			m_LockStatus		= LockStatusType.Undefined;
			m_IsLocked			= false;
			m_Error				= false;
			m_Errormsg			= "";
        }

        /// <summary>
        /// Parses the layout that GetBytes writes. The fields up to LastWriteTime must be present;
        /// Exists, LockRequest, Error, the error message and LockStatus are each read only while
        /// bytes remain, and parsing stops at the first one missing, leaving the this() defaults in
        /// place. Example: a 33-byte buffer with an empty owner ends right after the three times,
        /// so Exists stays false and LockStatus stays Undefined.
        /// </summary>
        public			FileStatusEx(byte[] bytes):this()
        {
			int		idx	= 0;
			int		nlen;
			
			nlen = BitConverter.ToInt32(bytes, 0);
			// Marshal.SizeOf of an int is 4, so this skips past the Int32 length prefix just read.
			idx += Marshal.SizeOf(m_UserID.Length);
			
			m_UserID = System.Text.Encoding.UTF8.GetString(bytes, idx, nlen);
			idx += nlen;
			
			m_IsLocked = (m_UserID.Length > 0);
			// A boolean takes one byte, matching BitConverter.GetBytes(bool) in GetBytes.
			m_ReadOnly			= BitConverter.ToBoolean(bytes, idx);
			++idx;
			m_FileSize			= BitConverter.ToUInt32(bytes, idx);
			idx += Marshal.SizeOf(m_FileSize);
			
			// Times travel as raw Ticks, 8 bytes each, in the order creation, last access, last
			// write; no Kind is carried, so the rebuilt values are Unspecified.
			m_CreationTime		= new DateTime(BitConverter.ToInt64(bytes, idx));
			idx += Marshal.SizeOf(m_CreationTime.Ticks);
			m_LastAccessTime	= new DateTime(BitConverter.ToInt64(bytes, idx));
			idx += Marshal.SizeOf(m_LastAccessTime.Ticks);
			m_LastWriteTime		= new DateTime (BitConverter.ToInt64(bytes, idx));
			idx += Marshal.SizeOf(m_LastWriteTime.Ticks);

			// idx <= Length - 1 means at least one more byte is left to read.
			if (idx <= (bytes.Length - 1))
			{
				m_Exists			= BitConverter.ToBoolean(bytes, idx);
				++idx;
			}
			else return;
            if (idx <= bytes.Length - 1)
            {
				m_LockRequest = (LockRequestType) bytes[idx];
                ++idx;
            }
            else return;
            if ( idx <= bytes.Length - 1 )
            {
				m_Error				= BitConverter.ToBoolean(bytes, idx);
				++idx;
            }
            else return;
            if ( idx <= bytes.Length - 1 )
            {
                // Same framing as the owner name: an Int32 UTF-8 byte count followed by the text.
                nlen = BitConverter.ToInt32(bytes, idx);
				idx += Marshal.SizeOf(m_Errormsg.Length);
				m_Errormsg = System.Text.Encoding.UTF8.GetString(bytes, idx, nlen);
                idx += nlen;
            }
            else return;
			if (idx <= (bytes.Length - 1))
			{
				// With an empty owner and an empty message, a full buffer is 41 bytes: idx is 33
				// after the times, 36 after Exists, LockRequest and Error, and 40 after the empty
				// message's prefix, so LockStatus is byte 40.
				m_LockStatus = (LockStatusType) bytes[idx];
                ++idx;
			}
        }

        /// <summary>
        /// Must match GetBytes byte for byte, because GetBytes allocates exactly this many bytes
        /// and writes each field at running offsets. The fixed part is 4 + 1 + 4 + 3×8 + 3 + 4 + 1
        /// = 41 bytes, plus the UTF-8 byte counts (not character counts) of the owner and the error
        /// message; an owner "abc" with an empty message gives 44.
        /// </summary>
        public uint		Sizeof()
        {
			UInt32  bufsize = 0;
		
			bufsize += (UInt32) Marshal.SizeOf(m_UserID.Length);
			bufsize += (UInt32) System.Text.Encoding.UTF8.GetByteCount(m_UserID);
			// One byte for the read-only flag.
			++bufsize;
			bufsize += (UInt32) Marshal.SizeOf(m_FileSize);
			bufsize += (UInt32) Marshal.SizeOf(m_CreationTime.Ticks);
			bufsize += (UInt32) Marshal.SizeOf(m_LastAccessTime.Ticks);
			bufsize += (UInt32) Marshal.SizeOf(m_LastWriteTime.Ticks);
			++bufsize;		// For exists, lock request and error
			++bufsize;
			++bufsize;
			bufsize += (UInt32) Marshal.SizeOf(m_Errormsg.Length);
			bufsize += (UInt32) System.Text.Encoding.UTF8.GetByteCount(m_Errormsg);
			++bufsize;		// For lockstatus
			
			return (bufsize);
		}
        /// <summary>
        /// Layout: owner length and bytes, read-only flag, size, then creation, last access and
        /// last write ticks, exists flag, lock request byte, error flag, message length and bytes,
        /// lock status byte. A new field means changing Sizeof, this method and the byte-array
        /// constructor together; adding it at the end fits how the constructor handles short
        /// buffers.
        /// </summary>
        public byte [] GetBytes()
        {
			byte[]		bytes = new Byte[Sizeof()];
			byte[]		bdata;
			int			idx = 0;
	
			// The prefix is the UTF-8 byte count rather than the string length, so names with
			// multi-byte characters stay correctly framed.
			bdata = BitConverter.GetBytes(System.Text.Encoding.UTF8.GetByteCount(m_UserID));
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			
			bdata = System.Text.Encoding.UTF8.GetBytes(m_UserID);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			
			bdata = BitConverter.GetBytes(m_ReadOnly);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			
			bdata = BitConverter.GetBytes(m_FileSize);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			
			bdata = BitConverter.GetBytes(m_CreationTime.Ticks);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			
			bdata = BitConverter.GetBytes(m_LastAccessTime.Ticks);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			
			bdata = BitConverter.GetBytes(m_LastWriteTime.Ticks);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;

			bdata = BitConverter.GetBytes(m_Exists);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			
			// The enum is written as its raw byte value.
			bytes[idx] = (Byte) this.m_LockRequest;
			++idx;

			bdata = BitConverter.GetBytes(m_Error);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			bdata = BitConverter.GetBytes(System.Text.Encoding.UTF8.GetByteCount(m_Errormsg));
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			
			bdata = System.Text.Encoding.UTF8.GetBytes(m_Errormsg);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			
			bytes[idx] = (Byte) this.m_LockStatus;
			++idx;
			
			return bytes;
		}																								
	}


	//
	// File object side get single file status
	//
	public class GetSingleFileStatusRqst : WorkstationSdiMessage
	{
		// One header message for SDI communications
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetSingleFileStatus;
		private string					m_RemoteFileName;
	 
		//
		// Constructors / Destructors
		//
		public	GetSingleFileStatusRqst():base(MsgType)
		{
		}
		/// <summary>
		/// Copies the caller's UserContext into this message's header after the base constructor
		/// has run.
		/// </summary>
		public  GetSingleFileStatusRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			this.Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public	string  RemoteFileName
		{
			get { return this.m_RemoteFileName; }
			set { this.m_RemoteFileName = value; }
		}
	
		private bool m_IncludeLockInfo = false;
		public bool IncludeLockInfo
		{
			get { return m_IncludeLockInfo; }
			set { m_IncludeLockInfo = value;  }
		}

		/// <summary>
		/// Size is the header, plus the length-prefixed file name (its UTF-8 byte count plus
		/// LpStrLen), plus one byte for IncludeLockInfo. m_RemoteFileName must be non-null here,
		/// since GetByteCount is called on it.
		/// </summary>
		public  override	void Write(IBinaryWriter writer, bool isRetry)
		{
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf;
			this.Hdr.MsgSize += (UInt32)Encoding.UTF8.GetByteCount(m_RemoteFileName) + LpStrLen;
			this.Hdr.MsgSize += 1;
			this.WriteFullHeader(writer, isRetry);
			writer.WriteLpString(this.m_RemoteFileName);
			writer.Write(this.m_IncludeLockInfo);
		}

		/// <summary>
		/// Reads the payload in Write's order; the header is not read here.
		/// </summary>
		public	 override	void Read(IBinaryReader reader)
		{
			this.m_RemoteFileName = reader.ReadLpString();
			this.m_IncludeLockInfo = reader.ReadBoolean();
		}
	}

	//
	// Server Reply to workstation side get single file status
	// 
	public	class GetSingleFileStatusRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetSingleFileStatus;
		private FileStatusEx m_FileStatus;
		public GetSingleFileStatusRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			m_FileStatus = new FileStatusEx();
		}
		public GetSingleFileStatusRply(GetSingleFileStatusRqst rqst) : base(rqst)
		{
			m_FileStatus = new FileStatusEx();
		}
		public FileStatusEx FileStatus
		{
			get { return m_FileStatus; }
		}
		/// <summary>
		/// The 4 counts the uint length prefix, taken from Sizeof(), that goes before the
		/// FileStatusEx bytes; Read on the receiving side uses it to take exactly that many bytes.
		/// </summary>
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// Calculate Message size
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf  + 4 + m_FileStatus.Sizeof();
			this.WriteFullHeader(writer, isRetry);
			writer.Write(m_FileStatus.Sizeof());
			writer.Write(m_FileStatus.GetBytes());	
		}
		public override void Read(IBinaryReader reader)
		{
			// Replaces the default status with one parsed from the length-prefixed block.
			int siz = reader.ReadInt32();
			// GetFileStatus from FileStatusEx constructor
			m_FileStatus = new FileStatusEx(reader.ReadByteArray(siz));
		}	
	}

	//
	// File object side set file status
	//
	public class SetSingleFileStatusRqst : WorkstationSdiMessage
	{	
		public     static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.SetSingleFileStatus;
		/// <summary>
		/// The public field and the FileName property read and write the same storage.
		/// </summary>
		public	     string			m_RemoteFileName;
		private FileStatusEx			m_FileStatus;

		//
		// Constructors / Destructors
		//
		public	SetSingleFileStatusRqst():base(MsgType)
		{
			m_FileStatus = new FileStatusEx();
		}
		public	SetSingleFileStatusRqst(WorkstationSdiHeader wkstnHeader):base(wkstnHeader)
		{
			m_FileStatus = new FileStatusEx();
			this.Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		//
		// Get Methods
		//
		public	FileStatusEx  FileStatus
		{
			get { return m_FileStatus; }
			set { m_FileStatus = value; }
		}
		public	string  FileName
		{
			get { return m_RemoteFileName; }
			set { this.m_RemoteFileName = value; }
		}
		/// <summary>
		/// The payload is the length-prefixed file name, then the 4-byte status length and the
		/// status bytes, the same status block the reply messages use.
		/// </summary>
		public  override	void Write(IBinaryWriter writer, bool isRetry)
		{
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf;
			this.Hdr.MsgSize += (UInt32)Encoding.UTF8.GetByteCount(m_RemoteFileName) + LpStrLen;
			this.Hdr.MsgSize += 4 + m_FileStatus.Sizeof();
			this.WriteFullHeader(writer, isRetry);

			writer.WriteLpString(this.m_RemoteFileName);
			writer.Write(m_FileStatus.Sizeof());
			writer.Write(m_FileStatus.GetBytes());
        }
		/// <summary>
		/// Reads the name first and then the status block, matching Write's order.
		/// </summary>
		public  override	void Read(IBinaryReader reader)
		{
			this.m_RemoteFileName = reader.ReadLpString();
			// Get FileStatus
			int siz = reader.ReadInt32();
			// GetFileStatus from FileStatusEx constructor
			m_FileStatus = new FileStatusEx(reader.ReadByteArray(siz));

		}
	}

	//
	// Server Reply to workstation side set file status
	// 
	public	class SetSingleFileStatusRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetSingleFileStatus;

		FileStatusEx m_FileStatus;

		public SetSingleFileStatusRply(WorkstationSdiHeader wkstnHeader): base(wkstnHeader)
		{
			m_FileStatus = new FileStatusEx();
		}

		public SetSingleFileStatusRply(SetSingleFileStatusRqst rqst) : base(rqst)
		{
			m_FileStatus = new FileStatusEx();
		}
		public FileStatusEx FileStatus
		{
			get { return m_FileStatus; }
		}

		/// <summary>
		/// Same framing as GetSingleFileStatusRply: header, then a 4-byte status length, then the
		/// status bytes.
		/// </summary>
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// Calculate Message size
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 4 + m_FileStatus.Sizeof();
			this.WriteFullHeader(writer, isRetry);
			writer.Write(m_FileStatus.Sizeof());
			writer.Write(m_FileStatus.GetBytes());	
		}

		public override void Read(IBinaryReader reader)
		{
			int siz = reader.ReadInt32();

			// GetFileStatus from FileStatusEx constructor
			m_FileStatus = new FileStatusEx(reader.ReadByteArray(siz));
		}	
	}

	//
	// Message to check that a variable is configed in the system
	// 
	public class VariablesConfiguredRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.VariablesConfiguredRqst;

		/// <summary>
		/// The field initializer and Init both create an empty list; the VarNames setter copies
		/// values into it instead of keeping the caller's array.
		/// </summary>
		protected List<String>	m_VarNames	= new List<string>();

		public VariablesConfiguredRqst():base(MsgType)
		{
			Init();
		}
		public VariablesConfiguredRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			this.Hdr.UserContext = wkstnHeader.Hdr.UserContext;
			Init();
		}
		private	void Init()
		{
			m_VarNames = new List<string>();
		}
		public string[] VarNames
		{
			get{return m_VarNames.ToArray();}
			set{
				this.m_VarNames.Clear();
				this.m_VarNames.AddRange(value);
			}
		}

		/// <summary>
		/// Names are encoded once, so their UTF-8 lengths can go into the size before the header is
		/// written and the same bytes can then be reused for the payload. Size is the header, a
		/// 4-byte count, and each name's bytes plus LpStrLen.
		/// </summary>
		public override void  Write(IBinaryWriter writer, bool isRetry)
		
		{
            int bytes = 0; 
            List<byte[]> varNamesBytes = new List<byte[]>();
			byte[] varNameBytes;
			foreach (var varName in m_VarNames) 
            {
				varNameBytes = Encoding.UTF8.GetBytes(varName);
				bytes += varNameBytes.Length + (int)LpStrLen;
				varNamesBytes.Add(varNameBytes);
            } 
            
            Hdr.MsgSize = (uint)(WorkstationSdiHeader.SizeOf + bytes + 4);
			WriteFullHeader(writer, isRetry);
			
			writer.Write(varNamesBytes.Count);
			foreach (var nameBytes in varNamesBytes){
				// Each name is framed by hand with an Int16 byte length followed by the raw bytes;
				// Read takes them back with ReadLpString.
				writer.Write((Int16)nameBytes.Length);
				writer.Write(nameBytes);
			}
        } 
		
        /// <summary>
        /// Appends to m_VarNames, which the constructor leaves empty; calling Read twice on the
        /// same object would add to the names from the first call.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
			int numVars = reader.ReadInt32();
			for (int idx =0; idx < numVars; idx++){
				m_VarNames.Add(reader.ReadLpString());
			}
        } 
		
	}

    //
    // Message to reply to check that a variable is configed in the system
    // 
    public class VariablesConfiguredRply : WorkstationSdiMessage
    {
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.VariablesConfiguredRqst;
		
		protected List<String>	m_VarNames		= new List<string>();
		protected List< bool>	m_Configured	= new List<bool>();

        public VariablesConfiguredRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			Init();
        } 
       
        /// <summary>
        /// Starts the reply with copies of the request's names and leaves Configured empty, to be
        /// filled in the same order as the names.
        /// </summary>
        public VariablesConfiguredRply(VariablesConfiguredRqst rqst) : base(rqst)
		{
			Init();
            this.VarNames = rqst.VarNames;
        } 
		
		private	void Init()
		{
			m_VarNames = new List<string>();
			m_Configured = new List<bool>();
		}
		public string[] VarNames
		{
			get{return m_VarNames.ToArray();}
			set{
				this.m_VarNames.Clear();
				this.m_VarNames.AddRange(value);
			}
		}
		
		public bool[] Configured
		{
			get{return m_Configured.ToArray();}
			set{
				this.m_Configured.Clear();
				this.m_Configured.AddRange(value);
			}
		}
		
		/// <summary>
		/// Adds a name and its flag together so the two lists stay aligned by index; the Configured
		/// setter replaces only the flags and can leave the lengths different, which Write allows
		/// for.
		/// </summary>
		public void AddVar(string varName, bool configured)
		{
			this.m_VarNames.Add(varName);
			this.m_Configured.Add(configured);
        }
        
		public override void  Write(IBinaryWriter writer, bool isRetry)
		{
            int bytes = 0; 
            List<byte[]> varNamesBytes = new List<byte[]>();
			byte[] varNameBytes;
			foreach (var varName in m_VarNames) 
            {
				varNameBytes = Encoding.UTF8.GetBytes(varName);
				bytes += varNameBytes.Length + (int)LpStrLen;
				varNamesBytes.Add(varNameBytes);
            } 
            
            // The extra varNamesBytes.Count is one byte per name, for its configured flag.
            Hdr.MsgSize = (uint)(WorkstationSdiHeader.SizeOf + bytes + 4 + varNamesBytes.Count);
			WriteFullHeader(writer, isRetry);
			
			writer.Write(varNamesBytes.Count);
			foreach (var nameBytes in varNamesBytes){
				writer.Write((Int16)nameBytes.Length);
				writer.Write(nameBytes);
			}
			// Writes exactly one flag per name: the break drops extra flags and the loop below
			// pads missing ones with false. Example: 3 names with 1 flag write that flag, then
			// false, false; 3 names with 5 flags stop when idx reaches 4.
			var idx = 0;
			foreach(var c in m_Configured){
				++idx;
				if (idx > varNamesBytes.Count) break;
				writer.Write(c);
			}
			for (;idx < varNamesBytes.Count;idx++){
				writer.Write(false);
			}
        } 
		
        /// <summary>
        /// Reads all the names first and then exactly numVars flags, matching Write's layout.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
			int numVars = reader.ReadInt32();
			for (int idx =0; idx < numVars; idx++){
				m_VarNames.Add(reader.ReadLpString());
			}
			for (int idx =0; idx < numVars; idx++){
				m_Configured.Add(reader.ReadBoolean());
			}
        } 
		

    }

	//
	// get variables config info from the system
	// 
	public class GetVariablesRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetVariablesRqst;

		protected List<String>	m_VarNames	= new List<string>();

		public GetVariablesRqst():base(MsgType)
		{
			Init();
		}
		public GetVariablesRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			this.Hdr.UserContext = wkstnHeader.Hdr.UserContext;
			Init();
		}
		private	void Init()
		{
			m_VarNames = new List<string>();
		}
		public string[] VarNames
		{
			get{return m_VarNames.ToArray();}
			set{
				this.m_VarNames.Clear();
				this.m_VarNames.AddRange(value);
			}
		}

		/// <summary>
		/// Same name framing and size rule as VariablesConfiguredRqst: a 4-byte count, then each
		/// name's Int16 byte length and UTF-8 bytes.
		/// </summary>
		public override void  Write(IBinaryWriter writer, bool isRetry)
		
		{
            int bytes = 0; 
            List<byte[]> varNamesBytes = new List<byte[]>();
			byte[] varNameBytes;
			foreach (var varName in m_VarNames) 
            {
				varNameBytes = Encoding.UTF8.GetBytes(varName);
				bytes += varNameBytes.Length + (int)LpStrLen;
				varNamesBytes.Add(varNameBytes);
            } 
            
            Hdr.MsgSize = (uint)(WorkstationSdiHeader.SizeOf + bytes + 4);
			WriteFullHeader(writer, isRetry);
			
			writer.Write(varNamesBytes.Count);
			foreach (var nameBytes in varNamesBytes){
				writer.Write((Int16)nameBytes.Length);
				writer.Write(nameBytes);
			}
        } 
		
        /// <summary>
        /// Appends to the list that the constructor left empty.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
			int numVars = reader.ReadInt32();
			for (int idx =0; idx < numVars; idx++){
				m_VarNames.Add(reader.ReadLpString());
			}
        } 
		
	}
	
    //
    // Message to reply with var XML Config
    // 
    public class GetVariablesRply : WorkstationSdiMessage
    {
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetVariablesRqst;
		
		protected List<String>	m_VariablesXml		= new List<string>();

        public GetVariablesRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			Init();
        } 
       
        public GetVariablesRply(GetVariablesRqst rqst) : base(rqst)
		{
			Init();
        } 
		
		private	void Init()
		{
			m_VariablesXml = new List<string>();
		}
		/// <summary>
		/// Unlike the VarNames setters, this keeps the caller's list itself instead of copying it,
		/// so later changes made by either side are shared.
		/// </summary>
		public List<String> VariablesXml
		{
			get{return m_VariablesXml;}
			set{
				this.m_VariablesXml = value;
			}
		}
		
		public void AddVar(string varXml)
		{
			this.m_VariablesXml.Add(varXml);
        }
        
		/// <summary>
		/// Each XML string becomes one length-prefixed entry, framed the same way as the variable
		/// names in the request.
		/// </summary>
		public override void  Write(IBinaryWriter writer, bool isRetry)
		{
            int bytes = 0; 
            List<byte[]> varsXmlBytes = new List<byte[]>();
			byte[] varXmlBytes;
			foreach (var varXml in m_VariablesXml) 
            {
				varXmlBytes = Encoding.UTF8.GetBytes(varXml);
				bytes += varXmlBytes.Length + (int)LpStrLen;
				varsXmlBytes.Add(varXmlBytes);
            } 
            
            Hdr.MsgSize = (uint)(WorkstationSdiHeader.SizeOf + bytes + 4);
			WriteFullHeader(writer, isRetry);
			
			writer.Write(varsXmlBytes.Count);
			foreach (var xmlBytes in varsXmlBytes){
				writer.Write((Int16)xmlBytes.Length);
				writer.Write(xmlBytes);
			}
        } 
		
        public override void Read(IBinaryReader reader)
        {
			int numVars = reader.ReadInt32();
			for (int idx =0; idx < numVars; idx++){
				m_VariablesXml.Add(reader.ReadLpString());
			}
        } 
    }


	//
	// class to use in directory browsing and such
	// 
	public class BrowseItem
	{
		/// <summary>
		/// FullPath joins names with this; as a public static field, changing it affects every
		/// item.
		/// </summary>
		static public string Separator = "\\";
		private bool		m_IsDir;
		private string		m_Name="";
		private List<BrowseItem> m_List;
		private BrowseItem m_Parent = null;
		public	BrowseItem Parent
		{
			get {return m_Parent;}
			set { m_Parent = value;}
		}
		/// <summary>
		/// Walks up the Parent chain, putting each ancestor's name and Separator in front. Example:
		/// a root "C:", a child "data" and a grandchild "a.txt" give "C:\data\a.txt"; an item with
		/// no parent returns just its name.
		/// </summary>
		public string FullPath
		{
			get
			{
				if (m_Parent == null) return m_Name;
				BrowseItem parent = m_Parent;
				string name = m_Name;
				while (parent != null)
				{
					name = parent.Name + Separator + name;
					parent = parent.Parent;
				}
				return name;
			}
		}
		public	BrowseItem(bool isdir, string name) 
		{
			m_IsDir = isdir;
			m_Name = name;
			m_List = new List<BrowseItem>();
			m_Parent = null;
		}

		/// <summary>
		/// Assigning a list sets each item's Parent to this, which FullPath relies on; items added
		/// later through List.Add keep whatever Parent they already had.
		/// </summary>
		public List<BrowseItem> List
		{
			get { return m_List;}
			set { m_List = value; 
				foreach(BrowseItem item in m_List)
				{
					item.Parent = this;
				}
			}
		}

		public	bool  IsDir
		{
			get { return m_IsDir;}
			set { m_IsDir = value; }
		}

		public	string  Name
		{
			get{ return m_Name;}
			set { m_Name = value; }
		}
			
		/// <summary>
		/// Parses GetBytes' layout: an Int32 UTF-8 byte count, the name bytes, then one IsDir byte.
		/// Only the name and the directory flag travel; Parent and the child list are not part of
		/// the bytes.
		/// </summary>
		public	BrowseItem(byte[] bytes) 
		{
			int		idx	= 0;
			int		nlen;

			nlen = BitConverter.ToInt32(bytes, 0);
			// Marshal.SizeOf of an int is 4, so this skips the length prefix.
			idx += Marshal.SizeOf(m_Name.Length);

			m_Name = System.Text.Encoding.UTF8.GetString(bytes, idx, nlen);
			idx += nlen;

			m_IsDir = BitConverter.ToBoolean(bytes, idx);
			++idx;

		}

        /// <summary>
        /// A 4-byte length prefix, plus the UTF-8 name bytes, plus one byte for IsDir; the name
        /// "dir" gives 8.
        /// </summary>
        public	UInt32 Sizeof()
		{
			UInt32	bufsize	= 0;
		
			bufsize += (UInt32) Marshal.SizeOf(m_Name.Length);
			bufsize += (UInt32) System.Text.Encoding.UTF8.GetByteCount(m_Name);
			++bufsize;

			return (bufsize);
		}

        public override string ToString()
        {
            return string.Format("Isdir :{0}, Name:{1}",
                          m_IsDir, m_Name);
        }

		/// <summary>
		/// Allocates the array from Sizeof and fills it in that order, so the two must change
		/// together.
		/// </summary>
		public	byte[]	GetBytes()
        {
			byte[]		bdata;
			byte[]		bytes = new Byte[Sizeof()];
			int			idx = 0;
	
			bdata = BitConverter.GetBytes(System.Text.Encoding.UTF8.GetByteCount(m_Name));
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;

			bdata = System.Text.Encoding.UTF8.GetBytes(m_Name);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;
			
			bdata = BitConverter.GetBytes(m_IsDir);
			bdata.CopyTo(bytes, idx);
			idx += bdata.Length;

					
			return bytes;
		}
	}


	//
	// File object side browse directory
	//
	public class GetBrowseDirectoryRqst : WorkstationSdiMessage
	{
		// One header message for SDI communications
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.BrowseDirectory;
		private string					m_Path;
		private string					m_Filter;
	 
		//
		// Constructors / Destructors
		//
		public	GetBrowseDirectoryRqst():base(MsgType)
		{
		}
		public  GetBrowseDirectoryRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			this.Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public	string  Path
		{
			get { return this.m_Path; }
			set { this.m_Path = value; }
		}
		public	string  Filter
		{
			get { return this.m_Filter; }
			set { this.m_Filter = value; }
		}


		/// <summary>
		/// Path and Filter are each length-prefixed, and both must be non-null because GetByteCount
		/// is called on each.
		/// </summary>
		public  override	void Write(IBinaryWriter writer, bool isRetry)
		{
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf + (UInt32)Encoding.UTF8.GetByteCount(m_Path) + LpStrLen;
			this.Hdr.MsgSize += (UInt32)Encoding.UTF8.GetByteCount(m_Filter) + LpStrLen;

			this.WriteFullHeader(writer, isRetry);
			writer.WriteLpString(this.m_Path);
			writer.WriteLpString(this.m_Filter);
			
		}

		public	 override	void Read(IBinaryReader reader)
		{
			this.m_Path = reader.ReadLpString();
			this.m_Filter = reader.ReadLpString();
		}
	}

	//
	// Server Reply to workstation side browse directory
	// 
	public	class GetBrowseDirectoryRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.BrowseDirectory;

		private List<BrowseItem> m_BrowseItems;

		public GetBrowseDirectoryRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			m_BrowseItems = new List<BrowseItem>();
		}

		public GetBrowseDirectoryRply(GetBrowseDirectoryRqst rqst) : base(rqst)
		{
			m_BrowseItems = new List<BrowseItem>();
		}

		public List <BrowseItem> BrowseItems
		{
			get { return m_BrowseItems; }
			set { m_BrowseItems = value; }
		}

		/// <summary>
		/// Each item costs its 4-byte size prefix plus its Sizeof; items named "a" and "bc" give
		/// 4+6 + 4+7 = 21.
		/// </summary>
		private uint TotalBytes()
		{
			uint val = 0;
			foreach(var item in m_BrowseItems)
			{
				val += 4;
				val += item.Sizeof();
			}
			return val;
		}
		/// <summary>
		/// The size counts the Int32 item count, then one uint size prefix and the bytes for each
		/// item.
		/// </summary>
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// Calculate Message size
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf;
			this.Hdr.MsgSize += 4;	//number of items
			this.Hdr.MsgSize += TotalBytes();

			this.WriteFullHeader(writer, isRetry);
			writer.Write(m_BrowseItems.Count);
			foreach(var item in m_BrowseItems)
			{
				writer.Write(item.Sizeof());
				writer.Write(item.GetBytes());	
			}
	
		}
		/// <summary>
		/// Clears the list first so reading replaces the items instead of adding to them; each item
		/// is rebuilt from exactly the number of bytes announced for it.
		/// </summary>
		public override void Read(IBinaryReader reader)
		{
			m_BrowseItems.Clear();
			int nitems = reader.ReadInt32();
			for (int idx = 0; idx < nitems; idx++)
			{
				int siz = reader.ReadInt32();
				m_BrowseItems.Add(new BrowseItem( reader.ReadByteArray(siz)));
			}
		}	
	}










	//
	//
	public	class CreateDirectoryRqst : WorkstationSdiMessage
	{
		// One header message for SDI communications
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.CreateDirectory;
		private string					m_Path;
	 
		//
		// Constructors / Destructors
		//
		public	CreateDirectoryRqst():base(MsgType)
		{
		}
		public  CreateDirectoryRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			this.Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public	string  Path
		{
			get { return this.m_Path; }
			set { this.m_Path = value; }
		}


		/// <summary>
		/// Only the length-prefixed path follows the header.
		/// </summary>
		public  override	void Write(IBinaryWriter writer, bool isRetry)
		{
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf + (UInt32)Encoding.UTF8.GetByteCount(m_Path) + LpStrLen;

			this.WriteFullHeader(writer, isRetry);
			writer.WriteLpString(this.m_Path);
			
		}

		public	 override	void Read(IBinaryReader reader)
		{
			this.m_Path = reader.ReadLpString();
		}
	}

	//
	// Server Reply to workstation side create directory
	// 
	public	class CreateDirectoryRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.CreateDirectory;

		private bool m_Success;
		private string m_Msg;

		public CreateDirectoryRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			m_Success = false;
			m_Msg = "";
		}

		public CreateDirectoryRply(CreateDirectoryRqst rqst) : base(rqst)
		{
			m_Success = false;
			m_Msg = "";
		}

		public bool Success
		{
			get { return m_Success; }
			set {m_Success = value; }
		}
		public string Msg
		{
			get { return m_Msg; }
			set {m_Msg = value; }
		}

		/// <summary>
		/// Encodes the message once so its byte length serves as both part of the size and the
		/// Int32 prefix; the payload is 1 success byte, 4 length bytes, then the text. m_Msg starts
		/// empty, so a default reply is the header plus 5 bytes.
		/// </summary>
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(m_Msg);
			// Calculate Message size
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 1 + 4 + (UInt32)bytes.Length;
			this.WriteFullHeader(writer, isRetry);
			writer.Write(m_Success);
			writer.Write(bytes.Length);
			writer.Write(bytes);
			
		}
		/// <summary>
		/// Reads the fields in Write's order and decodes exactly size bytes as UTF-8.
		/// </summary>
		public override void Read(IBinaryReader reader)
		{
			m_Success = reader.ReadBoolean();
			int size = reader.ReadInt32();
			m_Msg = System.Text.Encoding.UTF8.GetString(reader.ReadByteArray(size));
		}	
	}


}
