/*
 * Builds the request for historian data sources, which consists of the header alone: Write sets
 * MsgSize to the header size, and Read has no body to consume.
 */
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	public class GetHistorianDataSourcesRqst  : WorkstationSdiMessage
	{
    public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetHistorianDataSources;
		//--------------------------------
		public GetHistorianDataSourcesRqst(): base(MsgType)
		{
		}
		
		//--------------------------------
		public GetHistorianDataSourcesRqst(WorkstationSdiHeader wkstnHeader): base(wkstnHeader)
		{
			// Carries over the user context of the header this request is made from.
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		//--------------------------------
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf;
			WriteFullHeader(writer, isRetry);
		}

		//--------------------------------
		public override void Read(IBinaryReader reader)
		{
		}

	}
}
