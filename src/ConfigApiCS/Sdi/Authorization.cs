using System;
using QuataTro.Util;
using QuataTro.UPDUtil;

namespace QuataTro.Sdi
{
	/// <summary>
	/// Delegate used to check App  Privilege (access)
	/// </summary>
	public delegate string AuthorizationDelegate( object sender);
	
	/// <summary>
	/// Authorization class implements and interface to check the authorization of a user. 
	/// </summary>
	public abstract class Authorization
	{
		/// <summary>
		/// Shared by every caller in the process. Passing null to SetDelegate sends checks back to
		/// the default path.
		/// </summary>
		static AuthorizationDelegate m_AuthorizationDelegate;

		/// <summary>
		///  Sets the delegate
		/// </summary>
		/// <param name="authorization">the application delegate</param>
		public static void SetDelegate( AuthorizationDelegate authorization)
		{
			m_AuthorizationDelegate = authorization;
		}

		/// <summary>
		/// Checks authorization
		/// </summary>
		/// <param name="sender">sender object to be checked for authorization</param>
		/// <results>If no privilege  SdiResources.SDI_ConnectionNotAuthorized otherwise null</results>
		public static string CheckAuthorization( object sender)
		{
			// A null result means the sender is authorized. Any other string is the denial message
			// to report.
			if( m_AuthorizationDelegate == null) return CheckDefaultAuthorization( sender);
			
			return m_AuthorizationDelegate( sender);
		}

		private static string CheckDefaultAuthorization( object sender)
		{
			bool protectEnable = false;
			if( protectEnable)
			{
				// check that the client has upd privilege or if on the intranet with proper port number
				int updStatus = 0;
				// Either intranet privilege or a present UPD client is enough. The connection is
				// refused only when both checks fail.
				if( !ProtectionSocketUtil.OnGEIntranetWithPrivilege && !UPDCSClient.UPDPresent( out updStatus))
				{
					return SdiResources.SDI_ConnectionNotAuthorized;
				}
			}

			return null;
		}
	}
}
