namespace QuataTro.Sdi.Classic
{
	/// <summary>
	/// Interface used to pass a keep alive implementation to sdi functions
	/// </summary>
	public interface ILongOperationKeepAlive
	{
		/// <summary>
		/// The application implements this to send the keep alive message
		/// </summary>
		void LongOperationKeepAlive();
	}
}
