using System;

namespace QuataTro.Sdi.Classic
{
	/// <summary>
	/// SDI message type definition
	/// VERSION 1.0
	/// </summary>
	// WARNING!!! If you add anything here you need to change the Enumerations SdiMsgTpes.cs
	//            and the ErrorMessage 
	public enum SdiMsgType : int 
	{
		/// <summary>
		/// -1 is the same sentinel as in the newer SdiMsgType.
		/// </summary>
		NotAMessageDoNotUse = -1,
		/// <summary> Request opcode for an acknowledge reply</summary>
		Ok					= 0,
		/// <summary>
		/// Negative members are error results, in the blocks -100 to -120 and -11 to -30. Positive
		/// members are request or reply opcodes. Both kinds share this one enum.
		/// </summary>
		CLIENT_FAILED_TO_ACK				= -120,
		TOO_MANY_LISTS                      = -110,
		BAD_REPLY_SIZE_FROM_SYS             = -109,

		FATAL_SIGNAL                        = -108,
		LIST_HANDLE_INVALID                 = -107,
		TIMER_FAILED                        = -106,
		ABORTED_BY_USER                     = -105,
		CANNOT_OPEN_FILE                    = -104,
		OUT_OF_MEMORY                       = -103,
		GENERAL_FAILURE                     = -102,
		BAD_REQUEST_SIZE                    = -101,
		UNKNOWN_REQUEST_TYPE                = -100,

		ErrorTooManyConnections = -11,
		ErrorReadFail           = -12,
		ErrorWriteFail          = -13,
		ErrorInvalidRequest     = -14,
		ErrorMessageTooBig      = -15,
		ErrorResourceFailed     = -16,
		ErrorDataUploadFailed   = -17,
		ErrorSmemFailed         = -18,
		ErrorTimeout            = -19,
		ErrorUnknownError       = -20,
		ErrorRuntimeError=        -24, 
		ErrorBadQueue=            -26, 
		ErrorBadOpen=             -28, 
		ErrorFileOpenFailed=      -29, 
		ErrorFileSizeFailed=      -30, 
		/// <summary> Request opcode for a close connection reply</summary>
		Bye                 =  10,
		/// <summary> Request opcode for a download complete Sys reply</summary>
		Sys                 =  11,
		/// <summary> Request opcode for write file</summary>
		WFile               =  13,
		/// <summary> Request opcode for reboot</summary>
		Reboot              =  15,
		/// <summary> Request opcode for removing app database and file</summary>
		RmAppFiles          =  16,
		/// <summary> Reply opcode for an acknowledge...nothing to follow this opcode</summary>
		Ack                 =  20,
		/// <summary> Reply opcode for a not implemented command</summary>
		Slow_Obsolete              =  21,
		/// <summary> Reply opcode for a Progress message</summary>
		Progress            =  22,
		/// <summary> Reply opcode for a ignoring request reply</summary>
		IgnoringRequest     =  23,
		/// <summary> Request opcode to set the time in hmi file system </summary>
		SetTime=       33, 
		/// <summary>
		/// DiskSize, DeleteFile and ReadFile have the same values in the newer enum. FileSize (35)
		/// has no counterpart there.
		/// </summary>
		DiskSize=               34,     
		FileSize=               35,     
		DeleteFile=             36,   
		/// <summary> Request opcode for a read file</summary>
		ReadFile    =       37, 
		/// <summary>
		/// The DAM codes here are 100, 200, 201 and 204. The newer enum puts the matching messages
		/// at 1001 to 1004.
		/// </summary>
		DamNoOp=                100,      //  no return value
		VarListAdd=           200,      // Add a variable to a list
		VarListDelete=        201,      // Delete a variable from a list
		VarListData=          204       // value of variables in list
	}
}
