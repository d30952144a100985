/*
 * Serializes and parses the reply to a collection-path request. The reply carries either a status
 * record or a block of raw collection data. A caller can fill Type, StatusMsgType, Parm1 or
 * Parm1str, StatusMsg and DataMsg and then call Write. Alternatively, one of the two
 * WriteStatusMessage helpers resets the shared fields, fills them and calls Write. Read rebuilds
 * the same fields from the body in the order Write emits them, so both switches must list the same
 * subtypes with the same field order.
 */
using System;
using System.Collections.Specialized;
using QuataTro;
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	//-------------------------------------------
	#region GetCollectionPathsRply
	//-------------------------------------------
	public class GetCollectionPathsRply : WorkstationSdiMessage
	{

		/// <summary>
		/// Written as a 16-bit value directly after the header; it selects which body layout
		/// follows.
		/// </summary>
		public enum CollectionMsgType : int 
		{
			Undefined           = 0x00,
			StatusMessage		= 0x01,
			CollectionData		= 0x02
		};

		/// <summary>
		/// Written as a second 16-bit value after the message type, only for StatusMessage; the
		/// subtype decides whether an integer or a string parameter is carried.
		/// </summary>
		public enum CollectionStatusMsgTypes : int 
		{
			NoStatusMsg          = 0x00,
			NoDataFound			 = 0x01,
			EndOfData			 = 0x02,
            
			GroupQty			 = 0x03,
			GroupId				 = 0x04,
			CollectionQty		 = 0x05,
			CollectionId		 = 0x06,
			HistorianNotEnabled	 = 0x07,			
		};

		string			m_Name                            = "";
		CollectionMsgType      m_Type                  = CollectionMsgType.Undefined;
		CollectionStatusMsgTypes m_StatusMsgType       = CollectionStatusMsgTypes.NoStatusMsg;
		
		System.Collections.Specialized.StringCollection m_CollectionPaths = null;
		byte[]          m_DataMsg       = null;
		/// <summary>
		/// Backs StatusMsg; its UTF-8 byte count, not its character count, goes into the size sum.
		/// </summary>
		string          m_DataMsgstr    = "";
                        
		int			m_Parm1			= 0;
		
		string			m_Parm1str		= "";

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetCollectionPaths;

		//--------------------------------
		public GetCollectionPathsRply(WorkstationSdiHeader wkstnHeader): base(wkstnHeader)
		{
		}

		//--------------------------------
		public GetCollectionPathsRply(GetCollectionPathsRqst rqst): base(rqst)
		{			 
		}

		//--------------------------------
		public System.Collections.Specialized.StringCollection CollectionPaths 
		{
			get{return m_CollectionPaths;}
			set{m_CollectionPaths=value;}
		}

		public string	Name
		{
			get{return m_Name;}
			set{m_Name=value;}
		}

		public CollectionMsgType	Type
		{
			get{return m_Type;}
			set{m_Type=value;}
		}

		public byte [] DataMsg
		{
			get{return m_DataMsg;}
			set{m_DataMsg=value;}
		}

		public CollectionStatusMsgTypes	StatusMsgType
		{
			get{return m_StatusMsgType;}
			set{m_StatusMsgType=value;}
		}

		public string	StatusMsg
		{
			get{return m_DataMsgstr;}
			set{m_DataMsgstr=value;}
		}

		public int Parm1
		{
			get{return m_Parm1;}
			set{m_Parm1=value;}
		}

		
		//--------------------------------
		public string Parm1str
		{
			get{return m_Parm1str;}
			set{m_Parm1str=value;}
		}

		//--------------------------------
		private void Clear()
		{
			// Resets the fields that select and fill a body layout, plus Parm1; m_Parm1str, m_Name
			// and m_CollectionPaths keep their values.
			m_Type			= CollectionMsgType.Undefined;
			m_DataMsg		= null;
			m_DataMsgstr	= "";

			m_StatusMsgType	= CollectionStatusMsgTypes.NoStatusMsg;
			m_Parm1			= 0;
		}

		//--------------------------------
		public void WriteStatusMessageInt(IBinaryWriter writer,string msg,CollectionStatusMsgTypes  msgtype, int parm1)
		{
			// Clearing first drops a DataMsg or subtype left from an earlier use of this object;
			// the reply is then written at once with isRetry false.
			Clear();
			m_Type			= CollectionMsgType.StatusMessage;
			m_DataMsgstr	= msg;
			m_StatusMsgType	= msgtype;
			m_Parm1			= parm1;

			this.Write(writer,false);

		}


		//--------------------------------
		public void WriteStatusMessageStr(IBinaryWriter writer,string msg,CollectionStatusMsgTypes  msgtype, string parm1)
		{
			// Same as WriteStatusMessageInt but fills the string parameter; m_Parm1 stays 0 from
			// Clear and is not sent for the string subtypes.
			Clear();
			m_Type				= CollectionMsgType.StatusMessage;
			m_DataMsgstr		= msg;
			m_StatusMsgType		= msgtype;
			m_Parm1str			= parm1;
      
			this.Write(writer,false);

		}

		//--------------------------------
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
		
			// Nothing is written, not even the header, when Type is Undefined or an unlisted
			// value, or when a status subtype matches neither group, for example NoStatusMsg.
			switch(m_Type)
			{

				case CollectionMsgType.StatusMessage	:
					{
						switch(m_StatusMsgType)
						{
							// int parm
							case CollectionStatusMsgTypes.HistorianNotEnabled	:	
							case CollectionStatusMsgTypes.NoDataFound			:	
							case CollectionStatusMsgTypes.EndOfData				:
							case CollectionStatusMsgTypes.GroupQty			:	
							case CollectionStatusMsgTypes.CollectionQty			:
								// MsgSize is set before WriteFullHeader so the header carries the
								// full length. Example: StatusMsg "Done" is 4 UTF-8 bytes, giving
								// SizeOf + 2 + 2 + 4 + LpStrLen + 4; a lone "é" would count as 2
								// bytes.
								Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 
									2  +	   // Message type
									2  +	   // Message subtype
									4  +	   // parm1
									SdiMessage.LpStrLen + (uint)System.Text.Encoding.UTF8.GetByteCount(m_DataMsgstr);  // len byte[]
								WriteFullHeader(writer,isRetry);
								writer.Write((UInt16)m_Type);
								writer.Write((UInt16)m_StatusMsgType);
								writer.Write(m_Parm1);
								writer.WriteLpString(m_DataMsgstr);
								break;
							
							// str parm
							case CollectionStatusMsgTypes.GroupId				:	
							case CollectionStatusMsgTypes.CollectionId			:

								// Same layout minus the 4-byte integer, plus a second
								// length-prefixed string for Parm1str, which is written before the
								// message text.
								Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 
									2  +					// vartype							
									2  +					// variablestatustype
									SdiMessage.LpStrLen + (uint)System.Text.Encoding.UTF8.GetByteCount(m_DataMsgstr)  +   // len byte[]
									SdiMessage.LpStrLen + (uint)System.Text.Encoding.UTF8.GetByteCount(m_Parm1str);      // len byte[]

								WriteFullHeader(writer,isRetry);
								writer.Write((UInt16)m_Type);
								writer.Write((UInt16)m_StatusMsgType);
								writer.WriteLpString(m_Parm1str);
								writer.WriteLpString(m_DataMsgstr);
								break;					
						}
					}
					break;
				case CollectionMsgType.CollectionData	:	
					// DataMsg must be non-null here; its length goes out as a 32-bit prefix
					// followed by the raw bytes, e.g. 10 bytes give SizeOf + 2 + 4 + 10.
					Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 
									 2 + // type
									 sizeof(Int32) + // byte size
									 (uint)m_DataMsg.Length;  // size of byte[]

					WriteFullHeader(writer,isRetry);
					writer.Write((UInt16)m_Type);
					writer.Write(m_DataMsg.Length);
					writer.Write(m_DataMsg,0,m_DataMsg.Length);
					break;		
				case CollectionMsgType.Undefined		:
				default			: 			
							break;
			}
		}


		//--------------------------------
		public override void Read(IBinaryReader reader)
		{
			// Starting from Clear means a data reply does not keep the text or Parm1 of an earlier
			// status read, and a status read does not keep an earlier DataMsg. Only the body is
			// read here, with Hdr.MsgSize used as already set.
			Clear();
            Int32 msglen = 0;
			m_Type					= (CollectionMsgType)reader.ReadUInt16();

			switch(m_Type)
			{
				case CollectionMsgType.StatusMessage	:
					
					// Unknown subtypes fall to the default branch and consume no further bytes.
					m_StatusMsgType		= (CollectionStatusMsgTypes)reader.ReadUInt16();

					switch(m_StatusMsgType)
					{
						// int parm
						case CollectionStatusMsgTypes.HistorianNotEnabled	:	
						case CollectionStatusMsgTypes.NoDataFound			:	
						case CollectionStatusMsgTypes.EndOfData				:	
						case CollectionStatusMsgTypes.GroupQty				:	
						case CollectionStatusMsgTypes.CollectionQty			:

							// Integer then string, matching the write order; the reader must take
							// them in exactly this sequence.
							m_Parm1 = reader.ReadInt32();
							m_DataMsgstr	= reader.ReadLpString();
							break;
		
						// str parm
						case CollectionStatusMsgTypes.GroupId				:	
						case CollectionStatusMsgTypes.CollectionId			:

							m_Parm1str		= reader.ReadLpString();
							m_DataMsgstr	= reader.ReadLpString();
							break;
					
						default:
							break;

					}
					break;
				case CollectionMsgType.CollectionData	:	
					// The length is checked against the whole message size before allocating. A
					// negative value, or one larger than the message, raises InvalidDataException
					// instead of being read.
					msglen			= reader.ReadInt32();
					if (msglen < 0 || (uint)msglen > Hdr.MsgSize)
						throw new System.IO.InvalidDataException("Invalid data length: " + msglen);
					m_DataMsg		= reader.ReadByteArray(msglen);	
					break;				
				case CollectionMsgType.Undefined		:
				default			: 			
							break;
			}

			return;

		}

	}

	#endregion

}
