/*
 * Builds the outgoing request for configuration info and parses its reply. The request writes the
 * SDI header and then two 16-bit revision numbers, which the summaries describe as the revisions
 * the caller supports. The reply reads those revisions back, and the major one decides whether a
 * manifest revision field is present. It then reads the manifest size and a list of pack
 * descriptions. A reply built from a request copies the request's user context into its header,
 * and a reply's fields are filled only after Read runs.
 */
using System.Collections.Generic;
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Util.Extensions;

namespace QuataTro.Sdi
{
    public class AcfgConfigInfoRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.GetAcfgConfig;

        /// <summary>
        /// Major revision number of this message revision
        /// supported by caller.
        /// </summary>
        private ushort m_MsgMajorRev = 2;
        public ushort MsgMajorRev
        {
            get { return m_MsgMajorRev; }
            set { m_MsgMajorRev = value; }
        }

        /// <summary>
        /// Minor revision number of this message revision
        /// supported by caller.
        /// </summary>
        private ushort m_MsgMinorRev;
        public ushort MsgMinorRev
        {
            get { return m_MsgMinorRev; }
            set { m_MsgMinorRev = value; }
        }

        public AcfgConfigInfoRqst() : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public AcfgConfigInfoRqst(SdiHeader hdr) : base(hdr) { }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    // Counts the two 16-bit revision fields (2 + 2 = 4 bytes) in the header's
                    // size. This is skipped on a retry, so resending the same object does not grow
                    // the size by another 4 each time.
                    Hdr.MsgSize += 4;
                }
                // The header goes out before the body, and only when the message carries one;
                // without a header, just the 4 revision bytes are written.
                Hdr.Write(writer, isRetry);
            }
            writer.Write(m_MsgMajorRev);
            writer.Write(m_MsgMinorRev);
        }

        /// <summary>
        /// Reading leaves the request unchanged; only Write defines its layout.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
        }

        #endregion
    }

    public class AcfgConfigInfoRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.GetAcfgConfig;

        private ushort m_MsgMajorRev;
        private ushort m_MsgMinorRev;
        private uint m_ManifestRev;
        private uint m_ManifestSize;
        private uint m_NumOfPacks;
        private IAcfgConfigPackInfo[] m_Packs;

        public ushort MsgMajorRev
        {
            get { return m_MsgMajorRev; }
        }

        public ushort MsgMinorRev
        {
            get { return m_MsgMinorRev; }
        }

        public AcfgConfigInfoRply(SdiHeader hdr) : base(hdr) { }
        /// <summary>
        /// Copies the request's user context, so the reply header carries the same value as the
        /// request it answers.
        /// </summary>
        public AcfgConfigInfoRply(AcfgConfigInfoRqst rqst) : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
        }

        public override void Read(IBinaryReader reader)
        {
            m_MsgMajorRev  = reader.ReadUInt16();
            m_MsgMinorRev = reader.ReadUInt16();

            // The manifest revision field is read only when the major revision is above 1. For a
            // major revision of 1 or 0 it is skipped, MasterManifestRev stays 0, and the manifest
            // size comes from the next 4 bytes.
            if (m_MsgMajorRev > 1)
            {
                m_ManifestRev = reader.ReadUInt32();
            }

            m_ManifestSize = reader.ReadUInt32();
            m_NumOfPacks = reader.ReadUInt32();
            List<IAcfgConfigPackInfo> packs = new List<IAcfgConfigPackInfo>();
            // Each PackInfo consumes its own bytes from the reader and is handed both revisions,
            // so the packs must be read in sequence after the count. A count of 0 yields an empty
            // array rather than null.
            for (int i = 0; i < m_NumOfPacks; ++i)
                packs.Add(new PackInfo(reader, m_MsgMajorRev, m_MsgMinorRev));
            m_Packs = packs.ToArray();
        }
        #endregion

        #region Public Members

        public uint MasterManifestRev
        {
            get { return m_ManifestRev; }
        }

        public uint MasterManifestSize
        {
            get { return m_ManifestSize; }
        }

        /// <summary>
        /// Null until Read has run on this instance.
        /// </summary>
        public IAcfgConfigPackInfo[] Packs
        {
            get { return m_Packs; }
        }

        #endregion
    }
}
