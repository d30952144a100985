/*
 * Serializes and parses the reply to an archived-data request. The reply is either a status
 * record, carrying an integer or a string parameter plus text, or a length-prefixed block of
 * archived data bytes. Callers fill the fields and call Write, or use the two WriteStatusMessage
 * helpers, which reset shared state through Clear and then call Write. Write logs any exception
 * through GeTrace before rethrowing it. Read restores the same fields in the same order, so the
 * subtype lists in Write and Read must stay identical.
 */
using System;
using System.Collections.Specialized;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Sdi.Workstation
{
	public class GetHistorianArchivedDataRply : WorkstationSdiMessage
	{

		/// <summary>
		/// Sent as the first 16-bit value in the body; selects the status or the data layout.
		/// </summary>
		public enum ArchivedDataMsgType : int 
		{
			Undefined           = 0x00,
			StatusMessage		= 0x01,
			ArchivedData		= 0x02
		};

		/// <summary>
		/// Second 16-bit field of a status body; value 0x02 has no member, so a received 2 takes
		/// Read's default branch and reads nothing more.
		/// </summary>
		public enum ArchivedDataStatusMsgTypes : int 
		{
			NoStatusMsg				= 0x00,
			NoDataFound				= 0x01,
			VariableQty				= 0x03,
			VariableId				= 0x04,
			FileQty					= 0x05,
			FileId					= 0x06,
			HistorianNotEnabled		= 0x07,
			Error					= 0x08,
			KeepAlive				= 0x09
		};
		
		string				m_Name						= "";
		ArchivedDataMsgType	m_Type						= ArchivedDataMsgType.Undefined;
		ArchivedDataStatusMsgTypes m_StatusMsgType		= ArchivedDataStatusMsgTypes.NoStatusMsg;
		
		/// <summary>
		/// Neither written nor read by this class.
		/// </summary>
		StringCollection	m_CollectionPaths			= null;
		byte[]				m_DataMsg					= null;
		string				m_DataMsgstr				= "";
                        
		int					m_Parm1						= 0;		
		string				m_Parm1str					= "";

		public static WorkstationSdiMsgType MsgType		= WorkstationSdiMsgType.GetHistorianArchivedData;

		/// <summary>
		/// Contructor 
		/// </summary>
		/// <param name="wkstnHeader"></param>
		public GetHistorianArchivedDataRply(WorkstationSdiHeader wkstnHeader): base(wkstnHeader)
		{
		}

		/// <summary>
		/// Contructor 
		/// </summary>
		/// <param name="rqst"></param>
		public GetHistorianArchivedDataRply(GetHistorianArchivedDataRqst rqst): base(rqst)
		{			 
		}

		/// <summary>
		/// CollectionPaths 
		/// </summary>
		public StringCollection CollectionPaths 
		{
			get{return m_CollectionPaths;}
			set{m_CollectionPaths=value;}
		}

		/// <summary>
		/// Name 
		/// </summary>
		public string Name
		{
			get{return m_Name;}
			set{m_Name=value;}
		}

		/// <summary>
		/// ArchivedDataMsgType 
		/// </summary>
		public ArchivedDataMsgType Type
		{
			get{return m_Type;}
			set{m_Type=value;}
		}

		/// <summary>
		/// byte[] 
		/// </summary>
		public byte [] DataMsg
		{
			get{return m_DataMsg;}
			set{m_DataMsg=value;}
		}

		/// <summary>
		/// ArchivedDataStatusMsgTypes 
		/// </summary>
		public ArchivedDataStatusMsgTypes StatusMsgType
		{
			get{return m_StatusMsgType;}
			set{m_StatusMsgType=value;}
		}

		/// <summary>
		/// StatusMsg 
		/// </summary>
		public string StatusMsg
		{
			get{return m_DataMsgstr;}
			set{m_DataMsgstr=value;}
		}

		/// <summary>
		/// Parm1 
		/// </summary>
		public int Parm1
		{
			get{return m_Parm1;}
			set{m_Parm1=value;}
		}
		
		/// <summary>
		///  Parm1str 
		/// </summary>
		public string Parm1str
		{
			get{return m_Parm1str;}
			set{m_Parm1str=value;}
		}


		/// <summary>
		///  Clear 
		/// </summary>
		private void Clear()
		{
			// Resets type, subtype, data, text and Parm1; m_Parm1str, m_Name and m_CollectionPaths
			// are left as they were.
			m_Type			= ArchivedDataMsgType.Undefined;
			m_DataMsg		= null;
			m_DataMsgstr	= "";

			m_StatusMsgType	= ArchivedDataStatusMsgTypes.NoStatusMsg;
			m_Parm1			= 0;
		}

		/// <summary>
		///  WriteStatusMessageInt 
		/// </summary>
		public void WriteStatusMessageInt(IBinaryWriter writer,string msg,ArchivedDataStatusMsgTypes  msgtype, int parm1)
		{
			// parm1 is only sent when msgtype belongs to the integer group in Write (Error,
			// HistorianNotEnabled, NoDataFound, VariableQty, FileQty, KeepAlive).
			Clear();
			m_Type			= ArchivedDataMsgType.StatusMessage;
			m_DataMsgstr	= msg;
			m_StatusMsgType	= msgtype;
			m_Parm1			= parm1;

			this.Write(writer,false);

		}


		/// <summary>
		///  WriteStatusMessageStr 
		/// </summary>
		public void WriteStatusMessageStr(IBinaryWriter writer,string msg,ArchivedDataStatusMsgTypes  msgtype, string parm1)
		{
			// The string parameter is only sent when msgtype is VariableId or FileId; for the
			// integer subtypes Write emits Parm1, which is 0 after Clear.
			Clear();
			m_Type				= ArchivedDataMsgType.StatusMessage;
			m_DataMsgstr		= msg;
			m_StatusMsgType		= msgtype;
			m_Parm1str			= parm1;
      
			this.Write(writer,false);

		}

		/// <summary>
		///  Write 
		/// </summary>
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
		
			// The catch logs the full exception text and rethrows with a bare throw, so the caller
			// still sees the original exception and stack.
			try
			{
				// Unlisted message types, and status subtypes outside both groups such as
				// NoStatusMsg, produce no output at all, not even a header.
				switch(m_Type)
				{

					case ArchivedDataMsgType.StatusMessage	:
						{
							switch(m_StatusMsgType)
							{
								// int parm
								case ArchivedDataStatusMsgTypes.Error				:	
								case ArchivedDataStatusMsgTypes.HistorianNotEnabled	:	
								case ArchivedDataStatusMsgTypes.NoDataFound			:	
								case ArchivedDataStatusMsgTypes.VariableQty			:	
								case ArchivedDataStatusMsgTypes.FileQty				:	
								case ArchivedDataStatusMsgTypes.KeepAlive			:
									
									Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 
										2  +	   // vartype
										2  +	   // ArchivedDataStatusMsgType
										4  +	   // parm1
										SdiMessage.LpStrLen + (uint)System.Text.Encoding.UTF8.GetByteCount(m_DataMsgstr);  // len byte[]


									WriteFullHeader(writer,isRetry);
									writer.Write((UInt16)m_Type);
									writer.Write((UInt16)m_StatusMsgType);
									writer.Write(m_Parm1);
									writer.WriteLpString(m_DataMsgstr);
									break;
							
								// str parm
								case ArchivedDataStatusMsgTypes.VariableId			:	
								case ArchivedDataStatusMsgTypes.FileId				:

									// Parm1str goes out before the text here, and Read expects it
									// in that position.
									Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 
										2  +					// vartype							
										2  +					// ArchivedDataStatusMsgType
										SdiMessage.LpStrLen + (uint)System.Text.Encoding.UTF8.GetByteCount(m_DataMsgstr)  +   // len byte[]
										SdiMessage.LpStrLen + (uint)System.Text.Encoding.UTF8.GetByteCount(m_Parm1str);      // len byte[]

									WriteFullHeader(writer,isRetry);
									writer.Write((UInt16)m_Type);
									writer.Write((UInt16)m_StatusMsgType);
									writer.WriteLpString(m_Parm1str);
									writer.WriteLpString(m_DataMsgstr);
									break;					
							}
					
							break;
						}
					case ArchivedDataMsgType.ArchivedData	:	
						// DataMsg must be set; a null array throws on Length, and the exception is
						// logged and rethrown by the catch below.
						Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 
							2 +					     // type
							sizeof(Int32) +          // byte size
							(uint)m_DataMsg.Length;  // size of byte[]

						WriteFullHeader(writer,isRetry);
						writer.Write((UInt16)m_Type);
						writer.Write(m_DataMsg.Length);
						writer.Write(m_DataMsg,0,m_DataMsg.Length);
						break;		
					case ArchivedDataMsgType.Undefined		:
						break;
				}
			}
			catch(Exception e)
			{
				GeTrace.WriteLine(e.ToString()); 
				throw;
			}
		
		}


		/// <summary>
		///  Read 
		/// </summary>
		public override void Read(IBinaryReader reader)
		{
			Clear();
            Int32 msglen = 0;
			// Type is read first and decides how much more of the body is consumed; Undefined or
			// unknown values read nothing more.
			m_Type					= (ArchivedDataMsgType)reader.ReadUInt16();

			switch(m_Type)
			{
				case ArchivedDataMsgType.StatusMessage	:
					
					m_StatusMsgType		= (ArchivedDataStatusMsgTypes)reader.ReadUInt16();

					switch(m_StatusMsgType)
					{
						// int parm
						case ArchivedDataStatusMsgTypes.Error				:	
						case ArchivedDataStatusMsgTypes.HistorianNotEnabled	:	
						case ArchivedDataStatusMsgTypes.NoDataFound			:	
						case ArchivedDataStatusMsgTypes.VariableQty			:	
						case ArchivedDataStatusMsgTypes.FileQty				:		
						case ArchivedDataStatusMsgTypes.KeepAlive			:
							
							// Same field order as the integer branch of Write: the 4-byte Parm1,
							// then the length-prefixed text.
							m_Parm1 = reader.ReadInt32();
							m_DataMsgstr	= reader.ReadLpString();
							break;
		
						// str parm
						case ArchivedDataStatusMsgTypes.VariableId			:	
						case ArchivedDataStatusMsgTypes.FileId				:

							m_Parm1str		= reader.ReadLpString();
							m_DataMsgstr	= reader.ReadLpString();
							break;
					
						default:
							break;

					}
					break;
				case ArchivedDataMsgType.ArchivedData	:	
					msglen			= reader.ReadInt32();
					// Rejects a negative length, or one above the total message size, before
					// ReadByteArray allocates, by raising InvalidDataException.
					if (msglen < 0 || (uint)msglen > Hdr.MsgSize)
						throw new System.IO.InvalidDataException("Invalid data length: " + msglen);
					m_DataMsg		= reader.ReadByteArray(msglen);	
					break;				
				case ArchivedDataMsgType.Undefined		:
				default			: 			
							break;
			}

			return;

		}

	}
}
