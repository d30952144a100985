/*
 * Pairs a header-only request with a single-flag reply, in the same way as the analog notification
 * messages, but for the plain alarm and event notification type. Write sends the header only when
 * the message has one.
 */
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Util.Extensions;

namespace QuataTro.Sdi
{
    public class AlarmAndEventNotificationRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.AlarmAndEventNotification;

        public AlarmAndEventNotificationRqst() : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        /// <summary>
        /// Wraps a header that has already been read; Read then consumes nothing more.
        /// </summary>
        public AlarmAndEventNotificationRqst(SdiHeader hdr) : base(hdr) { }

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

    public class AlarmAndEventNotificationRply : SdiMessage
    {
        private bool m_UdhCommunicator;
        public static SdiMsgType MsgType = SdiMsgType.AlarmAndEventNotification;
        public AlarmAndEventNotificationRply(SdiHeader hdr) : base(hdr) { }
        /// <summary>
        /// Copies the request's user context so the reply can be matched to the request.
        /// </summary>
        public AlarmAndEventNotificationRply(AlarmAndEventNotificationRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
                Hdr.Write(writer, isRetry);
        }

        /// <summary>
        /// Reads the single boolean that forms the reply body.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
            m_UdhCommunicator = reader.ReadBoolean();
        }

        public bool UDHCommunicator
        {
            get { return m_UdhCommunicator; }
        }
        #endregion
    }



}
