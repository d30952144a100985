using System;
using System.Collections;
using System.Text;

using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
//-----------------------------------------------------------	
/// <summary>
/// Response to a TagListAddRqst, with added type and array length information.
/// </summary>
//-----------------------------------------------------------	
public class TagListAddRply : WorkstationSdiMessage,ITagListBindings
{
	public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagListAdd;

protected ArrayList m_VarBindings;
protected bool m_UseChgDetect=false;
protected bool m_UseListTimeStamp=false;
//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
/// <param name="wkstnHeader"></param>
//-----------------------------------------------------------	
public TagListAddRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
{
	Init();
}
//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
/// <param name="rqst"></param>
//-----------------------------------------------------------	
public TagListAddRply(TagListAddRqst rqst) : base(rqst)
{
	Init();
}

/// <summary>
/// Both constructors call this, so the binding list exists after construction.
/// </summary>
void Init()
{
	m_VarBindings = new ArrayList();
}

//-----------------------------------------------------------	
/// <summary>
/// Adds a variable binding to this message.
/// </summary>
/// <param name="dType"></param>
/// <param name="arrayLength"></param>
/// <param name="writable"></param>
/// <returns></returns>
//-----------------------------------------------------------	
public TagListVarBinding AddVar(DataType dType,int arrayLength,bool writable)
{
	TagListVarBinding newInfo = new TagListVarBinding(dType,arrayLength,
		writable?TagListVarBinding.BindingFlags.Writable:0);
	m_VarBindings.Add(newInfo);
	return newInfo;
}
	
//-----------------------------------------------------------	
/// <summary>
/// Returns the specific variable binding information at an index.
/// </summary>
/// <param name="idx">Valid values are 0-NumVars-1</param>
/// <returns></returns>
//-----------------------------------------------------------	
public TagListVarBinding GetVarBinding(int idx)
{
	// Returns null rather than throwing when the index is out of range.
	if(m_VarBindings==null || idx<0 || idx>=m_VarBindings.Count)
		return null;
	return (TagListVarBinding)m_VarBindings[idx];

}
//-----------------------------------------------------------	
/// <summary>
/// Returns the total number of variables in this message.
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
/// Returns an array of all TagListVarBinding object contianed in this message.
/// </summary>
//-----------------------------------------------------------	
public TagListVarBinding[] TagListVarBindings
{
	get 
	{
		return (TagListVarBinding[])(m_VarBindings.ToArray(typeof(TagListVarBinding)));
	}
}
//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
/// <param name="writer">Binary writer for writing message bytes to a byte array.</param>
/// <param name="isRetry"></param>
//-----------------------------------------------------------	
public override void Write(IBinaryWriter writer,bool isRetry)
{
	int numBindings = m_VarBindings.Count;
	const int bindingSize = 16;
	const int dataTypeIndex = 0;
	const int arrayLengthOffset = 4;
	const int flgsOffset = 8;
	const int offsetOffset = 12;
	int extra=0;
	// The change-detect reply carries two extra one-byte flags after the mask, and extra counts
	// them in MsgSize.
	if(this is TagChgDetectListAddRply)
		extra=2;

	// Message payload size plus header size
	Hdr.MsgSize = (uint)(WorkstationSdiHeader.SizeOf + sizeof(UInt32)+sizeof(UInt32)  + 
		numBindings*bindingSize+extra);
	
	// Write the header information (with type cast).
	WriteFullHeader(writer, isRetry);

	// Write out the num variable information
	UInt32 mask = 0;
	writer.Write(mask);
	// Change detect goes first, then list timestamp; Read must keep that order.
	if(this is TagChgDetectListAddRply)
	{
		writer.Write(m_UseChgDetect);
		writer.Write(this.m_UseListTimeStamp);
	}

	writer.Write(m_VarBindings.Count);

	// Perform one big Write and fill the big buffer as the loop goes
	//   Note: since fields inside struct must be 4 byte multiples, there is
	//   no alignment to worry about.

	// Size the big buffer as the total byte amount, or as 160,000 bytes
	//   (10,000 items of 16 bytes each) for lists of more than 100,000 items;
	//   we need to reuse the big buffer for very large lists
	//   to prevent massive memory allocations under stress loads.

	int variableBindingSize = numBindings > 100000 ? 160000 : numBindings * bindingSize;
		

	// Write variable sizes to message
	Byte [] bytes = new Byte[variableBindingSize];
	int bytesIdx = 0;
	int varIdx = 0;
	foreach(TagListVarBinding binding in m_VarBindings)
	{
		Buffer.BlockCopy(BitConverter.GetBytes((Int32)(binding.DataType.TypeEnum)), 0, 
			bytes, bytesIdx + dataTypeIndex, sizeof(Int32));
		Buffer.BlockCopy(BitConverter.GetBytes(binding.ArrayLength), 0, 
			bytes, bytesIdx + arrayLengthOffset, sizeof(Int32));
		Buffer.BlockCopy(BitConverter.GetBytes((UInt32)(binding.Flags)), 0, 
			bytes, bytesIdx + flgsOffset, sizeof(UInt32));
		
		Buffer.BlockCopy(BitConverter.GetBytes(binding.Offset), 0, 
				bytes, bytesIdx + offsetOffset, sizeof(Int32));

		bytesIdx += bindingSize;
		varIdx+=1;

		// Catch the big buffer writing boundary case
		if (bytesIdx == variableBindingSize || varIdx >= numBindings)
		{
			writer.Write(bytes, 0, bytesIdx);
			bytesIdx = 0;			
		}	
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
	m_VarBindings.Clear();
	
	reader.ReadUInt32();
	if(this is TagChgDetectListAddRply)
	{
		m_UseChgDetect = reader.ReadBoolean();
		m_UseListTimeStamp = reader.ReadBoolean();
	}
	int numVars = reader.ReadInt32();
	// Each binding takes 16 bytes, so a count that cannot fit in the remaining bytes is rejected
	// before the loop. A negative count is rejected as well.
	if (numVars < 0 || (long)numVars * 16 > (long)m_SdiHeader.MsgSize - reader.BytesRead)
		throw new System.IO.InvalidDataException("Variable count exceeds message size.");

	for(int i=0;i<numVars;i++)
	{
		// Read the Type and the Array Length of the variable
		DataType dt = (DataType) reader.ReadInt32();
		int arrayLength = reader.ReadInt32();
		TagListVarBinding.BindingFlags flags = (TagListVarBinding.BindingFlags)reader.ReadUInt32();
		int voffset=reader.ReadInt32();

		TagListVarBinding info = AddVar(dt,arrayLength,((flags&TagListVarBinding.BindingFlags.Writable)==0)?false:true);//this sets chg detect bits.
		// With change detect on, the wire offset is dropped and the binding gets its total byte
		// length, computed with the list timestamp flag.
		if(this.m_UseChgDetect)
		{
			info.TotalByteLength = TagListVar.TotalMsgBytes(dt,arrayLength,m_UseListTimeStamp);
		}else
		{
			info.Offset=voffset;
		}
	}
}



}// class TagListAddRply		
}// namespace 
