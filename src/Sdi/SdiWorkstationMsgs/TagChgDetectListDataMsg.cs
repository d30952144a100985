/*
 * Tag list data message for change-detect lists, whose header also carries the two list flags and
 * a change-detect mask. GetBytes fills a reused 30-byte header buffer and sets the message size.
 * Write sends that buffer, the mask, a data length word and the data, and Read parses the same
 * fields in the same order after the workstation header. A message whose header type is
 * TagListData skips all of this and uses the plain TagListDataMsg layout instead.
 */
using System;

using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	//-----------------------------------------------------------
	/// <summary>
	/// 
	/// </summary>
	//-----------------------------------------------------------
	public class TagChgDetectListDataMsg : TagListDataMsg
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagChgDetectListData;

		protected byte[] m_ChgDetectMask;

		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="wkstnHeader"></param>
		//-----------------------------------------------------------
		public TagChgDetectListDataMsg(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			// A message built from a received header starts in change-detect mode; Read then
			// replaces the flag with the value on the wire.
			m_UseChgDetect =true;
			// 30 bytes: 16 for the workstation header, 4 each for seconds and nanoseconds, 1 per
			// flag, and 4 for the mask length.
			m_Buffer = new byte[30];
		}
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="userContext"></param>
		/// <param name="useChgDetect"></param>
		//-----------------------------------------------------------
		public TagChgDetectListDataMsg(UInt32 userContext,bool useChgDetect) :base(userContext,MsgType)
		{
			m_UseChgDetect=useChgDetect;
			m_Buffer = new byte[30];
		}
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		override public byte[] ChgDetectMask
		{
			get {return m_ChgDetectMask;}
			set {m_ChgDetectMask=value;}
		}
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		public int DataUsedLength
		{
			// In change-detect mode this is how many leading bytes of Data are sent, and
			// GetNextVar uses it as the offset of the next variable.
			get {return m_DataUsedLength;}
			set {m_DataUsedLength=value;}
		}


		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="writer">Binary writer for writing message bytes to a byte array.</param>
		/// <param name="isRetry"></param>
		//-----------------------------------------------------------
		override public void Write(IBinaryWriter writer, bool isRetry)
		{
			if( m_WorkstationHeader.WorkstationSdiMsgType==WorkstationSdiMsgType.TagListData)
			{
				base.Write(writer,isRetry);
				return;
			}
			UInt32 varDataSize;

			// Bytes is a packed structure
			GetBytes(out varDataSize);

			writer.Write(m_Buffer);
			if(m_ChgDetectMask!=null)
				writer.Write(this.m_ChgDetectMask);
			writer.Write(varDataSize);
			if(m_Data!=null)
			{	
				writer.Write(m_Data,0,(int)varDataSize);
			}
		}//Write

		byte[] m_Buffer ;
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="varDataSize"></param>
		/// <returns></returns>
		//-----------------------------------------------------------
		override public byte[] GetBytes(out UInt32 varDataSize)
		{
			if( m_WorkstationHeader.WorkstationSdiMsgType==WorkstationSdiMsgType.TagListData)
			{
				return base.GetBytes(out varDataSize);
			}
			varDataSize=0;
			// Without change detect the whole Data array is sent; with change detect, or when Data
			// is null, only DataUsedLength bytes are counted.
			if(m_Data!=null &&  !this.m_UseChgDetect )
				varDataSize=(UInt32)m_Data.LongLength;
			else
				varDataSize=(UInt32)m_DataUsedLength;
			UInt32 maskLength=0;
			if(m_ChgDetectMask!=null)
				maskLength = (UInt32)m_ChgDetectMask.Length;
			// Example: a 2-byte mask and 10 used data bytes give 30 + 10 + 2 + 4 = 46, the 4 being
			// the data length word that Write puts after the mask.
			Hdr.MsgSize = (UInt32)(m_Buffer.Length + varDataSize + maskLength + sizeof(UInt32));

			byte[] bytes = m_WorkstationHeader.GetBytes();
			bytes.CopyTo(m_Buffer,0);
			BitConverter.GetBytes(TimeStamp.Seconds ).CopyTo(m_Buffer,16);
			BitConverter.GetBytes(TimeStamp.Nanoseconds ).CopyTo(m_Buffer,20);
			BitConverter.GetBytes(this.m_UseChgDetect).CopyTo(m_Buffer,24);
			BitConverter.GetBytes(this.m_UseListTimeStamp).CopyTo(m_Buffer,25);
			BitConverter.GetBytes(maskLength).CopyTo(m_Buffer,26);
			
			// The same buffer is returned and overwritten on each call.
			return m_Buffer;
		}

		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="reader"></param>
		//-----------------------------------------------------------
		override public void Read(IBinaryReader reader)
		{
			if( m_WorkstationHeader.WorkstationSdiMsgType==WorkstationSdiMsgType.TagListData)
			{
				base.Read(reader);
				return ;
			}
			m_TimeStamp.Seconds = reader.ReadUInt32();
			m_TimeStamp.Nanoseconds = reader.ReadInt32(); 
			m_UseChgDetect=reader.ReadBoolean();
			m_UseListTimeStamp=reader.ReadBoolean();
			UInt32 varReplyMaskSize = reader.ReadUInt32();
			// The length is checked against the bytes still left in the message before anything is
			// allocated, so a bad count throws InvalidDataException instead of reading past the
			// message.
			if ((long)varReplyMaskSize > (long)m_SdiHeader.MsgSize - reader.BytesRead)
				throw new System.IO.InvalidDataException("Mask size exceeds message size.");
			// An empty mask becomes a zero-length array rather than null, so a later Write sends
			// no mask bytes for it.
			if(varReplyMaskSize>0)
				m_ChgDetectMask = reader.ReadByteArray((int)varReplyMaskSize);
			else
				m_ChgDetectMask = new byte[0];
			UInt32 varDataSize = reader.ReadUInt32();
			if ((long)varDataSize > (long)m_SdiHeader.MsgSize - reader.BytesRead)
				throw new System.IO.InvalidDataException("Data size exceeds message size.");
			m_Data = reader.ReadByteArray((int)varDataSize);

		} // Read
	}// class TagChgDetectListDataMsg
}
