namespace QuataTro.Sdi
{
	/// <summary>
	/// Implementations or derivations of this interfaces must be able to reply to a SdiConnect message
	/// </summary>
	public interface ISdiConnectReply
	{
		/// <summary> Gets the SDI connection type </summary>
		QuataTro.Automation.SdiConnectionType SdiType {get;}
		/// <summary> Gets the SDI revision</summary>
		int SdiRevision {get;}
		/// <summary> Gets the SDI key</summary>
		byte[] SdiKey {get;}
	}
}
