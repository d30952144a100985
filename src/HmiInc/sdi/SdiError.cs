using System;

namespace QuataTro.Sdi
{
	/// <summary>
	/// Exception used to report the  ErrorReply  messages from the device
	/// </summary>
	public class SdiErrorReplyException : System.ApplicationException
	{
		/// <summary>
		/// Contains the errorReply message that caused this exception (Can be null)
		/// </summary>
		protected ErrorRply m_ErrorReplyMessage = null;
		/// <summary>
		/// Contains the unrecognized ErrorReply.UnknownHeader sent by the device (Can be null)
		/// </summary>
		protected SdiHeader m_UnrecognizedMessage = null;

		#region CreateForErrorReplyReceivedFromDevice...

		/// <summary>
		/// A null reply, or one whose request type is the -1 sentinel, gets the unknown-request
		/// text. CANNOT_OPEN_FILE on a Connect gets its own text. Every other reply shows its code
		/// and request type name. A null reply still yields an exception, with ErrorReply left
		/// null.
		/// </summary>
		public static SdiErrorReplyException CreateForErrorReplyReceivedFromDevice( ErrorRply errorRply)
		{
			string msg = null;
			if( (errorRply == null) || (errorRply.RequestMessageType == SdiMsgType.NotAMessageDoNotUse))
			{
				// The cast to object lets the conditional yield either the error code or an empty
				// string.
				msg = string.Format(
					SdiResources.SDI_ErrorReplyFromDevice_UnknownRequest, 
					(errorRply != null) ? (object)errorRply.ErrorCode : "");
			}
			else if( (errorRply.ErrorCode == SdiErrorCode.CANNOT_OPEN_FILE) &&
				     ( errorRply.RequestMessageType == SdiMsgType.Connect))
			{
				msg = string.Format( SdiResources.SDI_ErrorReplyFromDevice_CannotOpenFile);
			}
			else
			{
				msg = string.Format(
					SdiResources.SDI_ErrorReplyFromDevice_KnownRequest, 
					errorRply.ErrorCode, errorRply.RequestMessageType.ToString());
			}


			return new SdiErrorReplyException( errorRply, msg);
		}

		/// <summary>
		/// errorRply must not be null, because its DebugMessage is read right away.
		/// </summary>
		public static SdiErrorReplyException CreateForErrorReplyReceivedFromDevice( Classic.ErrorRply errorRply)
		{
			string msg = string.Format(SdiResources.SDI_ErrorReplyFromDevice_UnknownRequest, 
				errorRply.DebugMessage);
			

			return new SdiErrorReplyException( errorRply, msg);
		}


		public static SdiErrorReplyException CreateForUnknownMessageErrorReplyReceivedFromDevice( 
			SdiHeader unrecognizedMessage, string msgTypeStr)
		{
			string msg = null;
			if( (msgTypeStr == null) || (msgTypeStr.Length == 0))
			{
				msg = string.Format(
					SdiResources.SDI_ErrorReplyFromDeviceUnrecognizedMessage_UnknownRequest);
			}
			else
			{
				msg = string.Format(
					SdiResources.SDI_ErrorReplyFromDeviceUnrecognizedMessage_KnownRequest, msgTypeStr);
			}

			// A new SdiHeader is built from the received one, and that new instance is stored
			// instead of the argument. An empty or null msgTypeStr selects the unknown-request
			// text.
			SdiHeader hdr = new SdiHeader( unrecognizedMessage);
			return new SdiErrorReplyException( hdr, msg);
		}
		#endregion CreateForErrorReplyReceivedFromDevice...

		/// <summary>
		/// constructs SdiException
		/// </summary>
		/// <param name="msg">message to be associated with this exception</param>
		/// <param name="inner">exception detected where this Sdi exception was thrown</param>
		public SdiErrorReplyException( string msg, System.Exception inner)
			: base( msg, inner)
		{}

		/// <summary>
		/// constructs SdiErrorException
		/// </summary>
		/// <param name="errorCode">Error code that was returned from device</param>
		/// <param name="msg">Message that will be returned to caller</param>
		public SdiErrorReplyException( SdiErrorCode errorCode, string msg)
			:base( msg)
		{
			// ErrorReply is not null even when no reply message was received.
			ErrorReply = new ErrorRply( null, errorCode);
		}

		/// <summary>
		/// constructs SdiException
		/// </summary>
		/// <param name="errorRply">errorRply message sent from the device that caused this exception</param>
		public SdiErrorReplyException( ErrorRply errorRply)
			: base( errorRply.DebugMessage)
		{
			ErrorReply = errorRply;
		}
		/// <summary>
		/// constructs SdiErrorException
		/// </summary>
		/// <param name="errorRply">errorRply message sent from the device that caused this exception</param>
		/// <param name="msg">Message that will be returned to caller</param>
		private SdiErrorReplyException( ErrorRply errorRply, string msg)
			:base( msg)
		{
			ErrorReply = errorRply;
		}
		/// <summary>
		/// constructs SdiErrorException
		/// </summary>
		/// <param name="errorRply">errorRply message sent from the device that caused this exception</param>
		/// <param name="msg">Message that will be returned to caller</param>
		private SdiErrorReplyException( Classic.ErrorRply errorRply, string msg)
			:base( msg)
		{
			// A classic reply is converted to the newer ErrorRply through its header. DebugMessage
			// is then copied over on its own.
			ErrorReply = new ErrorRply( errorRply.Hdr);
			ErrorReply.DebugMessage = errorRply.DebugMessage;
		}
		/// <summary>
		/// constructs SdiErrorException
		/// </summary>
		/// <param name="unrecognizedMessage">unrecognized Sdi Message sent from the device that caused this exception</param>
		/// <param name="msg">Message that will be returned to caller</param>
		private SdiErrorReplyException( SdiHeader unrecognizedMessage, string msg)
			:base( msg)
		{
			// Only UnrecognizedMessage is set on this path, so ErrorReply stays null.
			UnrecognizedMessage = unrecognizedMessage;
		}

		/// <summary>
		/// Gets and Sets the ErrorRply that caused this exception (can be null)
		/// </summary>
		public ErrorRply ErrorReply { get { return m_ErrorReplyMessage; } set { m_ErrorReplyMessage = value; } }
		/// <summary>
		/// Gets and Sets the unrecognized Sdi Message sent from the device that caused this exception (can be null)
		/// </summary>
		public SdiHeader UnrecognizedMessage { get { return m_UnrecognizedMessage; } set { m_UnrecognizedMessage = value; } }

	}
}
