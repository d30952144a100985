using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	//-----------------------------------------------------------	
/// <summary>
/// A request to write tag values.	
/// </summary>
//-----------------------------------------------------------	
public class TagVarsWriteRqst : WorkstationSdiMessage,ITagListBindings
{
	public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagVarsWrite;

protected StringCollection m_VarNames =new StringCollection();
protected ArrayList m_VarBindings;
protected TimeSpec m_TimeStamp;

protected List<TagListVar> m_VarValues;

/// <summary>
/// Defaults to true. Read keeps this value when the message ends before the flag.
/// </summary>
protected bool m_LogSetValueWrites=true;
//-----------------------------------------------------------	
/// <summary>
/// Constructor
/// </summary>
//-----------------------------------------------------------	
public TagVarsWriteRqst() : base(MsgType)
{
	Init();
}
//-----------------------------------------------------------	
/// <summary>
/// This constructor is for classes that derive from this class.
/// </summary>
/// <param name="msgType"></param>
//-----------------------------------------------------------	
public TagVarsWriteRqst(WorkstationSdiMsgType msgType):base(msgType)
{
	// Lets derived requests reuse this layout under their own message type.
	Init();
}
//-----------------------------------------------------------	
/// <summary>
/// Constructor that takes a message header.
/// </summary>
/// <param name="wkstnHeader"></param>
//-----------------------------------------------------------	
public TagVarsWriteRqst(WorkstationSdiHeader wkstnHeader):base(wkstnHeader)
{
	Hdr.UserContext = wkstnHeader.Hdr.UserContext;
	Init();
}

void Init()
{
	// Called by every constructor. It resets the three parallel lists, which AddVar keeps in step
	// by index.
	m_TimeStamp = new TimeSpec(0,0);			
	m_VarNames=new StringCollection();
	m_VarBindings = new ArrayList();
	m_VarValues = new List<TagListVar>();
}
//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
//-----------------------------------------------------------	
public bool LogSetValueWrites
{
	get {return m_LogSetValueWrites;}
	set {m_LogSetValueWrites=value;}
}

//-----------------------------------------------------------	
/// <summary>
/// Adds a variable to be written along with the value object to write.
/// </summary>
/// <param name="varName"></param>
/// <param name="tagValue"></param>
/// <returns></returns>
//-----------------------------------------------------------	
public TagListVarBinding AddVar(string varName,TagListVar tagValue)
{
	// Checked before anything is added, so a null value never leaves the names, bindings and
	// values out of step.
	GEException.CheckForNullArgument(tagValue,"tagValue");
	// The binding takes its type and length from the value and is always marked Writable.
	TagListVarBinding binding = new TagListVarBinding(tagValue.DataType, tagValue.ArrayLength, 
		TagListVarBinding.BindingFlags.Writable);
	m_VarNames.Add(varName);
	m_VarBindings.Add(binding);
	m_VarValues.Add(tagValue);
	return binding;
}
//-----------------------------------------------------------	
/// <summary>
/// Returns the names of all the variables added to this message.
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
/// Retrieves the variable name at a specific index.
/// </summary>
/// <param name="idx">Valid values are 0-NumVars-1</param>
/// <returns></returns>
//-----------------------------------------------------------	
public string GetVarName(int idx)
{
	// Returns null rather than throwing when the index is out of range.
	if(m_VarNames==null || idx<0 || idx>=m_VarNames.Count)
		return null;
	return m_VarNames[idx];
}

//-----------------------------------------------------------	
/// <summary>
/// Retrieves the variable binding at a specific index.
/// </summary>
/// <param name="idx">Valid values are 0-NumVars-1</param>
/// <returns></returns>
//-----------------------------------------------------------	
public TagListVarBinding GetVarBinding(int idx)
{
	if(m_VarBindings==null || idx<0 || idx>=m_VarBindings.Count)
		return null;
	return (TagListVarBinding)m_VarBindings[idx];
}

//-----------------------------------------------------------	
/// <summary>
/// The total number of variables contained in this message.
/// </summary>
//-----------------------------------------------------------	
public int NumVars
{
	get 
	{
		return m_VarBindings.Count;
	}
}
//-----------------------------------------------------------	
/// <summary>
/// The array TagListVarBinding objects contained in this message.
/// </summary>
//-----------------------------------------------------------	
public TagListVarBinding[] TagListVarBindings
{
	get 
	{
		return (TagListVarBinding[])m_VarBindings.ToArray(typeof(TagListVarBinding));
	}
}
//-----------------------------------------------------------	
/// <summary>
/// The array TagListVar objects contained in this message.
/// </summary>
//-----------------------------------------------------------	
public TagListVar[] TagListVars
{
	get 
	{
		return m_VarValues.ToArray();
	}
}

//-----------------------------------------------------------	
/// <summary>
/// The time stamp of this message.
/// </summary>
//-----------------------------------------------------------	
public TimeSpec TimeStamp
{
	get {return m_TimeStamp;}
	set {m_TimeStamp=value;}
}

//-----------------------------------------------------------	
/// <summary>
/// Returns the TagListVar at the specified index.
/// </summary>
/// <param name="idx">Valid values are 0-NumVars-1</param>
/// <returns></returns>
//-----------------------------------------------------------	
public TagListVar GetVar(int idx)
{
	// Returns null rather than throwing when the index is out of range.
	if (idx < 0 ||  m_VarValues.Count <= idx)
	{
		return null;
	}
	return m_VarValues[idx];
}

//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
/// <param name="writer">Binary writer for writing message bytes to a byte array.</param>
/// <param name="isRetry"></param>
//-----------------------------------------------------------	
public override void Write(IBinaryWriter writer, bool isRetry)
{
	// Calculate the size of this message payload.
	int size = 0; // No message variable
				
	// Walk through the message list computing each message's size.
	for (int i= 0; i < this.NumVars; i++)
	{
		// Each variable adds its name as an LpString, its raw value bytes and 12 bytes for type,
		// array length and flags. The header size then adds the count, the timestamp, the mask and
		// the trailing flag byte.
		string varName = GetVarName(i);
		size += System.Text.Encoding.UTF8.GetByteCount(varName) + (int)SdiMessage.LpStrLen; 

		TagListVar tagVal = GetVar(i);
		byte[] bytes = tagVal.RawMsgData;
		if(bytes != null)
		{
			size += bytes.Length; 
		}

		size += 3 * 4;// 4 byte integers
	}

	// Message payload size plus header size
	Hdr.MsgSize = (uint)( WorkstationSdiHeader.SizeOf+4
		+TimeSpec.NumBytes
		+ 4 // mask for floats
		+ 1 // for the bool in m_LogSetValueWrites
		+ size);
	
	// Write the header information (with type cast).
	WriteFullHeader(writer, isRetry);

	// Write the mask.
	UInt32 mask=0;
	// Write order is mask, timestamp, count, then per variable name, type, array length, flags and
	// value, and last the log flag. Read follows the same order.
	writer.Write(mask);

	// Write the time stamp
	writer.Write(TimeStamp.Seconds);
	writer.Write(TimeStamp.Nanoseconds);

	writer.Write(NumVars);
	for(int i=0;i<NumVars;i++)
	{
		// Write the variable name
		string varName = GetVarName(i);
		writer.WriteLpString(varName);
	
		// Write the variable binding info
		TagListVarBinding binding = GetVarBinding(i);
	
		writer.Write((UInt32)binding.DataType.TypeEnum);
		writer.Write(binding.ArrayLength);
		writer.Write((UInt32)binding.Flags); 
		
		// Write its value
		writer.Write(GetVar(i).RawMsgData);
	}
	
	// Written last. Read takes it only if bytes remain, so messages that end before it still
	// parse.
	writer.Write(m_LogSetValueWrites);
} // Write

//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
/// <param name="reader"></param>
//-----------------------------------------------------------	
public override void Read(IBinaryReader reader)
{
	// Cleared first, so a reused message holds only what this read finds.
	m_VarNames.Clear();
	m_VarValues.Clear();
	m_VarBindings.Clear();

	UInt32 mask=reader.ReadUInt32();
	
	m_TimeStamp.Seconds = reader.ReadUInt32();
	m_TimeStamp.Nanoseconds = reader.ReadInt32(); 

	int numVars = reader.ReadInt32();
	// Each variable needs at least an LpString length plus 12 bytes of fields, which bounds the
	// count against the bytes left.
	if (numVars < 0 || (long)numVars * ((long)SdiMessage.LpStrLen + 3 * 4) > (long)m_SdiHeader.MsgSize - reader.BytesRead)
		throw new System.IO.InvalidDataException("Variable count exceeds message size.");
	for(int i=0;i<numVars;i++)
	{
		// Read the Name of the variable
		string varName = reader.ReadLpString();

		// Read the Type, ArrayLength, and Flags of the variable
		DataType dt = (DataType) reader.ReadInt32();
		int arrayLength = reader.ReadInt32();
		UInt32 flags = reader.ReadUInt32();
		
		// Read its value
		int msgBytes = TagListVar.TotalMsgBytes(dt,arrayLength,true);
		// Checked before allocating. A negative size is rejected as well.
		if (msgBytes < 0 || (long)msgBytes > (long)m_SdiHeader.MsgSize - reader.BytesRead)
			throw new System.IO.InvalidDataException("Variable size exceeds message size.");
		byte[] value_bytes = reader.ReadByteArray(msgBytes);
		// The TagListVar will copy the raw bytes in its own buffer.
		TagListVar tagListVar = new TagListVar(dt,arrayLength,
			value_bytes,0,true,false,-1 );
		
		// AddVar marks the binding Writable, so the flags read above are not kept.
		AddVar(varName,tagListVar);
	}
	//use the length to do backwards compatibility....
	if (reader.BytesRead < m_SdiHeader.MsgSize)
	{
		// When the message ends before this flag, m_LogSetValueWrites keeps its current value.
		m_LogSetValueWrites=reader.ReadBoolean();
	}
} // Read


}// class TagVarsWriteRqst		

