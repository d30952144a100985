/*
 * Encodes and decodes the Sdi capture-buffer messages. It covers a configuration record with its
 * variable list, a reply that carries that record, and request/reply pairs for status, locking,
 * unlocking and uploading a buffer. Each message class has a constructor taking an SdiHeader,
 * which builds an instance for parsing where Read fills only the body. Its other constructor
 * builds an instance for sending, where Write emits the header when there is one and then the
 * body. Messages with a variable-length body add that length to Hdr.MsgSize on the first Write
 * only, so a retry resends the same size. SdiCapBufCfg's SizeOf, Write and Read must list the
 * fields in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Sdi
{
    /// <summary>
    /// Holds a capture-buffer configuration as its raw wire fields. The enum-typed properties keep
    /// a ushort in the field and cast on each access, so any numeric value read from the wire
    /// round-trips even when no enum member matches it.
    /// </summary>
    public class SdiCapBufCfg : ISdiCBufConfig
    {
        protected internal uint m_MajorRev;

        protected internal uint m_MinorRev;

        protected internal ushort m_BufferControl;

        protected internal ushort m_SampleSize;

        protected internal float m_SamplePeriod;

        /// <summary>
        /// Kept as one byte because Write and Read move it as a single byte; HasTimestamp maps it
        /// to and from a bool.
        /// </summary>
        protected byte m_TimeStampFlag;

        protected double m_TriggerValue;

        protected ushort m_TriggerCondition;

        protected ushort m_TriggerType;

        protected uint m_TriggerPreSamples;

        protected string m_FileName = "";

        protected string m_Description = "";

        public uint MajorRev
        {
            get { return m_MajorRev; }
            set { m_MajorRev = value; }
        }

        public uint MinorRev
        {
            get { return m_MinorRev; }
            set { m_MinorRev = value; }
        }

        public SdiCBuffControl BufferControl
        {
            get { return (SdiCBuffControl)m_BufferControl; }
            set { m_BufferControl = (ushort)value; }
        }

        public ushort SampleSize
        {
            get { return m_SampleSize; }
            set { m_SampleSize = value; }
        }

        public float SamplePeriod
        {
            get { return m_SamplePeriod; }
            set { m_SamplePeriod = value; }
        }

        /// <summary>
        /// Any nonzero byte reads as true, while the setter only stores 1 or 0. Write sends the raw
        /// byte, so a value such as 2 read from a peer goes back out as 2 unless this setter is
        /// used in between.
        /// </summary>
        public bool HasTimestamp
        {
            get
            {
                if (m_TimeStampFlag == 0)
                    return false;
                return true;
            }
            set
            {
                m_TimeStampFlag = value ? (byte)1 : (byte)0;
            }
        }

        public double TriggerValue
        {
            get { return m_TriggerValue; }
            set { m_TriggerValue = value; }
        }

        public SdiCbuffTriggerCondition TriggerCondition
        {
            get { return (SdiCbuffTriggerCondition)m_TriggerCondition; }
            set { m_TriggerCondition = (ushort)value; }
        }

        public SdiCbuffTriggerType TriggerType
        {
            get { return (SdiCbuffTriggerType)m_TriggerType; }
            set { m_TriggerType = (ushort)value; }
        }

        public uint TriggerPreSamples
        {
            get { return m_TriggerPreSamples; }
            set { m_TriggerPreSamples = value; }
        }

        /// <summary>
        /// The count is cast to ushort, matching the 2-byte count Write sends, so a list longer
        /// than 65535 entries cannot be represented in it.
        /// </summary>
        public ushort NumVars
        {
            get { return (ushort)m_Vars.Count; }
        }

        /// <summary>
        /// Returns the live ArrayList, not a copy, so additions are seen by SizeOf and Write. Both
        /// iterate with an SdiCapBufVar cast, so every element added must be an SdiCapBufVar or
        /// those calls throw InvalidCastException.
        /// </summary>
        public IList Vars
        {
            get { return m_Vars; }
        }

        protected ArrayList m_Vars = new ArrayList();

        /// <summary>
        /// Created with empty strings so SizeOf and Write have non-null text to measure before any
        /// Read. Read overwrites its members in place, so a reference taken from TriggerVar sees
        /// the new values.
        /// </summary>
        protected SdiCapBufVar m_TriggerVar = new SdiCapBufVar(0,"","","");

        public ISdiCBufVarInfo TriggerVar
        {
            get { return m_TriggerVar; }
        }

        // non-Shared Items
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// Returns the body length in bytes that Write produces; GetCbufCfgRply uses it to fill the
        /// header size. Each string costs LpStrLen plus its UTF-8 byte count. For example, a
        /// variable named "Temp" with empty description and units adds 4 + (LpStrLen + 4) + 2 ×
        /// LpStrLen. The 35 is the fixed part in Write's order: 4+4+2+2+4+1+8+2+2+4 for the scalar
        /// fields plus 2 for the variable count. Every string must be non-null, because
        /// Encoding.UTF8.GetByteCount throws ArgumentNullException on null.
        /// </summary>
        protected internal int SizeOf()
        {
            int size = 0;
            foreach (SdiCapBufVar v in m_Vars)
            {
                size += 4;  // token
                size += (int)SdiMessage.LpStrLen + Encoding.UTF8.GetByteCount(v.Name);	    // lpString 
                size += (int)SdiMessage.LpStrLen + Encoding.UTF8.GetByteCount(v.Description);// lpString
                size += (int)SdiMessage.LpStrLen + Encoding.UTF8.GetByteCount(v.Units);      // LPString
            }

            // The trigger variable is always on the wire, even when it was never read or set, so
            // its token and three strings are counted unconditionally.
            size += 4;	// token
            size += (int)SdiMessage.LpStrLen + Encoding.UTF8.GetByteCount(TriggerVar.Name);	    // lpString 
            size += (int)SdiMessage.LpStrLen + Encoding.UTF8.GetByteCount(TriggerVar.Description);// lpString
            size += (int)SdiMessage.LpStrLen + Encoding.UTF8.GetByteCount(TriggerVar.Units);      // LPString
            size += (int)SdiMessage.LpStrLen + Encoding.UTF8.GetByteCount(m_FileName);       // lpString
            size += (int)SdiMessage.LpStrLen + Encoding.UTF8.GetByteCount(m_Description);    // lpString

            return 35 + size;
        }

        // Output
        protected internal void Write(IBinaryWriter writer, bool isRetry)
        {
            // The order here is the wire layout and must match Read and SizeOf exactly. The raw
            // backing fields are written, not the enum or bool properties, so values read earlier
            // go back unchanged.
            writer.Write(m_MajorRev);
            writer.Write(m_MinorRev);
            writer.Write(m_BufferControl );
            writer.Write(m_SampleSize);
            writer.Write(m_SamplePeriod);
            writer.Write(m_TimeStampFlag);
            writer.Write(m_TriggerValue);
            writer.Write(m_TriggerCondition);
            writer.Write(m_TriggerType);
            writer.Write(m_TriggerPreSamples);
            // The count goes before the entries; it is what tells Read how many entries to parse.
            writer.Write((ushort)m_Vars.Count);
            foreach (SdiCapBufVar v in m_Vars)
            {
                writer.Write(v.Token);
                writer.WriteLpString(v.Name);
                writer.WriteLpString(v.Description);
                writer.WriteLpString(v.Units);
            }
            // The trigger variable follows the list with the same token-plus-three-strings layout
            // as each entry, but with no count in front.
            writer.Write(m_TriggerVar.Token);
            writer.WriteLpString(m_TriggerVar.Name);
            writer.WriteLpString(m_TriggerVar.Description);
            writer.WriteLpString(m_TriggerVar.Units);
            // non-Shared Items
            writer.WriteLpString(m_FileName);
            writer.WriteLpString(m_Description);
        }
        // Input
        protected internal void Read(IBinaryReader reader)
        {
            // Clearing first makes Read replace the list rather than append to it, so reading into
            // the same instance twice leaves only the second message's variables.
            m_Vars.Clear();
            m_MajorRev = reader.ReadUInt32();
            m_MinorRev = reader.ReadUInt32();
            m_BufferControl = reader.ReadUInt16();
            m_SampleSize = reader.ReadUInt16();
            m_SamplePeriod = reader.ReadSingle();
            m_TimeStampFlag = reader.ReadByte();
            m_TriggerValue = reader.ReadDouble();
            m_TriggerCondition = reader.ReadUInt16();
            m_TriggerType = reader.ReadUInt16();
            m_TriggerPreSamples = reader.ReadUInt32();
            // nVars decides how many entries follow. A value of 0 yields an empty list, and the
            // reader moves straight on to the trigger variable.
            ushort nVars = reader.ReadUInt16();
            for (int i = 0; i < nVars; i++)
            {
                uint token = reader.ReadUInt32();
                string name = reader.ReadLpString();
                string desc = reader.ReadLpString();
                string units = reader.ReadLpString();
                SdiCapBufVar v = new SdiCapBufVar(token, name, desc, units);
                m_Vars.Add(v);
            }
            // Updated in place instead of replaced, which keeps the object handed out by
            // TriggerVar current.
            m_TriggerVar.Token = reader.ReadUInt32();
            m_TriggerVar.Name = reader.ReadLpString();
            m_TriggerVar.Description = reader.ReadLpString();
            m_TriggerVar.Units = reader.ReadLpString();
            // non-Shared Items
            m_FileName = reader.ReadLpString();
            m_Description = reader.ReadLpString();
        }
    }

    /// <summary>
    /// Carries a full SdiCapBufCfg as its body. Unlike the messages that use +=, Write sets the
    /// header size outright from SizeOf.
    /// </summary>
    public class GetCbufCfgRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetCbufCfg;
        protected SdiCapBufCfg m_CapBufCfg = new SdiCapBufCfg();

        public GetCbufCfgRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Builds the reply to a request. The 35 passed to the base equals the fixed part counted
        /// by SdiCapBufCfg.SizeOf, and the header takes the request's UserContext so the reply
        /// carries the same context.
        /// </summary>
        public GetCbufCfgRply(GetCbufCfgRqst rqst)
            : base(35,true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public SdiCapBufCfg CapBufCfg
        {
            get { return m_CapBufCfg; }
        }

        /// <summary>
        /// Appends an entry to the configuration's live list; the new entry is counted by the next
        /// SizeOf and written by the next Write.
        /// </summary>
        public void AddVar(uint token, string name, string desc, string units)
        {
            SdiCapBufVar v = new SdiCapBufVar(token, name, desc, units);
            CapBufCfg.Vars.Add(v);
        }
        public override void Write(QuataTro.Util.IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    // Total size is header plus body, computed only on the first send; on a retry
                    // the header goes out with the size already stored.
                    Hdr.MsgSize = (uint)(SdiHeader.SizeOf + CapBufCfg.SizeOf());
                }
                Hdr.Write(writer, isRetry);
            }
            // The body is written whether or not there is a header, so a headerless message is
            // just the configuration bytes.
            CapBufCfg.Write(writer, isRetry);
        }
        /// <summary>
        /// Consumes no header bytes, so the reader must already be positioned at the body.
        /// </summary>
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            CapBufCfg.Read(reader);
        }
    }

    /// <summary>
    /// Names the capture buffer whose status is wanted; the body is a single LpString.
    /// </summary>
    public class GetCbufStatusRqst : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetCbufStatus;
        /// <summary>
        /// Starts as null and must be set before a Write with a header, because the size step
        /// passes it to Encoding.UTF8.GetByteCount, which throws on null.
        /// </summary>
        protected string m_CapBufName;
        public GetCbufStatusRqst()
            :base(0,true)
        {
            Hdr.MsgType = MsgType;
        }
        public GetCbufStatusRqst(SdiHeader hdr)
            : base(hdr)
        {
        }
        public string CapBufName
        {
            get { return m_CapBufName; }
            set { m_CapBufName = value; }
        }
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    // Adds the name's encoded length to the size the base constructor set up. The
                    // isRetry guard matters because this is +=, so a second pass would count the
                    // name twice. For example, a 6-byte name adds LpStrLen + 6 exactly once.
                    Hdr.MsgSize += (uint)(Encoding.UTF8.GetByteCount(CapBufName)+LpStrLen);
                }
                Hdr.Write(writer, isRetry);
            }
            writer.WriteLpString(m_CapBufName);
        }
        public override void Read(IBinaryReader reader)
        {
            m_CapBufName = reader.ReadLpString();
        }
    }

    public class GetCbufStatusRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetCbufStatus;
        protected uint m_Status;

        public GetCbufStatusRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// The 4 passed to the base equals the single uint status Write emits, so Write does not
        /// touch the header size.
        /// </summary>
        public GetCbufStatusRply(GetCbufStatusRqst rqst)
            : base(4,true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        /// <summary>
        /// Stored as a raw uint, so values with no SdiCBufStatus member still round-trip.
        /// </summary>
        public SdiCBufStatus Status
        {
            get { return (SdiCBufStatus)m_Status; }
            set { m_Status = (uint)value; }
        }
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
            writer.Write(m_Status);
        }
        public override void Read(IBinaryReader reader)
        {
            m_Status = reader.ReadUInt32();
        }
    }

    /// <summary>
    /// Same layout and sizing as GetCbufStatusRqst: one LpString naming the buffer, with its
    /// encoded size added to the header once, on the first Write.
    /// </summary>
    public class LockCbufRqst : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.LockCbuf;
        protected string m_CapBufName;
        public LockCbufRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public LockCbufRqst(SdiHeader hdr)
            : base(hdr)
        {
        }
        public string CapBufName
        {
            get { return m_CapBufName; }
            set { m_CapBufName = value; }
        }
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    Hdr.MsgSize += (uint)(Encoding.UTF8.GetByteCount(CapBufName) + LpStrLen);
                }
                Hdr.Write(writer, isRetry);
            }
            writer.WriteLpString(m_CapBufName);
        }
        public override void Read(IBinaryReader reader)
        {
            m_CapBufName = reader.ReadLpString();
        }
    }
    /// <summary>
    /// Header-only acknowledgement: the body is empty, so Write sends just the header and Read
    /// consumes nothing.
    /// </summary>
    public class LockCbufRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.LockCbuf;
        public LockCbufRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        public LockCbufRply(LockCbufRqst rqst)
            : base(0,true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }
        public override void Read(IBinaryReader reader)
        {
        }
    }

    /// <summary>
    /// Same layout and sizing as GetCbufStatusRqst; CapBufName must be non-null before a Write with
    /// a header.
    /// </summary>
    public class UnlockCbufRqst : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.UnlockCbuf;
        protected string m_CapBufName;
        public UnlockCbufRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public UnlockCbufRqst(SdiHeader hdr)
            : base(hdr)
        {
        }
        public string CapBufName
        {
            get { return m_CapBufName; }
            set { m_CapBufName = value; }
        }
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    Hdr.MsgSize += (uint)(Encoding.UTF8.GetByteCount(CapBufName) + LpStrLen);
                }
                Hdr.Write(writer, isRetry);
            }
            writer.WriteLpString(m_CapBufName);
        }
        public override void Read(IBinaryReader reader)
        {
            m_CapBufName = reader.ReadLpString();
        }
    }
    /// <summary>
    /// Header-only acknowledgement, like LockCbufRply.
    /// </summary>
    public class UnlockCbufRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.UnlockCbuf;
        public UnlockCbufRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        public UnlockCbufRply(UnlockCbufRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }
        public override void Read(IBinaryReader reader)
        {
        }
    }

    /// <summary>
    /// Same layout and sizing as GetCbufStatusRqst; CapBufName must be non-null before a Write with
    /// a header.
    /// </summary>
    public class UploadCbufRqst : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.UploadCbuf;
        protected string m_CapBufName;
        public UploadCbufRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public UploadCbufRqst(SdiHeader hdr)
            : base(hdr)
        {
        }
        public string CapBufName
        {
            get { return m_CapBufName; }
            set { m_CapBufName = value; }
        }
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    Hdr.MsgSize += (uint)(Encoding.UTF8.GetByteCount(CapBufName) + LpStrLen);
                }
                Hdr.Write(writer, isRetry);
            }
            writer.WriteLpString(m_CapBufName);
        }
        public override void Read(IBinaryReader reader)
        {
            m_CapBufName = reader.ReadLpString();
        }
    }

    /// <summary>
    /// Returns a buffer's contents. The body is 20 bytes of fixed fields (two revisions, the
    /// trigger sample, trigger seconds and nanoseconds, four bytes each by Read's reads), then the
    /// raw data block. The block's length is carried only by the header's MsgSize.
    /// </summary>
    public class UploadCbufRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.UploadCbuf;
        protected uint m_MajorRev;
        protected uint m_MinorRev;
        protected uint m_TriggerSample;
        protected TimeSpec m_TriggerTime = new TimeSpec(0, 0);
        /// <summary>
        /// Must be assigned before a Write with a header, since its Length is added to the header
        /// size.
        /// </summary>
        protected byte[] m_Data;

        public UploadCbufRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        public UploadCbufRply(UploadCbufRqst rqst)
            : base(20,true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public uint MajorRev
        {
            get { return m_MajorRev; }
            set { m_MajorRev = value; }
        }

        public uint MinorRev
        {
            get { return m_MinorRev; }
            set { m_MinorRev = value; }
        }

        public uint TriggerSample
        {
            get { return m_TriggerSample; }
            set { m_TriggerSample = value; }
        }

        public TimeSpec TriggerTime
        {
            get { return m_TriggerTime; }
            set { m_TriggerTime = value; }
        }

        public byte[] Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    // Adds the data length on top of the 20 fixed bytes from the constructor;
                    // guarded by isRetry so a resend does not add it twice.
                    Hdr.MsgSize += (uint)m_Data.Length;
                }
                Hdr.Write(writer, isRetry);
            }
            writer.Write(MajorRev);
            writer.Write(MinorRev);
            writer.Write(TriggerSample);
            writer.Write(TriggerTime.Seconds);
            writer.Write(TriggerTime.Nanoseconds);
            writer.Write(m_Data);
        }
        public override void Read(IBinaryReader reader)
        {
            MajorRev = reader.ReadUInt32();
            MinorRev = reader.ReadUInt32();
            TriggerSample = reader.ReadUInt32();
            m_TriggerTime.Seconds = reader.ReadUInt32();
            m_TriggerTime.Nanoseconds = reader.ReadInt32();
            // Whatever MsgSize counts beyond the header and the 20 fixed bytes is the data block.
            // For example, MsgSize = SdiHeader.SizeOf + 120 gives 100 data bytes. The subtraction
            // is done in long, so a MsgSize smaller than header plus 20 comes out negative instead
            // of wrapping. Negative results and results too large for an int are both rejected
            // before any read.
            long dataLength = (long)Hdr.MsgSize - SdiHeader.SizeOf - 20;
            if (dataLength < 0 || dataLength > int.MaxValue)
                throw new System.IO.InvalidDataException("Message size does not match the payload.");
            m_Data = reader.ReadByteArray((int)dataLength);
        }
    }
}
