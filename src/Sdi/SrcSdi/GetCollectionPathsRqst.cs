/*
 * Builds and parses the request for collection paths, whose body is just the historian type as a
 * 16-bit value after the header.
 */
using System;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// Summary description for GetCollectionPathsRqst.
	/// </summary>
	public class GetCollectionPathsRqst : WorkstationSdiMessage
	{

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetCollectionPaths;
		HistorianTypes		m_HistorianType;
		
		//--------------------------------
		public GetCollectionPathsRqst(): base(MsgType)
		{
			// Starts as the enum's zero value until a caller sets HistorianType.
			m_HistorianType = 0;
		}

		//--------------------------------
		public GetCollectionPathsRqst(WorkstationSdiHeader wkstnHeader): base(wkstnHeader)
		{
			// Copies the user context from the header this request is built from.
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
			m_HistorianType = 0;
		}

		//------------------------------------------------------------------
		public HistorianTypes HistorianType
		{
    		get{return m_HistorianType;}
			set{m_HistorianType=value;}
		}
		
		//--------------------------------
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// Header plus 2 bytes; Read consumes only those 2 bytes, so the reader must already be
			// positioned past the header.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf 
				+ 2  ;  // Enum - historian types
			WriteFullHeader(writer, isRetry);
			writer.Write((UInt16)m_HistorianType);
		}

		//--------------------------------
		public override void Read(IBinaryReader reader)
		{
			m_HistorianType = (HistorianTypes)reader.ReadUInt16();
		}
	}
}