//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
//-----------------------------------------------------------	
public class TagVarsForceRqst : TagVarsWriteRqst
{
	/// <summary>
	/// Uses the write request layout; only the message type differs.
	/// </summary>
	public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagVarsForce;
public TagVarsForceRqst() : base(MsgType)
{}
public TagVarsForceRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
{}
}// class TagVarsForceRqst		

//-----------------------------------------------------------	
/// <summary>
/// The response from a TagVarsWriteRqst message.	
/// </summary>
//-----------------------------------------------------------	
public class TagVarsWriteRply : WorkstationSdiMessage
{
	public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagVarsWrite;

	public class Status
	{
		public bool OK;
		public string ErrorText;
		public UInt32 ErrorCode;

		public Status(bool wroteOk,string errorText,UInt32 errorCode)
		{
			OK = wroteOk;
			// Null text becomes empty, so the size count and WriteLpString always get a string.
			ErrorText = errorText==null?string.Empty:errorText;
			ErrorCode=errorCode;
		}

	}
	protected ArrayList m_StatusArray;
    
//-----------------------------------------------------------
/// <summary>
/// Constructor with a WorkstationSdiHeader parameter.
/// </summary>
/// <param name="wkstnHeader">The message header.</param>
//-----------------------------------------------------------	
public TagVarsWriteRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
{
	m_StatusArray = new ArrayList();
}
//-----------------------------------------------------------
/// <summary>
/// Constructor with a TagVarsWriteRqst parameter.
/// </summary>
/// <param name="rqst">The requesting message.</param>
//-----------------------------------------------------------	
public TagVarsWriteRply(TagVarsWriteRqst rqst) : base(rqst)
{
	m_StatusArray = new ArrayList();
}
//-----------------------------------------------------------
/// <summary>
/// 
/// </summary>
/// <param name="wroteOk"></param>
/// <param name="errorText"></param>
/// <param name="errorCode"></param>
//-----------------------------------------------------------	
public void AddStatus(bool wroteOk,string errorText,UInt32 errorCode)
{
	Status status = new Status(wroteOk,errorText,errorCode);
	m_StatusArray.Add(status);
}

//-----------------------------------------------------------
/// <summary>
/// 
/// </summary>
/// <param name="idx"></param>
/// <returns></returns>
//-----------------------------------------------------------	
public Status GetStatus(int idx)
{
	// Bounded by the number of statuses, which is what NumVars counts here.
	if(idx<0   || idx>=this.NumVars)
		return null;
	return (Status)(m_StatusArray[idx]);
}
//-----------------------------------------------------------
/// <summary>
/// 
/// </summary>
//-----------------------------------------------------------	
public int NumVars
{
	get
	{
		return m_StatusArray.Count;
	}
}
//-----------------------------------------------------------
/// <summary>
/// 
/// </summary>
/// <param name="writer">Binary writer for writing message bytes to a byte array.</param>
/// <param name="isRetry"></param>
//-----------------------------------------------------------	
public override void Write(IBinaryWriter writer, bool isRetry)
{
	// Calculate the size of this message payload.
	long size = 4; //size of num variables
	for(int i=0;i<NumVars;i++)
	{
		Status status = GetStatus(i);
		// Each status is one byte for OK, the error text as an LpString and a 4-byte code.
		// Example: the text "ab" adds 7 bytes plus LpStrLen.
		size+=1+System.Text.Encoding.UTF8.GetByteCount(status.ErrorText) + (int) SdiMessage.LpStrLen + 4;
	}

	// Message payload size plus header size
	Hdr.MsgSize = (uint)(WorkstationSdiHeader.SizeOf + size);
	
	// Write the header information (with type cast).
	WriteFullHeader(writer, isRetry);

	// Write out the num variable information
	writer.Write(NumVars);
	for(int i=0;i<NumVars;i++)
	{
		Status status = GetStatus(i);
		// Always written as 0 or 1. Read tests only the low bit.
		writer.Write((byte)((status.OK==true)?1:0));
		writer.WriteLpString(status.ErrorText);
		writer.Write(status.ErrorCode);
	}
} // Write

//-----------------------------------------------------------
/// <summary>
/// 
/// </summary>
/// <param name="reader"></param>
//-----------------------------------------------------------	
public override void Read(IBinaryReader reader)
{
	m_StatusArray.Clear();

	int numVars = reader.ReadInt32();	 
	// Each status needs at least 1 + LpStrLen + 4 bytes, which bounds the count against the bytes
	// left.
	if (numVars < 0 || (long)numVars * (1 + (long)SdiMessage.LpStrLen + 4) > (long)m_SdiHeader.MsgSize - reader.BytesRead)
		throw new System.IO.InvalidDataException("Status count exceeds message size.");
	for(int i=0;i<numVars;i++)
	{
		Status varStatus=GetStatus(i);
			
		byte statusByte = reader.ReadByte();
		// Any odd byte reads as true.
		bool wroteOk = ((statusByte & 0x01)==1) ? true: false;
		string errorString = reader.ReadLpString();
		UInt32 errorCode = reader.ReadUInt32();
		
		AddStatus(wroteOk,errorString,errorCode);
	}
} // Read

}// class TagVarsWriteRply		


//-----------------------------------------------------------	
/// <summary>
/// The forced reply message.
/// </summary>
//-----------------------------------------------------------	
public class TagVarsForceRply : TagVarsWriteRply
{
	/// <summary>
	/// Uses the write reply layout under its own message type.
	/// </summary>
	public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagVarsForce;
public TagVarsForceRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
{}
public TagVarsForceRply(TagVarsForceRqst rqst) : base(rqst)
{}
}//class TagVarsForceRply


//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
//-----------------------------------------------------------	
public class TagVarsForceRemoveRqst : TagVarsWriteRqst
{
	/// <summary>
	/// Uses the write request layout under its own message type.
	/// </summary>
	public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagVarsRemoveForce;
public TagVarsForceRemoveRqst() : base(MsgType)
{}
public TagVarsForceRemoveRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
{}
}// class TagVarsForceRemoveRqst		

//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
//-----------------------------------------------------------	
public class TagVarsForceRemoveRply : TagVarsWriteRply
{
	public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagVarsRemoveForce;
public TagVarsForceRemoveRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
{}
public TagVarsForceRemoveRply(TagVarsForceRemoveRqst rqst) : base(rqst)
{}
}
}
