using System.Text;
using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// AuthenticateUserRqst is a request message from a client to a controller to authenticate
	/// a user with a user name and password.
	/// </summary>
	public class AuthenticateUserRqst:WorkstationSdiMessage
	{
		/// <summary>
		/// The reply class uses this same message type value.
		/// </summary>
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.AuthenticateUser;
		// the user login name
		private string m_User = "";
		// encrypted password
		private string m_EncryptedPassword = "";
		private string m_Domain = "";

		//---- constructors -----
		public AuthenticateUserRqst() : base( MsgType) {} // constructor
		/// <summary>
		/// Builds a request from a received header. The body is filled in later by Read.
		/// </summary>
		public AuthenticateUserRqst( WorkstationSdiHeader wkstnHeader) : base(wkstnHeader) 
		{
			// keep the user context from the header 
			this.Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		//---- properties -----
		public string UserLogin { get { return m_User; } set { m_User = value; } }
		/// <summary>
		/// The value is sent exactly as given. This class does no encryption.
		/// </summary>
		public string EncryptedPassword { get { return m_EncryptedPassword; } set { m_EncryptedPassword = value; } }
		public string Domain{  get { return m_Domain; } set { m_Domain = value; } }

		//---- methods -----
		public override void Write( IBinaryWriter writer, bool isRetry)
		{
			// Update the size (size of message) in the header
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 
				(uint)Encoding.UTF8.GetByteCount( m_User) + SdiMessage.LpStrLen + 
				(uint)Encoding.UTF8.GetByteCount( m_EncryptedPassword) + SdiMessage.LpStrLen +
				(uint)Encoding.UTF8.GetByteCount( m_Domain) + SdiMessage.LpStrLen;

			// write the header
			WriteFullHeader( writer, isRetry);

			// These three length-prefixed strings must stay in this order, matching Read and the
			// size summed above. For example, a user "bob" adds 3 + LpStrLen bytes.
			writer.WriteLpString( m_User);
			writer.WriteLpString( m_EncryptedPassword);
			writer.WriteLpString( m_Domain);
		}

		/// <summary>
		/// Reads only the body, in the order Write puts it. No header is read here.
		/// </summary>
		public override void Read( IBinaryReader reader)
		{
			m_User = reader.ReadLpString();
			m_EncryptedPassword = reader.ReadLpString();
			m_Domain = reader.ReadLpString();
		}


	}

	/// <summary>
	/// AuthenticateUserRqstRply  is the reply message for the AuthenticateUserRqst message
	/// It indicates if the  user was sucessfully authenticated, and if not the reason why
	/// </summary>
	public class AuthenticateUserRply : WorkstationSdiMessage
	{
		/// <summary>
		/// Same type value as the request.
		/// </summary>
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.AuthenticateUser;
		private bool m_Authenticated;
		/// <summary>
		/// Both constructors start this as an empty string, so Write can count its bytes.
		/// </summary>
		private string m_ErrorMsg;

		//---- constructors -----
		public AuthenticateUserRply( 
			WorkstationSdiHeader wkstnHeader) : base( wkstnHeader) 
		{
			// Set the defaualts.
			m_Authenticated = false;
			m_ErrorMsg = "";
		}

		//---- properties -----
		public bool Authenticated { get { return m_Authenticated; } set { m_Authenticated = value; } }
		public string ErrorMsg { get { return m_ErrorMsg; } set { m_ErrorMsg = value; } }

		//---- constructors -----
		public AuthenticateUserRply( AuthenticateUserRqst rqst): base( rqst)
		{
			// Set the defaualts.
			m_Authenticated = false;
			m_ErrorMsg = "";
		
		}


		//---- methods -----
		public override void Write( IBinaryWriter writer, bool isRetry)
		{
			//				 header			bool field			string field
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 1 + 
				(uint)( Encoding.UTF8.GetByteCount( m_ErrorMsg) + SdiMessage.LpStrLen);

			// write the header
			WriteFullHeader( writer, isRetry);

			// write 1 byte for a bool.  1 = true, 0 = false
			writer.Write( (byte)( m_Authenticated ? 1 : 0));

			// The size counts 1 byte for the flag plus the string bytes and LpStrLen. An empty
			// message gives SizeOf + 1 + LpStrLen.
			writer.WriteLpString( m_ErrorMsg);
		}

		public override void Read( IBinaryReader reader)
		{
			// The flag goes out as one byte, 1 or 0, and is read back as a bool.
			m_Authenticated = reader.ReadBoolean();
			m_ErrorMsg = reader.ReadLpString();
		}



	}



}
