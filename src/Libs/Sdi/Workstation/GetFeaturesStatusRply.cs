/*
 * Carries a list of status messages as an int32 count followed by one length-prefixed string per
 * message. Read rebuilds the collection in the same order.
 */
using System;

using QuataTro.Util;
using QuataTro.Automation;
using System.Collections.Specialized;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// Summary description for GetFeaturesStatusRply.
	/// </summary>
	public class GetFeaturesStatusRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetFeaturesStatus;

		private StringCollection m_WorkstationIntercomMessages;
		
		public GetFeaturesStatusRply( WorkstationSdiHeader wkstnHeader ) : base( wkstnHeader )
		{
		}

		public GetFeaturesStatusRply( GetFeaturesStatusRqst rqst ) : base ( rqst )
		{
		}
		
		public StringCollection WorkstationIntercomMessages
		{
			get
			{
				return m_WorkstationIntercomMessages;
			}
			set
			{
				m_WorkstationIntercomMessages = value;
			}
		}
		

		public override void Write( IBinaryWriter writer, bool isRetry )
		{
			// The 4 covers the count. Each message then adds its UTF-8 byte count plus the length
			// prefix, so two messages of 3 and 5 bytes add 8 bytes plus two prefixes.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 4;

			foreach (string message in m_WorkstationIntercomMessages)
			{
				Hdr.MsgSize += (uint) (System.Text.Encoding.UTF8.GetByteCount(message) + SdiMessage.LpStrLen );
			}
	
			this.WriteFullHeader( writer, isRetry );
			// The collection must be set before Write is called, since it is enumerated both for
			// sizing and for writing.
			writer.Write( m_WorkstationIntercomMessages.Count );

			foreach (string message in m_WorkstationIntercomMessages)
			{
				writer.WriteLpString(message);
			}
		}
		public override void Read( IBinaryReader reader )
		{
			// A new collection replaces any earlier one, so messages from a previous Read do not
			// carry over.
			m_WorkstationIntercomMessages = new StringCollection();
			int count = reader.ReadInt32();


			for( int i = 0; i < count; i++ )
			{
				m_WorkstationIntercomMessages.Add( reader.ReadLpString() );
			}
		}	
	}
}
