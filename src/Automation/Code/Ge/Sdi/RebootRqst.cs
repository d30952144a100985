/*
 * Reboot request whose payload is two fixed 80-byte zero-terminated strings: the caller's
 * RebootString followed by the constant SdiRebootMagicString. Write sends both, and Read keeps the
 * first while reading and discarding the second, so the reader ends past the whole payload.
 */
using System;
using QuataTro.Util;
using QuataTro.Automation;
using message_log = QuataTro.Automation.MessageLog;
using msglog = QuataTro.Automation.GelogMsgLog;
namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// SDI request to reboot the device.  The response is RebootRply
    /// </summary>
    public class RebootRqst : SdiMessage
    {
        // The unique ID for SdiRebootRqst.
        public static SdiMsgType MsgType = SdiMsgType.Reboot;

        public static UInt32 SdiRebootStringSize = 80;
        public static  string SdiRebootMagicString = "Please reboot me, let me go.";

        /// <summary>
        /// SdiRebootStringSize * 2 gives 160, the two string fields Write emits.
        /// </summary>
        public RebootRqst()
            : base(SdiRebootStringSize * 2, true)
        {
            Hdr.MsgTypeClassic = MsgType;
        }

        public RebootRqst(SdiHeader hdr)
            : base(hdr)
        {
        }

        public RebootRqst(uint userContext, string rebootString)
            : this()
        {
            Hdr.UserContext = userContext;
            this.RebootString = rebootString;
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
                Hdr.Write(writer, isRetry);
            writer.WriteZString(m_RebootString, (int)SdiRebootStringSize);
            // The magic string always comes from the static field, never from any instance value.
            writer.WriteZString(SdiRebootMagicString, (int)SdiRebootStringSize);
        }

        public override void Read(IBinaryReader reader)
        {
            m_RebootString = reader.ReadZString((int)SdiRebootStringSize);
            // Read anyway to advance past the second 80-byte field; its value is neither kept nor
            // checked.
            reader.ReadZString((int)SdiRebootStringSize);
        }

        protected string m_RebootString;
        public string RebootString
        {
            get { return m_RebootString; }
            set { m_RebootString = value; }
        }

    }
}
