/*
 * Returns one text message as a 32-bit byte count followed by the raw UTF-8 bytes, written
 * directly rather than through WriteLpString.
 */
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// Summary description for GetFeaturesAdditionalErrorsStatusRply.
	/// </summary>
	public class GetFeaturesAdditionalErrorsStatusRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetFeaturesAdditionalErrorsStatusRqst;

		private string m_WorkstationIntercomMessage;
		
		public GetFeaturesAdditionalErrorsStatusRply( WorkstationSdiHeader wkstnHeader ) : base( wkstnHeader )
		{
		}

		public GetFeaturesAdditionalErrorsStatusRply( GetFeaturesAdditionalErrorsStatusRqst rqst ) : base ( rqst )
		{
		}
		
		public string WorkstationIntercomMessage
		{
			get
			{
				return m_WorkstationIntercomMessage;
			}
			set
			{
				m_WorkstationIntercomMessage = value;
			}
		}
		

		public override void Write( IBinaryWriter writer, bool isRetry )
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf;
			if( m_WorkstationIntercomMessage == null )
			{
				// Null becomes an empty string, so the count written is 0 and the message size
				// stays consistent with the bytes written.
				m_WorkstationIntercomMessage = "";
			}
			// The 4 covers the int32 count written before the bytes. For example, "héllo" is 6
			// UTF-8 bytes, so it adds 6 + 4 = 10 bytes.
			Hdr.MsgSize += (uint) (System.Text.Encoding.UTF8.GetByteCount(m_WorkstationIntercomMessage) + 4 );
	
			this.WriteFullHeader( writer, isRetry );
			writer.Write( System.Text.Encoding.UTF8.GetByteCount(m_WorkstationIntercomMessage) );

			writer.Write(System.Text.Encoding.UTF8.GetBytes( m_WorkstationIntercomMessage ));
		}
		public override void Read( IBinaryReader reader )
		{
			var messageStringLength = reader.ReadInt32();

			// A count of zero or less reads no bytes and leaves the field as it was before Read.
			if( messageStringLength > 0 )
			{
				var bytesString = reader.ReadByteArray(messageStringLength);
				m_WorkstationIntercomMessage = System.Text.Encoding.UTF8.GetString(bytesString);
			}
		}	
	}
}
