/*
 * Carries the reply to a feature-control request: an error level and a status text, each sent as a
 * length-prefixed string after the full workstation header. Write must set the header's message
 * size before writing the header. Read expects the two strings in the same order.
 */
using System;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Sdi.Workstation
{
	public class FeatureControlSdiMessageRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.FeatureControl;

		private WorkstationStErrorLevel m_SuccessOfControlRequest;
		private string m_StatusOfControlRequestResx = "";
		
		public FeatureControlSdiMessageRply( WorkstationSdiHeader wkstnHeader ) : base( wkstnHeader )
		{
		}

		public FeatureControlSdiMessageRply( FeatureControlSdiMessageRqst rqst ) : base ( rqst )
		{
		}

		public WorkstationStErrorLevel SuccessOfControlRequest
		{
			get
			{
				return m_SuccessOfControlRequest;
			}
			set
			{
				m_SuccessOfControlRequest = value;
			}
		}

		public string StatusOfControlRequestResx
		{
			get
			{
				return m_StatusOfControlRequestResx;
			}
			set
			{
				m_StatusOfControlRequestResx = value;
			}
		}

		public override void Write( IBinaryWriter writer, bool isRetry )
		{
			this.Hdr.MsgSize = WorkstationSdiHeader.SizeOf;
			// The size counts each string's UTF-8 bytes plus its length prefix. A null status
			// counts as zero bytes and is written as an empty string, so the size matches the
			// bytes written.
			this.Hdr.MsgSize += (uint) (
				 System.Text.Encoding.UTF8.GetByteCount(m_SuccessOfControlRequest.ToString())
				+ SdiMessage.LpStrLen );
			this.Hdr.MsgSize += (uint) ((StatusOfControlRequestResx != null ? System.Text.Encoding.UTF8.GetByteCount(StatusOfControlRequestResx) : 0) 
				+ SdiMessage.LpStrLen );

			this.WriteFullHeader( writer, isRetry );
			writer.WriteLpString( m_SuccessOfControlRequest.ToString() );
			writer.WriteLpString((StatusOfControlRequestResx != null ? StatusOfControlRequestResx : ""));
			
		}
		public override void Read( IBinaryReader reader )
		{
			string errorLevelName = reader.ReadLpString();
			if (errorLevelName != null)
				try {
					// The error level travels as its enum name and is parsed case-insensitively.
					// An unknown name throws, the exception is swallowed, and the earlier level is
					// kept.
					this.SuccessOfControlRequest = ((WorkstationStErrorLevel) Enum.Parse(typeof(WorkstationStErrorLevel), errorLevelName, true));
				} 
				catch { }
			
			this.StatusOfControlRequestResx = reader.ReadLpString();
		}	
	}
}
