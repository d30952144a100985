/*
 * Carries two extra boolean options, list time stamps and change detection, in a tag list add
 * request by filling the hooks that TagListAddRqst leaves empty. The base Write adds
 * GetExtraHeaderSize to the message size and calls WriteExtraHeaderElements after the padding word
 * and before the variable count. The base Read calls ReadExtraHeaderElements at the same point.
 */
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	//-----------------------------------------------------------
	/// <summary>
	/// 
	/// </summary>
	//-----------------------------------------------------------
	public class TagChgDetectListAddRqst: TagListAddRqst
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagChgDetectListAdd;

		/// <summary>
		/// Both flags default to false but are always written, so every request of this type
		/// carries the two extra bytes.
		/// </summary>
		protected bool m_UseListTimeStamp=false;
		protected bool m_UseChgDetect=false;
	
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		public TagChgDetectListAddRqst() : base(MsgType)
		{
		} 
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="wkstnHeader"></param>
		//-----------------------------------------------------------
		public TagChgDetectListAddRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
		} // Constructor(2)
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		public bool UseListTimeStamp
		{
			get {return m_UseListTimeStamp;}
			set {m_UseListTimeStamp=value;}
		}
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		//-----------------------------------------------------------
		public bool UseChgDetect
		{
			get {return m_UseChgDetect;}
			set {m_UseChgDetect=value;}
		}

		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		//-----------------------------------------------------------
		override protected int GetExtraHeaderSize()
		{
			// One byte per flag written by WriteExtraHeaderElements; a field added there must be
			// counted here too, or MsgSize will not match the bytes written.
			return 2;
		}
		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="writer"></param>
		//-----------------------------------------------------------
		override protected void WriteExtraHeaderElements(IBinaryWriter writer)
		{
			// The time stamp flag goes before change detect, the order in which
			// ReadExtraHeaderElements reads them back.
			writer.Write(m_UseListTimeStamp);
			writer.Write(m_UseChgDetect);
		}

		//-----------------------------------------------------------
		/// <summary>
		/// 
		/// </summary>
		/// <param name="reader"></param>
		//-----------------------------------------------------------
		override protected void ReadExtraHeaderElements(IBinaryReader reader)
		{
			m_UseListTimeStamp = reader.ReadBoolean();
			m_UseChgDetect = reader.ReadBoolean();
		}


	}// class TagChgDetectListAddRqst
	
}
