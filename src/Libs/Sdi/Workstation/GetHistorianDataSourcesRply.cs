/*
 * Lists historian data sources as pairs of a name and a path. After the header comes an int32 pair
 * count, then each name followed by its path, both as length-prefixed strings. Read fills two
 * parallel collections in that interleaved order.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using QuataTro.Util;
using QuataTro.Automation;
using QuataTro.PointDef;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// Summary description for GetHistorianDataSourcesRply.
	/// </summary>
	public class GetHistorianDataSourcesRply : WorkstationSdiMessage
	{
	
		private StringCollection m_Historians;
		private StringCollection m_HistorianPaths;

		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetHistorianDataSources;


		public GetHistorianDataSourcesRply( WorkstationSdiHeader wkstnHeader ) : base( wkstnHeader )
		{

		}

		public GetHistorianDataSourcesRply( GetHistorianDataSourcesRqst rqst ) : base ( rqst )
		{

		}
		public StringCollection Historians
		{
			get
			{
				return m_Historians;
			}
			set
			{
				m_Historians = value;
			}
		}
		public StringCollection HistorianPaths
		{
			get
			{
				return m_HistorianPaths;
			}
			set
			{
				m_HistorianPaths = value;
			}
		}
		

		public override void Write( IBinaryWriter writer, bool isRetry )
		{
			// The 4 covers the pair count. Every string in both collections adds its UTF-8 length
			// plus the length prefix.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 4;

			foreach( string hist in m_Historians )
			{
					Hdr.MsgSize += (uint)(System.Text.Encoding.UTF8.GetByteCount(hist) + SdiMessage.LpStrLen);
			}
				
			foreach( string histpath in m_HistorianPaths )
			{
				Hdr.MsgSize += (uint)(System.Text.Encoding.UTF8.GetByteCount(histpath) + SdiMessage.LpStrLen);
			}
				
			this.WriteFullHeader( writer, isRetry );

			// Only the Historians count is written, and the loop reads HistorianPaths at the same
			// index. Entry i of each collection therefore forms one pair, and the two collections
			// are expected to have the same length.
			writer.Write( m_Historians.Count );

			for( int i = 0; i < m_Historians.Count; i++ )
			{
				writer.WriteLpString( m_Historians[i] );
				writer.WriteLpString( m_HistorianPaths[i] );
			}
		}
		public override void Read( IBinaryReader reader )
		{
			// Both collections are recreated so that each index pairs a name with the path read
			// right after it.
			m_Historians = new StringCollection();
			m_HistorianPaths = new StringCollection();
			int count = reader.ReadInt32();


			for( int i = 0; i < count; i++ )
			{
				m_Historians.Add( reader.ReadLpString() );
				m_HistorianPaths.Add( reader.ReadLpString() );
			}
		}	
	}
}
