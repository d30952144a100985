/*
 * Revision reply carrying a 40-byte zero-terminated revision text followed by two UInt16 revision
 * numbers. Read fills these and then derives the connection type from the text, so SdiType reports
 * Invalid until a reply has been read. The header constructor stamps the message type as Ok
 * whatever the incoming header held.
 */
using System;
using QuataTro.Util;
using QuataTro.Automation;

using msglog = QuataTro.Automation.GelogMsgLog;
namespace QuataTro.Sdi.Classic
{
    // SDI reply to the SdiRevisionRqst message.
    public class SdiRevisionReply : SdiMessage, ISdiConnectReply
    {
        public static readonly uint RevStringLen = 40;
        /// <summary>
        /// RevStringLen + 4 is 44: the 40-byte text plus 2 bytes each for SdiRev and DamRev.
        /// </summary>
        public SdiRevisionReply() : base(RevStringLen + 4, true)
        {
            Hdr.MsgTypeClassic = SdiMsgType.Ok;
            m_SdiConnectionType = SdiConnectionType.Invalid;
        }
        public SdiRevisionReply(SdiHeader hdr) : base(hdr)
        {
            Hdr.MsgTypeClassic = SdiMsgType.Ok;
            m_SdiConnectionType = SdiConnectionType.Invalid;
        }
 
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
                Hdr.Write(writer, isRetry);
            writer.WriteZString(RevString, (int)RevStringLen);
            writer.Write(SdiRev);
            writer.Write(DamRev);
        }
 
        public override void Read(IBinaryReader reader)
        {
            RevString = reader.ReadZString((int)RevStringLen);
            SdiRev = reader.ReadUInt16();
            DamRev = reader.ReadUInt16();

            // Case-insensitive substring test: for example "SDP 3.2" lowers to "sdp 3.2", finds
            // "sdp" at index 0 and gives Network, while any text without it, including an empty
            // one, gives Asynchronous.
            if (RevString.ToLower().IndexOf("sdp") >= 0)
            {
                m_SdiConnectionType = SdiConnectionType.Network;
            }
            else
            {
                m_SdiConnectionType = SdiConnectionType.Asynchronous;
            }
        }
        
        protected string m_RevString;
        public string RevString
        {
            // Null is returned as an empty string, so the ToLower call in Read never meets null.
            get { return m_RevString == null ? string.Empty : m_RevString; }
            set
            {
                m_RevString = value;
            }
        }

        protected UInt16 m_SdiRev;
        public UInt16 SdiRev
        {
            get { return m_SdiRev; }
            set
            {
                m_SdiRev = value;
            }
        }

        protected UInt16 m_DamRev;
        new public UInt16 DamRev
        {
            get { return m_DamRev; }
            set
            {
                m_DamRev = value;
            }
        }
        protected SdiConnectionType m_SdiConnectionType;
        public SdiConnectionType SdiType
        {
            get { return m_SdiConnectionType; }
        }

        public int SdiRevision
        {
            get { return    SdiRev; }
        }

        /// <summary>
        /// This reply carries no key, so the value is always null.
        /// </summary>
        public byte[] SdiKey
        {
            get { return null; }
        }
    }
}
