using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
//-----------------------------------------------------------	
/// <summary>
/// Request message for deleting a list of tags being monitored.
/// </summary>
/// <remarks>The id used to request this message is obtained from the TagListAddRply message.</remarks>
//-----------------------------------------------------------	
public class TagListDeleteRqst : WorkstationSdiMessage
{
	/// <summary>
	/// The request has no body: MsgSize is the header alone and Read consumes nothing.
	/// </summary>
	public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagListDelete;

//-----------------------------------------------------------	
/// <summary>
/// Constructor.
/// </summary>
//-----------------------------------------------------------	
public TagListDeleteRqst() : base(MsgType)
{
}

//-----------------------------------------------------------	
/// <summary>
/// Constructor.
/// </summary>
//-----------------------------------------------------------	
public TagListDeleteRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
{
	// The user context from the incoming header is copied onto this message's header.
	Hdr.UserContext = wkstnHeader.Hdr.UserContext;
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
	// Message payload size plus header size
	Hdr.MsgSize = WorkstationSdiHeader.SizeOf ;
	
	// Write the header information (with type cast).
	WriteFullHeader(writer, isRetry);

} // Write

//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
/// <param name="reader"></param>
//-----------------------------------------------------------	
public override void Read(IBinaryReader reader)
{
} // Read

}// class TagListDeleteRqst		

//-----------------------------------------------------------	
/// <summary>
/// Message indicating the previously requested TagListDeleteRqst occurred.	
/// </summary>
//-----------------------------------------------------------	
public class TagListDeleteRply : WorkstationSdiMessage
{
	/// <summary>
	/// Shares its type value with TagListDeleteRqst.
	/// </summary>
	public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagListDelete;
  
protected bool m_ListExisted; // Indicates if the list existed (or was already deleted).
//-----------------------------------------------------------	
/// <summary>
/// Constructor.
/// </summary>
/// <param name="wkstnHeader"></param>
//-----------------------------------------------------------	
public TagListDeleteRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
{
}

//-----------------------------------------------------------	
/// <summary>
/// Constructor.
/// </summary>
/// <param name="rqst"></param>
//-----------------------------------------------------------	
public TagListDeleteRply(TagListDeleteRqst rqst) : base(rqst)
{
}


//-----------------------------------------------------------	
/// <summary>
/// If true the list existed on the service, otherwise false.
/// </summary>
//-----------------------------------------------------------	
public bool ListExisted
{
	get {return m_ListExisted;}
	set {m_ListExisted=value;}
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
	// The body is a single byte for ListExisted.
	Hdr.MsgSize = WorkstationSdiHeader.SizeOf + sizeof(byte);
	// Write the header information (with type cast).
	WriteFullHeader(writer, isRetry);

	// Always written as 0 or 1.
	writer.Write((byte)((ListExisted==false)?0:1));
} // Write

//-----------------------------------------------------------	
/// <summary>
/// 
/// </summary>
/// <param name="reader"></param>
//-----------------------------------------------------------	
public override void Read(IBinaryReader reader)
{
	byte listExistedByte = reader.ReadByte();
	// Only the low bit is tested, so any odd byte reads as true and any even byte as false.
	ListExisted = ((listExistedByte & 0x01)==0) ? false: true;
} // Read

}// class TagListDeleteRply				
}// namespace 
