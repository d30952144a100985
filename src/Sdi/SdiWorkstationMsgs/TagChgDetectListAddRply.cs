/*
 * Reply to a change-detect tag list add request, holding the request's change-detect and list time
 * stamp choices. The inherited TagListAddRply Write and Read check for this type. When it is this
 * type, they put the two flags, change detect first, right after the mask word and add 2 to the
 * message size. When change detect is on, Read gives each binding a total byte length rather than
 * its wire offset.
 */
namespace QuataTro.Sdi.Workstation
{
	//-----------------------------------------------------------	
	/// <summary>
	/// Response to a TagChgDetectListAddRqst, with added type and array length information.
	/// </summary>
	//-----------------------------------------------------------	
	public class TagChgDetectListAddRply : TagListAddRply
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagChgDetectListAdd;
		//-----------------------------------------------------------	
		/// <summary>
		/// 
		/// </summary>
		/// <param name="wkstnHeader"></param>
		//-----------------------------------------------------------	
		public TagChgDetectListAddRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
		}
		//-----------------------------------------------------------	
		/// <summary>
		/// 
		/// </summary>
		/// <param name="rqst"></param>
		//-----------------------------------------------------------	
		public TagChgDetectListAddRply(TagChgDetectListAddRqst rqst) : base(rqst)
		{
			// Copied so the reply sends back the same modes the request asked for.
			this.m_UseChgDetect = rqst.UseChgDetect;
			this.m_UseListTimeStamp = rqst.UseListTimeStamp;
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
		//-----------------------------------------------------------	
		public bool UseListTimeStamp
		{
			get {return m_UseListTimeStamp;}
			set {m_UseListTimeStamp=value;}
		}


	}// class TagChgDetectListAddRply		
}// namespace 
