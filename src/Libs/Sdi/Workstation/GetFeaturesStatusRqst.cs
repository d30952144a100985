/*
 * Requests the feature status list. The message is the header alone, so its size equals the header
 * size and Read has nothing to consume.
 */
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// Summary description for GetFeaturesStatusRqst.
	/// </summary>
	public class GetFeaturesStatusRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetFeaturesStatus;

		public GetFeaturesStatusRqst() : base( MsgType )
		{
		}

		public GetFeaturesStatusRqst( WorkstationSdiHeader wkstnHeader ) : base( wkstnHeader )
		{					
			// Copies the received header's user context into this message's header.
			this.Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public override void Write( IBinaryWriter writer, bool isRetry )
		{
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf;
			this.WriteFullHeader( writer, isRetry );
		}
		public override void Read( IBinaryReader reader )
		{

		}	
	
	}
}
