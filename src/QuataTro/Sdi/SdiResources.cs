/*
 * Holds fixed English texts for errors reported over SDI; the ones with {0} and {1} are
 * string.Format patterns whose arguments the callers supply.
 */
namespace QuataTro.Sdi
{
    /// <summary>
    /// Messages of the SDI errors.
    /// </summary>
    public static class SdiResources
    {
        public static readonly string SDI_ConnectionNotAuthorized = "The connection is not authorized.";
        public static readonly string SDI_ErrorReplyFromDevice_UnknownRequest = "The device sent an error reply to an unknown request: {0}";
        public static readonly string SDI_ErrorReplyFromDevice_CannotOpenFile = "The device cannot open the file it needs to connect.";
        /// <summary>
        /// {0} takes the error code and {1} the request type, in that order.
        /// </summary>
        public static readonly string SDI_ErrorReplyFromDevice_KnownRequest = "The device sent the error {0} in reply to the request {1}.";
        public static readonly string SDI_ErrorReplyFromDeviceUnrecognizedMessage_UnknownRequest = "The device did not recognize a message.";
        public static readonly string SDI_ErrorReplyFromDeviceUnrecognizedMessage_KnownRequest = "The device did not recognize the message {0}.";
    }
}
