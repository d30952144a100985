/*
 * Requests additional error status for one feature, which is sent as the feature type's integer
 * value right after the header.
 */
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// Summary description for GetFeaturesAdditionalErrorsStatusRqst.
	/// </summary>
	public class GetFeaturesAdditionalErrorsStatusRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetFeaturesAdditionalErrorsStatusRqst;
		private FeatureType m_FeatureType;

		public GetFeaturesAdditionalErrorsStatusRqst() : base( MsgType )
		{
		}

		public GetFeaturesAdditionalErrorsStatusRqst( WorkstationSdiHeader wkstnHeader ) : base( wkstnHeader )
		{					
			this.Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public FeatureType Feature
		{
			get
			{
				return m_FeatureType;
			}
			set
			{
				m_FeatureType = value;
			}
		}

		public override void Write( IBinaryWriter writer, bool isRetry )
		{
			// The payload is a single int32, so the size is the header size plus 4.
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 4;
			this.WriteFullHeader( writer, isRetry );
			writer.Write( (int)m_FeatureType );
		}
		public override void Read( IBinaryReader reader )
		{
			// The int32 is cast directly to FeatureType. C# keeps values that match no named
			// member unchanged.
			m_FeatureType = (FeatureType)reader.ReadInt32();
		}	
	
	}
}
