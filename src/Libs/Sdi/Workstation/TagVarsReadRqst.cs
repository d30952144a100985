/*
 * Requests tag variables by name. After the header, Write sends a 32-bit flags word, written as
 * zero, then a uint32 variable count, then each name as a length-prefixed string. Read skips the
 * flags and refills VarNames.
 */
using System.Collections.Specialized;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// Summary description for TagVarsReadRqst.
	/// </summary>
	public class TagVarsReadRqst : WorkstationSdiMessage 
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagVarsRead;

		protected string m_DeviceName;

		protected StringCollection m_VarNames;

		public TagVarsReadRqst() : base( MsgType )
		{
			this.Init();
		}

		public TagVarsReadRqst( WorkstationSdiHeader wkstnHeader ) : base( wkstnHeader )
		{					
			this.Hdr.UserContext = wkstnHeader.Hdr.UserContext;
			this.Init();
		}

		/// <summary>
		/// Both constructors call this, so VarNames is non-null after construction. VarNames has no
		/// setter, so callers add names to the returned collection.
		/// </summary>
		protected void Init()
		{
			m_VarNames = new StringCollection();
		}

		public string DeviceName
		{
			get
			{
				// A null name reads as an empty string.
				if (m_DeviceName == null)
				{
					return string.Empty;
				}
				return m_DeviceName;
			}
			set
			{
				m_DeviceName = value;
			}
		}

		public int NumVars
		{
			get
			{
				if( m_VarNames == null )
				{
					return 0;	
				}
				return m_VarNames.Count;
			}
		}
		
		public StringCollection VarNames
		{
			get
			{
				return m_VarNames;
			}
		}

		public override void Write( IBinaryWriter writer, bool isRetry )
		{
			// The 8 covers the flags word and the variable count written before the names.
			int payloadSize = 8;
			
			foreach ( string varName in this.VarNames )
			{
				payloadSize += (int) (System.Text.Encoding.UTF8.GetByteCount(varName)
					+ SdiMessage.LpStrLen);
			}				
			
			this.Hdr.MsgSize = (uint)(WorkstationSdiHeader.SizeOf + payloadSize);

			WriteFullHeader( writer, isRetry );

			uint flags = 0;
			writer.Write( flags );
			writer.Write( (uint) NumVars );

			foreach ( string varName in this.VarNames )
			{
				writer.WriteLpString( varName );
			}
		}

		public override void Read( IBinaryReader reader )
		{			
			reader.ReadUInt32();		//This is for flags and it doesn't get used in this message
			uint numVars = reader.ReadUInt32();

			// The existing collection is cleared rather than replaced, so any reference a caller
			// holds to VarNames sees the newly read names.
			VarNames.Clear();
			for( uint idx = 0; idx < numVars; idx++ )
			{
				VarNames.Add( reader.ReadLpString() );
			}
		}
	}
}
