/*
 * Defines requests and replies that fetch lists of disagreement records, in four variants: SE
 * history, SE active, output history and output active. Each request is header-only. Each reply
 * carries a ushort Count followed by packed records of a timestamp in seconds and nanoseconds, a
 * token, a value and a median. Assigning a reply's list property packs the records through
 * SdiDisagreementInfo.GetBytes, and Read unpacks them until the block the header's MsgSize
 * delimits runs out. The four reply classes share identical logic and differ only in message type
 * and list property name.
 */
using System;
using System.IO;
using System.Collections;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Sdi
{
    /// <summary>
    /// One record: a DateTime on this side, carried on the wire as a TimeSpec of seconds and
    /// nanoseconds.
    /// </summary>
    public class SdiDisagreementInfo : ISdiDisagreementInfo
    {
        protected DateTime mTimeStamp;
        protected UInt32 mToken;
        protected Double mValue;
        protected Double mMedian;

        public DateTime TimeStamp
        {
            get { return mTimeStamp; }
            set { mTimeStamp = value; }
        }

        public UInt32 Token
        {
            get { return mToken; }
            set { mToken = value; }
        }

        public Double Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public Double Median
        {
            get { return mMedian; }
            set { mMedian = value; }
        }          

        /// <summary>
        /// The records as a reply carries them, in the layout its Read parses.
        /// </summary>
        internal static byte[] GetBytes(SdiDisagreementInfo[] list)
        {
            // Uses System.IO.BinaryWriter, so numbers are little-endian. Each record is written in
            // the order Read takes it: seconds, nanoseconds, token, value, median, which is 28
            // bytes per record by Read's widths (4+4+4+8+8). An empty array gives an empty result;
            // a null one throws once the foreach starts.
            MemoryStream stream = new MemoryStream();
            BinaryWriter dataWriter = new BinaryWriter(stream);
            foreach (SdiDisagreementInfo disagreement in list)
            {
                TimeSpec time = new TimeSpec(disagreement.TimeStamp);
                dataWriter.Write(time.Seconds);
                dataWriter.Write(time.Nanoseconds);
                dataWriter.Write(disagreement.Token);
                dataWriter.Write(disagreement.Value);
                dataWriter.Write(disagreement.Median);
            }
            // ToArray copies only the bytes written, not the stream's spare capacity.
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Header-only request: Write sends just the header, and Read reads nothing.
    /// </summary>
    public class GetSEDisagreeHistoryRqst : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetSEDisagreeHistory;
        public GetSEDisagreeHistoryRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public GetSEDisagreeHistoryRqst(SdiHeader hdr)
            : base(hdr)
        {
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
    /// The body is the 2-byte Count, matching the constructor's 2, followed by the packed records
    /// held in m_Data.
    /// </summary>
    public class GetSEDisagreeHistoryRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetSEDisagreeHistory;

        public GetSEDisagreeHistoryRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        public GetSEDisagreeHistoryRply(GetSEDisagreeHistoryRqst rqst)
            : base(2, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        /// <summary>
        /// Filled by the list setter when sending and by Read when receiving; Write sends exactly
        /// these bytes. The list must be assigned before a Write with a header, or m_Data.Length
        /// throws NullReferenceException.
        /// </summary>
        protected byte[] m_Data;

        protected UInt16 mCount;
        protected SdiDisagreementInfo[] mDisagreementList;

        /// <summary>
        /// Independent of the list: the list setter does not update it, and Read stores the
        /// received value without checking it against the parsed records, so a sender sets it
        /// separately.
        /// </summary>
        public UInt16 Count
        {
            get { return mCount; }
            set { mCount = value; }
        }

        public SdiDisagreementInfo[] SEDisagreementHistoryList
        {
            get { return mDisagreementList; }
            // Assigning the list also re-packs m_Data, so changing an element afterwards does not
            // reach the wire until the list is assigned again.
            set { mDisagreementList = value; m_Data = SdiDisagreementInfo.GetBytes(value); }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    // Guarded by isRetry, since += would count the records twice on a resend.
                    Hdr.MsgSize += (uint)m_Data.Length;
                }
                Hdr.Write(writer, isRetry);
            }
            writer.Write(Count);
            writer.Write(m_Data);
        }
        public override void Read(IBinaryReader reader)
        {
            // Records are parsed from the data block, not from Count; the loop stops when the
            // block is exhausted.
            ArrayList disagreementList = new ArrayList();
            Count = reader.ReadUInt16();
            // The block is whatever MsgSize counts beyond the header and the 2-byte Count. It is
            // computed in long, so a too-small MsgSize turns negative and is rejected instead of
            // wrapping.
            long dataLength = (long)Hdr.MsgSize - SdiHeader.SizeOf - 2;
            if (dataLength < 0 || dataLength > int.MaxValue)
                throw new InvalidDataException("Message size does not match the payload.");
            m_Data = reader.ReadByteArray((int)dataLength);
            // Parsing from m_Data through a separate reader keeps the main reader at the end of
            // the message, whatever happens inside the loop.
            BinaryReader dataReader = new System.IO.BinaryReader(new MemoryStream(m_Data));
            // One TimeSpec is reused for every record. TimeStamp receives a DateTime, which is a
            // value type, so earlier records keep their own timestamps.
            TimeSpec time = new TimeSpec();
            while (dataReader.BaseStream.Position != dataReader.BaseStream.Length)
            {
                SdiDisagreementInfo disagreement = new SdiDisagreementInfo();

                // A trailing fragment shorter than a record makes a read throw
                // EndOfStreamException, which ends the loop and drops that partial record. For
                // example, a 60-byte block gives two 28-byte records; the last 4 bytes are read as
                // seconds, and the nanoseconds read throws.
                try
                {
                    time.Seconds = dataReader.ReadUInt32();
                    time.Nanoseconds = dataReader.ReadInt32();
                    disagreement.TimeStamp = time.ToUTCDateTime();

                    disagreement.Token = dataReader.ReadUInt32();
                    disagreement.Value = dataReader.ReadDouble();
                    disagreement.Median = dataReader.ReadDouble();
                }
                catch (EndOfStreamException)
                { 
                    break;
                }

                disagreementList.Add(disagreement);
            }

            // An empty block yields a zero-length array rather than null.
            mDisagreementList = (SdiDisagreementInfo[])disagreementList.ToArray(typeof(SdiDisagreementInfo));
        }
    }

    /// <summary>
    /// Header-only request: Write sends just the header, and Read reads nothing.
    /// </summary>
    public class GetSEDisagreeActiveRqst : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetSEDisagreeActive;
        public GetSEDisagreeActiveRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public GetSEDisagreeActiveRqst(SdiHeader hdr)
            : base(hdr)
        {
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
    /// Same layout, sizing and parsing as GetSEDisagreeHistoryRply, for the active SE list.
    /// </summary>
    public class GetSEDisagreeActiveRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetSEDisagreeActive;

        public GetSEDisagreeActiveRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        public GetSEDisagreeActiveRply(GetSEDisagreeActiveRqst rqst)
            : base(2, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        protected byte[] m_Data;

        protected UInt16 mCount;
        protected SdiDisagreementInfo[] mDisagreementList;

        public UInt16 Count
        {
            get { return mCount; }
            set { mCount = value; }
        }

        public SdiDisagreementInfo[] SEDisagreementActiveList
        {
            get { return mDisagreementList; }
            // Re-packs m_Data on each assignment; Count must be set separately.
            set { mDisagreementList = value; m_Data = SdiDisagreementInfo.GetBytes(value); }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    Hdr.MsgSize += (uint)m_Data.Length;
                }
                Hdr.Write(writer, isRetry);
            }
            writer.Write(Count);
            writer.Write(m_Data);
        }
        public override void Read(IBinaryReader reader)
        {
            ArrayList disagreementList = new ArrayList();
            Count = reader.ReadUInt16();
            // MsgSize minus header and the 2-byte Count gives the record block; negative or
            // oversize results are rejected.
            long dataLength = (long)Hdr.MsgSize - SdiHeader.SizeOf - 2;
            if (dataLength < 0 || dataLength > int.MaxValue)
                throw new InvalidDataException("Message size does not match the payload.");
            m_Data = reader.ReadByteArray((int)dataLength);
            BinaryReader dataReader = new System.IO.BinaryReader(new MemoryStream(m_Data));
            TimeSpec time = new TimeSpec();
            while (dataReader.BaseStream.Position != dataReader.BaseStream.Length)
            {
                SdiDisagreementInfo disagreement = new SdiDisagreementInfo();

                // A short trailing fragment throws EndOfStreamException here and is dropped,
                // ending the loop.
                try
                {
                    time.Seconds = dataReader.ReadUInt32();
                    time.Nanoseconds = dataReader.ReadInt32();
                    disagreement.TimeStamp = time.ToUTCDateTime();

                    disagreement.Token = dataReader.ReadUInt32();
                    disagreement.Value = dataReader.ReadDouble();
                    disagreement.Median = dataReader.ReadDouble();
                }
                catch (EndOfStreamException)
                {
                    break;
                }

                disagreementList.Add(disagreement);
            }

            mDisagreementList = (SdiDisagreementInfo[])disagreementList.ToArray(typeof(SdiDisagreementInfo));
        }
    }

    /// <summary>
    /// Header-only request: Write sends just the header, and Read reads nothing.
    /// </summary>
    public class GetOutputDisagreeHistoryRqst : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetOutputDisagreeHistory;
        public GetOutputDisagreeHistoryRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public GetOutputDisagreeHistoryRqst(SdiHeader hdr)
            : base(hdr)
        {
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
    /// Same layout, sizing and parsing as GetSEDisagreeHistoryRply, for the output history list.
    /// </summary>
    public class GetOutputDisagreeHistoryRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetOutputDisagreeHistory;

        public GetOutputDisagreeHistoryRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        public GetOutputDisagreeHistoryRply(GetOutputDisagreeHistoryRqst rqst)
            : base(2, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        protected byte[] m_Data;

        protected UInt16 mCount;
        protected SdiDisagreementInfo[] mDisagreementList;

        public UInt16 Count
        {
            get { return mCount; }
            set { mCount = value; }
        }

        public SdiDisagreementInfo[] OutputDisagreementHistoryList
        {
            get { return mDisagreementList; }
            // Re-packs m_Data on each assignment; Count must be set separately.
            set { mDisagreementList = value; m_Data = SdiDisagreementInfo.GetBytes(value); }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    Hdr.MsgSize += (uint)m_Data.Length;
                }
                Hdr.Write(writer, isRetry);
            }
            writer.Write(Count);
            writer.Write(m_Data);
        }
        public override void Read(IBinaryReader reader)
        {
            ArrayList disagreementList = new ArrayList();
            Count = reader.ReadUInt16();
            // MsgSize minus header and the 2-byte Count gives the record block; negative or
            // oversize results are rejected.
            long dataLength = (long)Hdr.MsgSize - SdiHeader.SizeOf - 2;
            if (dataLength < 0 || dataLength > int.MaxValue)
                throw new InvalidDataException("Message size does not match the payload.");
            m_Data = reader.ReadByteArray((int)dataLength);
            BinaryReader dataReader = new System.IO.BinaryReader(new MemoryStream(m_Data));
            TimeSpec time = new TimeSpec();
            while (dataReader.BaseStream.Position != dataReader.BaseStream.Length)
            {
                SdiDisagreementInfo disagreement = new SdiDisagreementInfo();

                try
                {
                    time.Seconds = dataReader.ReadUInt32();
                    time.Nanoseconds = dataReader.ReadInt32();
                    disagreement.TimeStamp = time.ToUTCDateTime();

                    disagreement.Token = dataReader.ReadUInt32();
                    disagreement.Value = dataReader.ReadDouble();
                    disagreement.Median = dataReader.ReadDouble();
                }
                catch (EndOfStreamException)
                {
                    break;
                }

                disagreementList.Add(disagreement);
            }

            mDisagreementList = (SdiDisagreementInfo[])disagreementList.ToArray(typeof(SdiDisagreementInfo));
        }
    }

    /// <summary>
    /// Header-only request: Write sends just the header, and Read reads nothing.
    /// </summary>
    public class GetOutputDisagreeActiveRqst : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetOutputDisagreeActive;
        public GetOutputDisagreeActiveRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public GetOutputDisagreeActiveRqst(SdiHeader hdr)
            : base(hdr)
        {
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
    /// Same layout, sizing and parsing as GetSEDisagreeHistoryRply, for the active output list.
    /// </summary>
    public class GetOutputDisagreeActiveRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetOutputDisagreeActive;

        public GetOutputDisagreeActiveRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        public GetOutputDisagreeActiveRply(GetOutputDisagreeActiveRqst rqst)
            : base(2, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        protected byte[] m_Data;

        protected UInt16 mCount;
        protected SdiDisagreementInfo[] mDisagreementList;

        public UInt16 Count
        {
            get { return mCount; }
            set { mCount = value; }
        }

        /// <summary>
        /// Re-packs m_Data on each assignment; Count must be set separately, and the list must be
        /// set before a Write with a header.
        /// </summary>
        public SdiDisagreementInfo[] OuputDisagreementActiveList
        {
            get { return mDisagreementList; }
            set { mDisagreementList = value; m_Data = SdiDisagreementInfo.GetBytes(value); }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    Hdr.MsgSize += (uint)m_Data.Length;
                }
                Hdr.Write(writer, isRetry);
            }
            writer.Write(Count);
            writer.Write(m_Data);
        }
        public override void Read(IBinaryReader reader)
        {
            ArrayList disagreementList = new ArrayList();
            Count = reader.ReadUInt16();
            // MsgSize minus header and the 2-byte Count gives the record block; negative or
            // oversize results are rejected.
            long dataLength = (long)Hdr.MsgSize - SdiHeader.SizeOf - 2;
            if (dataLength < 0 || dataLength > int.MaxValue)
                throw new InvalidDataException("Message size does not match the payload.");
            m_Data = reader.ReadByteArray((int)dataLength);
            BinaryReader dataReader = new System.IO.BinaryReader(new MemoryStream(m_Data));
            TimeSpec time = new TimeSpec();
            while (dataReader.BaseStream.Position != dataReader.BaseStream.Length)
            {
                SdiDisagreementInfo disagreement = new SdiDisagreementInfo();

                try
                {
                    time.Seconds = dataReader.ReadUInt32();
                    time.Nanoseconds = dataReader.ReadInt32();
                    disagreement.TimeStamp = time.ToUTCDateTime();

                    disagreement.Token = dataReader.ReadUInt32();
                    disagreement.Value = dataReader.ReadDouble();
                    disagreement.Median = dataReader.ReadDouble();
                }
                catch (EndOfStreamException)
                {
                    break;
                }

                disagreementList.Add(disagreement);
            }

            // An empty block yields a zero-length array rather than null.
            mDisagreementList = (SdiDisagreementInfo[])disagreementList.ToArray(typeof(SdiDisagreementInfo));
        }
    }
}
