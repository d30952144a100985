/*
 * Serializes two Sdi messages: a reply carrying a list of capture-buffer names and a request
 * carrying one buffer name. When HasSdiHeader is set, each Write first sizes Hdr.MsgSize from the
 * UTF-8 byte count of each name plus LpStrLen, then writes the header, then the body. Names are
 * written as length-prefixed strings. Read parses only the body; the header arrives through the
 * SdiHeader constructors.
 */
using System;
using System.Text;

namespace QuataTro.Sdi
{
    public class GetCbufListRply : SdiMessage
    {
        /// <summary>
        /// Write and Read treat every element as a string. CapBufNames exposes this same list, so
        /// names added through it are serialized too.
        /// </summary>
        protected System.Collections.ArrayList m_CapBufNames =
            new System.Collections.ArrayList();

        public GetCbufListRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Builds a reply to a request by copying the request's UserContext into the header and
        /// stamping the list message type.
        /// </summary>
        public GetCbufListRply(GetCbufListRqst rqst)
            : base(24, true)                
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public System.Collections.ArrayList CapBufNames
        {
            get
            {
                return m_CapBufNames;
            }
        }

        public void Add(string capBufName)
        {
            m_CapBufNames.Add(capBufName);
        }

        public override void Write
            (QuataTro.Util.IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                // Starts at 4 for the name count written first, then each name adds its UTF-8
                // length plus LpStrLen. For example, "ab" and "xyz" give 4 + (2 + LpStrLen) + (3 +
                // LpStrLen).
                uint byteCount = 4; //m_CapBufNames.Count, cmd->List_len
                foreach (string cbufName in m_CapBufNames)
                {
                    byteCount += (uint)
                        (System.Text.Encoding.UTF8.GetByteCount(cbufName) +
                            LpStrLen);                    
                }
                // MsgSize is assigned outright rather than added to, so writing again on a retry
                // gives the same size.
                Hdr.MsgSize = QuataTro.Sdi.SdiHeader.SizeOf + 
                    byteCount;
                Hdr.Write(writer, isRetry);
            }
            writer.Write(m_CapBufNames.Count);
            foreach (string cbufName in m_CapBufNames)
            {
                writer.WriteLpString(cbufName);
            }
        }

        public override void Read(QuataTro.Util.IBinaryReader reader)
        {            
            // Clearing first leaves a reused object with only the names from this read. A zero
            // count leaves the list empty.
            m_CapBufNames.Clear();
            uint count = reader.ReadUInt32();
            for (int i = 0; i < count; ++i)
            {
                string cbufName = reader.ReadLpString();
                Add(cbufName);
            }
        }

        public static SdiMsgType MsgType = SdiMsgType.GetCbufList;
    }

    public class GetCbufCfgRqst : SdiMessage
    {
        protected string m_CapBufName;

        public GetCbufCfgRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }

        public GetCbufCfgRqst(SdiHeader hdr)
            : base(hdr)
        {
        }

        public string CapBufName
        {
            get
            {
                return m_CapBufName;
            }
            set
            {
                m_CapBufName = value;
            }
        }

        public override void Write
            (QuataTro.Util.IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                // MsgSize is added to, so a second write would count the name twice. Skipping the
                // addition on a retry keeps the size from the first write.
                if (!isRetry)
                    Hdr.MsgSize +=
                        (uint)(Encoding.UTF8.GetByteCount(CapBufName) + LpStrLen);
                Hdr.Write(writer, isRetry);
            }

            writer.WriteLpString(CapBufName);
        }

        public override void Read(QuataTro.Util.IBinaryReader reader)
        {                        
            CapBufName = reader.ReadLpString();
        }

        public static SdiMsgType MsgType = SdiMsgType.GetCbufCfg;
    }
}
