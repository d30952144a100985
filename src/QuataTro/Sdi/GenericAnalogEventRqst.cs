/*
 * Builds a header-only request for analog alarm and event notifications and parses its reply,
 * whose only body field is a boolean flag. A reply made from a request copies the request's user
 * context into its header. Both Write methods send the header only when the message has one.
 */
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Util.Extensions;

namespace QuataTro.Sdi
{
    public class AnalogAlarmAndEventNotificationRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.AnalogAlarmAndEventNotification;

        public AnalogAlarmAndEventNotificationRqst() : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }

        /// <summary>
        /// Returns only the header's bytes, since this request has no body.
        /// </summary>
        public byte[] GetBytes()
        {
            return Hdr.GetBytes();
        }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
                Hdr.Write(writer, isRetry);
        }

        public override void Read(IBinaryReader reader)
        {
        }

        #endregion
    }

    public class AnalogAlarmAndEventNotificationRply : SdiMessage
    {
        private bool m_UdhCommunicator;
        public static SdiMsgType MsgType = SdiMsgType.AnalogAlarmAndEventNotification;
        public AnalogAlarmAndEventNotificationRply(SdiHeader hdr) : base(hdr) { }
        /// <summary>
        /// Copies the request's user context so the reply header matches the request it answers.
        /// </summary>
        public AnalogAlarmAndEventNotificationRply(AnalogAlarmAndEventNotificationRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public bool UDHCommunicator
        {
            get { return m_UdhCommunicator; }
        }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
                Hdr.Write(writer, isRetry);
        }

        /// <summary>
        /// The reply body is a single boolean, kept in UDHCommunicator.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
            m_UdhCommunicator = reader.ReadBoolean();
        }

        #endregion
    }



}
