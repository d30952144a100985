using QuataTro.Automation;
using QuataTro.Util;
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace QuataTro.Sdi
{
    //
    // Profiler Config
    //
    
    /// <summary>
    /// This message is builds a message requesting the configuration info
    /// about the profiler engine. 
    /// </summary>
    public class GetProfilerConfigSend : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.GetProfilerConfig;
        /// <summary>
        /// Setup the heaqder info.
        /// </summary>
        public GetProfilerConfigSend()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }// end GetProfilerConfigSend() [constructor]
        
        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            // Header only. The request has no body.
            Hdr.Write(writer, isRetry);
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    } // end class GetProfilerConfigSend
    
    /// <summary>
    /// This message is builds a reply message containing the information
    /// about the profiler configuration info.
    /// </summary>
    public class GetProfilerConfigReply : SdiMessage
    {
        // ProfilerEnabled: 1=enabled, 0=disabled.
        //      note: if the server isn't running the profiler engine
        //            then it will also set this back to 0.
        // TicksPerSec: the number of ticks per second (q->frequency).
        protected ushort m_ProfilerEnabled;
        protected ulong m_TicksPerSec;
        
        public static SdiMsgType MsgType = SdiMsgType.GetProfilerConfig;
        // This message has the following structure. (see public members
        // for a description of each field).
        private static uint Size =
            (1 * sizeof(ushort)) +  // m_ProfilerEnabled
            (1 * sizeof(ulong));    // m_TicksPerSec

        /// <summary>
        /// Setup the header for this message.
        /// </summary>
        /// <param name="hdr">The header information.</param>
        public GetProfilerConfigReply(SdiHeader hdr) : base(hdr)
        {
            Hdr.MsgType = MsgType;  // could have left this out since its correct.
            // Size is 10 bytes: 2 for the enabled flag and 8 for the tick count.
            Hdr.MsgSize = SdiHeader.SizeOf + Size;
        } // end GetProfilerConfigReply() [constructor]


        //
        // Access Methods
        //
        // The reading/writing of the profiler atom.
        public ushort ProfilerEnabled
        {
            get { return m_ProfilerEnabled; }
            set { m_ProfilerEnabled = value; }
        }
        public ulong TicksPerSec
        {
            get { return m_TicksPerSec; }
            set { m_TicksPerSec = value; }
        }


        // The contents are read/written from/to the data code. The lower level
        // send/receive functions take care of moving the data to/from the network
        // port or appropriate displays.
        override public void Write(IBinaryWriter writer, bool isRetry)
        {
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
            // Read in all of the atom data.
            ProfilerEnabled = reader.ReadUInt16();
            // Fields are read as the UInt16 flag, then the UInt64 ticks, in the order and widths
            // Size counts.
            TicksPerSec = reader.ReadUInt64();
        }// end Read()
    }// end GetProfilerConfigReply()
    
    //
    // Profiler Reset
    //
    
    /// <summary>
    /// This message is builds a message requesting the profiler to reset/start.
    /// </summary>
    public class ProfilerResetSend : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.ProfilerReset;
        /// <summary>
        /// Setup the headr.
        /// </summary>
        public ProfilerResetSend()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }// end ProfilerResetSend() [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            Hdr.Write(writer, isRetry);
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    } // end class ProfilerResetSend

    /// <summary>
    /// This message is builds a message replying to a profiler reset message.
    /// </summary>
    public class ProfilerResetReply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.ProfilerReset;
        /// <summary>
        /// Reply with no body. Write and Read do nothing.
        /// </summary>
        public ProfilerResetReply(SdiHeader hdr) : base(hdr)
        {
        }// end ProfilerResetReply() [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }// end ProfilerResetReply

    /// <summary>
    /// Sends a noop request to the server
    /// </summary>
    public class DamNoopRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.Noop;
        /// <summary>
        /// Sending a Noop is a simple matter of setting the proper message type
        /// in the SDI header, and if necessary an appropriate user context value.
        /// If the caller is supplying a fully constructed SDI header with the
        /// packet then the MsgType and the userContext should be set correctly before
        /// calling this function.
        /// </summary>
        public DamNoopRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }// end DamNoopRqst() [constructor]
        
        /// <summary>
        /// Constructor used by callers supplying a fully constructed SDI header. Sets the
        /// andHasHeader flag in the subclass appropriately.
        /// </summary>
        public DamNoopRqst(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamNoopRqst() [constructor]

        /// <summary>
        /// Without an SDI header nothing is written, so a headerless noop produces no bytes.
        /// </summary>
        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer,isRetry);
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }
   
    /// <summary>
    /// Sends a noop reply from the server
    /// </summary>
    public class DamNoopRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.Noop;
        /// <summary>
        /// Constructor used by callers supplying a fully constructed SDI header. Sets the
        /// andHasHeader flag in the subclass appropriately.
        /// </summary>
        public DamNoopRply(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamNoopRply() [constructor]

        /// <summary>
        /// Constructor used by callers supplying preexisting SdiMessage which they wish to
        /// piggyback a stand alone SDI reply header off of.
        /// </summary>
        public DamNoopRply(DamNoopRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            // The reply carries the same context value as the request.
            Hdr.UserContext = rqst.Hdr.UserContext;
        }// end DamNoopRply() [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer,isRetry);
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }

    /// <summary>
    /// DAM System Var List Add Request
    /// </summary>
    public class DamVarListAddRqst : SdiMessage
    {
        protected ushort m_FrameRateMultiplier;
        protected bool m_GetAttributes;
        protected int m_NumVars;
        protected ArrayList m_Tokens;

        public static SdiMsgType MsgType = SdiMsgType.DamVarListAdd;
        
        public DamVarListAddRqst()
            : base(0, true)
        {
            // The body starts with 8 bytes: frame rate multiplier (2), attribute bitfield (2), var
            // count (4). Each token adds 4 more.
            Hdr.MsgType = MsgType;
            // 2 bytes bitfield,2 bytes framerate, 4 numvars
            Hdr.MsgSize = SdiHeader.SizeOf+ 2 + 2 + 4;
            m_Tokens = new ArrayList();
        }// end DamVarListAddRqst() [constructor]
        
        /// <summary>
        /// Built from a received header. The token list is created by Read.
        /// </summary>
        public DamVarListAddRqst(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamVarListAddRqst() [constructor]

        public ushort FrameRateMultiplier
        {
            get { return m_FrameRateMultiplier; }
            set { m_FrameRateMultiplier = value; }
        }
        public bool GetAttributes
        {
            get { return m_GetAttributes; }
            set { m_GetAttributes = value; }
        }
        public int NumVars
        {
            get { return m_NumVars; }
            // NumVars is written as given and is not checked against the token count. AddVar keeps
            // the two in step.
            set { m_NumVars = value; }
        }

        public void AddVar(uint token)
        {
            m_Tokens.Add(token);
            Hdr.MsgSize += sizeof(uint);
            NumVars+=1;
        }
        public int NumTokens
        {
            get { return m_Tokens.Count; }
        }
        public uint GetToken(int index)
        {
            // Throws if index is outside the list. The stored items are uint.
            return (uint)m_Tokens[index];
        }
        public uint[] Tokens
        {
            get { return (uint[])m_Tokens.ToArray(typeof(uint)); }
        }

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            // Only bit 0 is used. A value of 1 asks for attributes.
            ushort writeAttributes = (ushort)(GetAttributes ? 1 : 0);
            
            if (HasSdiHeader)
            {
                // Recomputed from the tokens held. For example, 3 tokens give SizeOf + 8 + 12.
                Hdr.MsgSize = (uint)(SdiHeader.SizeOf + 2 + 2 + 4 + (NumTokens * sizeof(uint)));
                Hdr.Write(writer,isRetry);
            }
            
            // Wire order is frame rate multiplier, bitfield, var count, then tokens. Read expects
            // the same order.
            writer.Write(FrameRateMultiplier);
            writer.Write(writeAttributes);
            writer.Write(NumVars);
            for (int i=0;i < NumTokens;i++)
            {
                writer.Write(GetToken(i));
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
            FrameRateMultiplier = reader.ReadUInt16();
            ushort bitfield = reader.ReadUInt16();

            // Only bit 0 of the bitfield is kept.
            GetAttributes = (bitfield & 0x1) == 0x1;

            NumVars = reader.ReadInt32();

            // This guard keeps the unsigned subtraction below from wrapping into a huge token
            // count.
            if (Hdr.MsgSize < SdiHeader.SizeOf + 8)
            {
                throw new InvalidDataException("Message size is smaller than the var list header.");
            }
            // The token count comes from the message size, not from NumVars. SizeOf + 8 + 14 gives
            // 14/4 = 3 tokens, and the 2 spare bytes are not read.
            uint tokenBlockSize = Hdr.MsgSize - (SdiHeader.SizeOf + 8);
            tokenBlockSize /= sizeof(uint);
            m_Tokens = new ArrayList();
            for (int i=0;i < tokenBlockSize;i++)
            {
                m_Tokens.Add(reader.ReadUInt32());
            }
        }// end Read()
    }
    
    /// <summary>
    /// DAM System Var List Add Reply
    /// </summary>
    public class DamVarListAddRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamVarListAdd;
        
        public DamVarListAddRply(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamVarListAddRply() [constructor]
        
        public DamVarListAddRply(DamVarListAddRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            // The reply carries the same context value as the request.
            Hdr.UserContext = rqst.Hdr.UserContext;
        }// end DamVarListAddRply() [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer,isRetry);
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }

    /// <summary>
    /// DAM System Var List Delete Request
    /// </summary>
    public class DamVarListDeleteRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamVarListDelete;
        
        public DamVarListDeleteRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }// end DamVarListDeleteRqst() [constructor]
        
        public DamVarListDeleteRqst(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamVarListDeleteRqst() [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }
    
    /// <summary>
    /// DAM System Var List Delete Reply
    /// </summary>
    public class DamVarListDeleteRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamVarListDelete;
        
        public DamVarListDeleteRply(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamVarListDeleteRply() [constructor]
        
        public DamVarListDeleteRply(DamVarListDeleteRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }// end DamVarListDeleteRply() [constructor]

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer,isRetry);
            }
        }// end Write()
        public override void Read(IBinaryReader reader)
        {
        }// end Read()
    }

    /// <summary>
    /// The body is one byte block: a TimeSpec time stamp, then the vars packed back to back, each
    /// value optionally followed by 2 quality bytes. Var types are not stored in the data, so
    /// callers supply them.
    /// </summary>
    public class DamVarListDataMsg : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamVarListData;

        public static int NumQualityBytesPerVar = 2;
        
        /// <summary>
        /// A view onto the message's byte array at an offset. Reads and writes go straight into
        /// that shared array, so changes appear in the message Data.
        /// </summary>
        public class Var
        {
            byte[] m_MsgData;
            internal int m_Offset;
            int m_NumQualityBytes;
            DataType m_DataType;
            protected Object m_LastLiveValue;
            
            internal Var(DataType dt, int numQualityBytes, byte[] msgData, int offset)
            {
                m_DataType = dt;
                m_NumQualityBytes = numQualityBytes;
                m_MsgData = msgData;
                m_Offset = offset;
            }// end DamVarListData_Value()
            public int NumQualityBytes { 
                get {return m_NumQualityBytes;}
                set {m_NumQualityBytes = value;}
            }
            public int Offset    {
                get {return m_Offset;}
            }
            public int OffsetOfQuality
            {
                get 
                {
                    // Without quality bytes there is no quality field, which is signalled by -1.
                    if (NumQualityBytes <= 0)
                    {
                        return -1;
                    }
                    int valueSize = ValueNumBytes;
                    if (valueSize < 0)
                    {
                        return -1;
                    }
                    // Quality follows the value. A 4-byte value at offset 8 has its quality at 12.
                    return OffsetOfValue + valueSize;
                }
            }// end OffsetOfQuality()
            public int OffsetOfValue
            {
                get {return m_Offset;}
            }
            public ushort QualityWord
            {
                get
                {
                    // Out-of-range offsets read as 0 and writes are ignored, so a short buffer
                    // does not throw here. The field needs 2 bytes from OffsetOfQuality.
                    if (OffsetOfQuality < 0 || OffsetOfQuality > m_MsgData.Length-2)
                    {
                        return 0;
                    }
                    // BitConverter uses the machine's byte order.
                    return BitConverter.ToUInt16(m_MsgData,OffsetOfQuality);
                }
                set
                {
                    if (OffsetOfQuality < 0 || OffsetOfQuality > m_MsgData.Length - 2)
                    {
                        return;
                    }
                    byte[] bytes = BitConverter.GetBytes(value);
                    Buffer.BlockCopy(bytes, 0,
                                     m_MsgData, OffsetOfQuality, sizeof(ushort));
                }
            }
            public LiveQualityFlag Quality
            {
                get {return (LiveQualityFlag)QualityWord;}
                set {QualityWord = (ushort)value;}
            }
            public DataType DataType
            {
                get {return m_DataType;}
                set {m_DataType = value;}
            }
            public int ValueNumBytes
            {
                get
                {
                    return m_DataType.SizeOf();
                }
            }
            public static int TotalMsgBytes(DataType dType, bool hasAttributes)
            {
                // Attributes add 2 quality bytes per var. A type with no size contributes only
                // those bytes.
                int qualityBytes = hasAttributes?DamEgdListDataMsg.NumQualityBytesPerVar:0;
                int valueBytes = dType.SizeOf();
                if (valueBytes <= 0)
                {
                    return qualityBytes;
                }
                else
                {
                    // For example, a 4-byte value with attributes takes 6 bytes.
                    return valueBytes + qualityBytes; 
                }
            }// end TotalMsgBytes_Value()
            public int TotalNumBytes
            {
                get
                {
                    return TotalMsgBytes(m_DataType, NumQualityBytes > 0);
                }
            }
            public byte[] ValueBytes
            {
                get
                {
                    // Returns null for sizeless types or when there is no buffer. Otherwise it
                    // returns a copy, so changing the returned array leaves the message unchanged.
                    if (ValueNumBytes <= 0 || m_MsgData == null)
                    {
                        return null;
                    }
                    byte[] ret = new byte[ValueNumBytes];
                    int offset = OffsetOfValue;
                    if (offset >= 0)
                    {
                        Buffer.BlockCopy(m_MsgData, offset,
                                         ret, 0, ret.Length);
                    }
                    return ret;
                }
                set
                {
                    int offset = OffsetOfValue;
                    if (offset >= 0 && m_MsgData != null)
                    {
                        // Copies ValueNumBytes bytes from value, so value must be at least that
                        // long.
                        Buffer.BlockCopy(value, 0,
                                         m_MsgData, offset, ValueNumBytes);
                    }
                }
            }
            /// <summary>
            /// Gets the value of this DamVarListData_Var. The value is calculated from the start offset
            /// of the var value to the end of the var value, as calculated using DataType.SizeOf().
            /// May throw an exception if the value bytes read for calculation causes illegal value
            /// for the given DataType.
            /// </summary>
            public object GetValue()
            {
                if(m_LastLiveValue==null)
                    m_LastLiveValue = new object();
                m_LastLiveValue =
                    ObjectCopier.GetVarValue(
                        m_MsgData, ValueNumBytes,
                        OffsetOfValue, DataType,
                        0, 0,
                        ref m_LastLiveValue);
                return m_LastLiveValue;
            }
            /// <summary>
            /// Sets the value of this DamVarListData_Var. The value is written from the start offset
            /// of the var value. The number bytes written is calculated from DataType.SizeOf().
            /// </summary>
            /// <returns>true if successful, false otherwise</returns>
            public bool SetValue(object val)
            {
                return ObjectCopier.SetVarValue(m_MsgData, ValueNumBytes,
                    OffsetOfValue, DataType, 0, 0, val);
            }
        }

        /// <summary>
        /// Decides whether each var carries 2 quality bytes. It must match how the data was built,
        /// because the data itself does not record it.
        /// </summary>
        private bool m_HasAttributes;

        // Byte array containing all the values for all the vars in the list.
        // The time stamp is the first value in this array.
        protected byte[] m_Data = new byte[TimeSpec.NumBytes];

        /// <summary>
        /// Built from a received header. Data holds a zero-filled time stamp block until Read
        /// replaces it.
        /// </summary>
        public DamVarListDataMsg(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamVarListData() [constructor]

        private static int DataBlockSize(uint msgSize)
        {
            // Rejects sizes below the header and bodies too large for an int length. For example,
            // MsgSize = SizeOf + 20 yields 20.
            if (msgSize < SdiHeader.SizeOf || msgSize - SdiHeader.SizeOf > int.MaxValue)
            {
                throw new InvalidDataException("Message size is out of range.");
            }
            return (int)(msgSize - SdiHeader.SizeOf);
        }
        
        public DamVarListDataMsg(uint userContext, bool hasAttributes,
            byte[]rawDataWithNoSdiHeader )
            : base(0,true)
        {
            // A null block gives size 0 and null Data.
            if (rawDataWithNoSdiHeader == null)
            {
                Hdr.MsgSize = 0;
            }
            else
            {
                Hdr.MsgSize = (uint)(SdiHeader.SizeOf+rawDataWithNoSdiHeader.Length);
            }
            Hdr.MsgType = MsgType;
            Hdr.UserContext = userContext;
            m_Data = rawDataWithNoSdiHeader;
            HasAttributes = hasAttributes;
        }// end DamVarListData () [constructor]

        public bool HasAttributes
        {
            get { return m_HasAttributes; }
            set { m_HasAttributes = value; }
        }

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                // The size is recomputed from the data block, so replacing Data through the setter
                // keeps the header consistent.
                Hdr.MsgSize = (uint)(SdiHeader.SizeOf + m_Data.Length);
                Hdr.Write(writer,isRetry);
            }
            // Data is written whether or not a header was written.
            writer.Write(Data);
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
            int blockSize = DataBlockSize(Hdr.MsgSize);
            m_Data = reader.ReadByteArray(blockSize);
        }// end Read()

        public TimeSpec TimeStamp
        {
            get 
            {
                TimeSpec ts = new TimeSpec(0,0);
                // A missing or short block yields a zero time stamp instead of throwing. The
                // setter likewise ignores a short block.
                if (m_Data == null || m_Data.Length < TimeSpec.NumBytes)
                {
                    return ts;
                }
                ts.CopyFrom(m_Data, 0);
                return ts;
            }
            set 
            {
                if (m_Data != null && m_Data.Length >= TimeSpec.NumBytes)
                {
                    value.CopyTo(m_Data, 0);
                }
            }
        }
        public byte[] Data
        {
            get {return m_Data;}
            set {m_Data = value;}
        }

        public int StartingVarOffset
        {
            get 
            {
                // Vars start right after the time stamp.
                return TimeSpec.NumBytes;
            }
        }
        /// <summary>
        /// Gets the next Var in this message following the passed in Var. If the
        /// passed in Var is null then gets the first var in the list.
        /// </summary>
        public Var GetNextVar(DataType dt, Var previousVar)
        {
            // The passed-in Var is moved in place and returned, not copied. Callers that keep a
            // reference to it will see it change.
            if (previousVar == null)
            {
                int numQualityBytes = HasAttributes ?
                    NumQualityBytesPerVar : 0;
                previousVar = new Var(dt, numQualityBytes, Data,
                                      StartingVarOffset);
            }
            else
            {
                // The step uses the previous type's size before dt replaces it, so these two lines
                // must stay in this order. With attributes, a previous 4-byte value moves the
                // offset on by 6.
                previousVar.m_Offset = previousVar.Offset + previousVar.TotalNumBytes;
                previousVar.DataType = dt;
            }
            return previousVar;
        }

        /// <summary>
        /// Gets the var at the given offset in this message. The offset should start
        /// at a valid var offset in the Data. The dt passed to the var is used to calculate
        /// the NumValueBytes value.
        /// </summary>
        public Var GetVar(DataType dt, int msgOffset)
        {
            // Returns null for no data or an offset outside the block.
            if (Data == null || msgOffset < 0 || msgOffset >= Data.Length)
            {
                return null;
            }
            int numQualityBytes = HasAttributes ?
                NumQualityBytesPerVar : 0;
            return new Var(dt, numQualityBytes, Data, msgOffset);
        } // end GetVar() [overloaded]
    } // end DamVarListData

    /// <summary>
    /// DAM System Var List Add Request
    /// </summary>
    public class DamIONetEgdListAddRqst : SdiMessage
    {
        protected ushort m_FrameRateMultiplier;
        protected bool m_GetPrevote;
        protected uint m_ProducerID;
        protected ArrayList m_VarNames;

        public static SdiMsgType MsgType = SdiMsgType.DamIONetEGDListAdd;

        public DamIONetEgdListAddRqst()
            : base(0, true)
        {
            // The body starts with 12 bytes: frame rate multiplier (2), prevote bitfield (2),
            // producer ID (4), var count (4). Each name adds its UTF-8 bytes plus LpStrLen.
            Hdr.MsgType = MsgType;
            // 2 bytes bitfield,2 bytes framerate, 4 numvars, 4 producerid
            Hdr.MsgSize = SdiHeader.SizeOf + 2 + 2 + 4 + 4;
            m_VarNames = new ArrayList();
        }// end DamVarListAddRqst() [constructor]

        public DamIONetEgdListAddRqst(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamIONetEGDListAddRqst() [constructor]

        public ushort FrameRateMultiplier
        {
            get { return m_FrameRateMultiplier; }
            set { m_FrameRateMultiplier = value; }
        }
        public bool GetPrevote
        {
            get { return m_GetPrevote; }
            set { m_GetPrevote = value; }
        }
        public int NumVars
        {
            get { return m_VarNames.Count; }
        }
        public uint ProducerID
        {
            get { return m_ProducerID; }
            set { m_ProducerID = value; }
        }
        public void AddVar(string varName)
        {
            m_VarNames.Add(varName);
            Hdr.MsgSize += (uint)(Encoding.UTF8.GetByteCount(varName) + LpStrLen);
        }
        public string GetVarName(int index)
        {
            return (string)m_VarNames[index];
        }
        public string[] VarNames
        {
            get { return (string[])m_VarNames.ToArray(typeof(string)); }
        }


        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            ushort prevote = (ushort)(GetPrevote ? 1 : 0);

            if (HasSdiHeader)
            {
                // The size is rebuilt from the names held, the same sum AddVar accumulates. Names
                // "A" and "BC" add 1 + 2 + 2 * LpStrLen.
                Hdr.MsgSize = SdiHeader.SizeOf + 12;
                foreach (string name in m_VarNames)
                {
                    Hdr.MsgSize += (uint)(Encoding.UTF8.GetByteCount(name) + LpStrLen);
                }
                Hdr.Write(writer, isRetry);
            }

            // Wire order is frame rate multiplier, prevote, producer ID, count, then names. Read
            // follows the same order.
            writer.Write(FrameRateMultiplier);
            writer.Write(prevote);
            writer.Write(ProducerID);
            writer.Write(NumVars);
            for (int i = 0; i < NumVars; i++)
            {
                writer.WriteLpString(GetVarName(i));
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
            FrameRateMultiplier = reader.ReadUInt16();
            ushort bitfield = reader.ReadUInt16();

            // Only bit 0 carries the prevote flag.
            GetPrevote = (bitfield & 0x1) == 0x1;

            ProducerID = reader.ReadUInt32();
            int numVars = reader.ReadInt32();
            // A negative count is rejected before any names are read. Each name carries its own
            // length prefix, so no other size is needed.
            if (numVars < 0)
            {
                throw new InvalidDataException("Negative var count.");
            }
            m_VarNames = new ArrayList();
            for (int i = 0; i < numVars; i++)
            {
                m_VarNames.Add(reader.ReadLpString());
            }
        }// end Read()
    }

    /// <summary>
    /// DAM System Var List Add Reply
    /// </summary>
    public class DamIONetEgdListAddRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamIONetEGDListAdd;

        public DamIONetEgdListAddRply(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamVarListAddRply() [constructor]

        public DamIONetEgdListAddRply(DamIONetEgdListAddRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }// end DamVarListAddRply() [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }

    /// <summary>
    /// The body holds a TimeSpec time stamp, one entries-per-var byte, one invalid-list-flags byte,
    /// then the vars. Each var describes itself with 1 type byte, 2 health bytes and then the
    /// value, so the list can be walked without types supplied by the caller.
    /// </summary>
    public class DamEgdListDataMsg : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamEGDListData;

        public static int NumQualityBytesPerVar = 2;

        /// <summary>
        /// A view onto the shared message bytes at m_Offset. All reads and writes go directly to
        /// that array.
        /// </summary>
        public class Var
        {
            byte[] m_MsgData;
            internal int m_Offset;
            protected Object m_LastLiveValue;

            internal Var(byte[] msgData, int offset)
            {
                m_MsgData = msgData;
                m_Offset = offset;
            }// end DamVarListData_Value()
            public int Offset
            {
                get { return m_Offset; }
            }
            public int OffsetOfValue
            {
                get
                {
                    DataType dt = DataType;
                    // An unknown type byte has no value, which is reported as offset -1.
                    if (dt == DataType.UNDEFINED)
                    {
                        // Undefined/invalid var.
                        return -1;
                    }
                    else
                    {
                        // The value starts after the type byte and the 2 health bytes. A var at
                        // offset 20 has its value at 23.
                        return m_Offset + NumQualityBytesPerVar + sizeof(byte);
                    }
                }
            }
            public int DataTypeByte
            {
                get { return m_MsgData[m_Offset]; }
            }
            public ushort HealthWord
            {
                get 
                {
                    // Health sits at offset + 1, just after the type byte, in the machine's byte
                    // order.
                    return BitConverter.ToUInt16(m_MsgData, m_Offset + sizeof(byte));
                }
                set
                {
                    byte[] bytes = BitConverter.GetBytes(value);
                    Buffer.BlockCopy(bytes, 0,
                                     m_MsgData, m_Offset + sizeof(byte), sizeof(ushort));
                }
            }
            public VarHealthFlag Health
            {
                get { return (VarHealthFlag)HealthWord;}
                set { HealthWord = (ushort)value; }
            }
            public DataType DataType
            {
                get
                {
                    // A type byte that is not a defined DataType.Types value maps to UNDEFINED.
                    if( Enum.IsDefined(typeof(DataType.Types),
                        DataTypeByte) )
                    {
                        return (DataType)(DataType.Types)DataTypeByte;
                    }
                    else 
                    {
                        return DataType.UNDEFINED;
                    }
                }
                set
                {
                    if (value == DataType.UNDEFINED)
                    {
                        // Undefined.
                        m_MsgData[m_Offset] = 0xff;
                    }
                    else
                    {
                        m_MsgData[m_Offset] = (byte)value.TypeEnum;
                    }
                }
            }
            public int ValueNumBytes
            {
                get
                {
                    return DataType.SizeOf();
                }
            }
            /// <summary>
            /// For example, a 4-byte type takes 7 bytes in all, and an undefined one takes 3.
            /// </summary>
            public static int TotalMsgBytes(DataType dType)
            {
                int valueBytes = dType.SizeOf();
                if (valueBytes <= 0)
                {
                    // We're undefined/invalid. No value bytes, just 2 quality flag bytes
                    // and 1 data type byte.
                    return NumQualityBytesPerVar + sizeof(byte);
                }
                else
                {
                    // We've got value bytes, 2 quality flag bytes, and 1 data type byte.
                    return valueBytes + NumQualityBytesPerVar + sizeof(byte);
                }
            }// end TotalMsgBytes_Value()
            public int TotalNumBytes
            {
                get
                {
                    return TotalMsgBytes(DataType);
                }
            }
            public byte[] ValueBytes
            {
                get
                {
                    if (ValueNumBytes <= 0)
                    {
                        // Undefined/invalid, thus no value bytes.
                        return null;
                    }
                    else
                    {
                        byte[] ret = new byte[ValueNumBytes];
                        int offset = OffsetOfValue;
                        if (offset >= 0)
                        {
                            Buffer.BlockCopy(m_MsgData, offset,
                                             ret, 0, ret.Length);
                        }
                        return ret;
                    }
                }
                set
                {
                    int offset = OffsetOfValue;
                    int valBytes = ValueNumBytes;
                    // Writes are skipped for undefined types. The value must hold at least
                    // ValueNumBytes bytes.
                    if (offset >= 0 && valBytes > 0)
                    {
                        Buffer.BlockCopy(value, 0,
                                         m_MsgData, offset, ValueNumBytes);
                    }
                }
            }
            /// <summary>
            /// Gets the value of this DamVarListData_Var. The value is calculated from the start offset
            /// of the var value to the end of the var value, as calculated using DataType.SizeOf().
            /// May throw an exception if the value bytes read for calculation causes illegal value
            /// for the given DataType.
            /// </summary>
            public object GetValue()
            {
                if(m_LastLiveValue==null)
                    m_LastLiveValue = new object();
                m_LastLiveValue =
                    ObjectCopier.GetVarValue(
                        m_MsgData, ValueNumBytes,
                        OffsetOfValue, DataType,
                        0, 0,
                        ref m_LastLiveValue);
                return m_LastLiveValue;
            }
            /// <summary>
            /// Sets the value of this DamVarListData_Var. The value is written from the start offset
            /// of the var value. The number bytes written is calculated from DataType.SizeOf().
            /// </summary>
            /// <returns>true if successful, false otherwise</returns>
            public bool SetValue(object val)
            {
                return ObjectCopier.SetVarValue(m_MsgData, ValueNumBytes,
                    OffsetOfValue, DataType, 0, 0, val);
            }
        }

        // Byte array containing all the values for all the vars in the list.
        // The time stamp is the first value in this array.
        protected byte[] m_Data = new byte[TimeSpec.NumBytes];

        public DamEgdListDataMsg(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamEgdListDataMsg() [constructor]

        private static int DataBlockSize(uint msgSize)
        {
            if (msgSize < SdiHeader.SizeOf || msgSize - SdiHeader.SizeOf > int.MaxValue)
            {
                throw new InvalidDataException("Message size is out of range.");
            }
            return (int)(msgSize - SdiHeader.SizeOf);
        }

        public DamEgdListDataMsg(uint userContext,
            byte[] rawDataWithNoSdiHeader)
            : base(0, true)
        {
            // A null block gives size 0 and null Data.
            if (rawDataWithNoSdiHeader == null)
            {
                Hdr.MsgSize = 0;
            }
            else
            {
                Hdr.MsgSize = (uint)(SdiHeader.SizeOf + rawDataWithNoSdiHeader.Length);
            }
            Hdr.MsgType = MsgType;
            Hdr.UserContext = userContext;
            m_Data = rawDataWithNoSdiHeader;
        }// end DamEGDListDataMsg () [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.MsgSize = (uint)(SdiHeader.SizeOf + m_Data.Length);
                Hdr.Write(writer, isRetry);
            }
            writer.Write(Data);
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
            // The data block is everything after the header, checked as in DataBlockSize.
            int blockSize = DataBlockSize(Hdr.MsgSize);
            m_Data = reader.ReadByteArray(blockSize);
        }// end Read()

        public TimeSpec TimeStamp
        {
            get
            {
                TimeSpec ts = new TimeSpec(0, 0);
                if (m_Data == null || m_Data.Length < TimeSpec.NumBytes)
                {
                    return ts;
                }
                ts.CopyFrom(m_Data, 0);
                return ts;
            }
            set
            {
                if (m_Data != null && m_Data.Length >= TimeSpec.NumBytes)
                {
                    value.CopyTo(m_Data, 0);
                }
            }
        }
        /// <summary>
        /// Gets and sets the number of entries per var in Var documents. This allows to
        /// send a list that has people create variable arrays of more than 1.
        /// </summary>
        public byte NumEntriesPerVar
        {
            get
            {
                // Returns 0, and writes are ignored, when the block is too short to hold this byte
                // after the time stamp.
                if (m_Data == null || m_Data.Length < TimeSpec.NumBytes + sizeof(byte))
                {
                    return 0;
                }
                return m_Data[TimeSpec.NumBytes];
            }
            set
            {
                if (m_Data == null || m_Data.Length < TimeSpec.NumBytes + sizeof(byte))
                {
                    return;
                }
                m_Data[TimeSpec.NumBytes] = value;
            }
        }
        /// <summary>
        /// This is the second byte after the time stamp, with the same short-block rule as
        /// NumEntriesPerVar.
        /// </summary>
        public byte InvalidListFlags
        {
            get
            {
                if (m_Data == null || m_Data.Length < TimeSpec.NumBytes + 2*sizeof(byte))
                {
                    return 0;
                }
                return m_Data[TimeSpec.NumBytes + sizeof(byte)];
            }
            set
            {
                if (m_Data == null || m_Data.Length < TimeSpec.NumBytes + 2 * sizeof(byte))
                {
                    return;
                }
                m_Data[TimeSpec.NumBytes + sizeof(byte)] = value;
            }
        }
        public byte[] Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public int StartingVarOffset
        {
            get
            {
                // Vars start after the time stamp and the two list bytes.
                return TimeSpec.NumBytes + 2 * sizeof(byte);
            }
        }
        /// <summary>
        /// Gets the next Var in this message following the passed in Var. If the
        /// passed in Var is null then gets the first var in the list.
        /// </summary>
        public Var GetNextVar(Var previousVar)
        {
            if (m_Data == null)
            {
                return null;
            }
            // The passed-in Var is advanced in place and returned, not copied.
            if (previousVar == null)
            {
                previousVar = new Var(m_Data, StartingVarOffset);
            }
            else
            {
                // The step size comes from the type byte at the current offset, so an undefined
                // var still advances by 3.
                previousVar.m_Offset += previousVar.TotalNumBytes;
            }
            // Null marks the end of the list once the offset reaches the end of the block.
            if (m_Data == null || previousVar.Offset >= m_Data.Length)
            {
                return null;
            }
            else
            {
                return previousVar;
            }
        }

        /// <summary>
        /// Gets the var at the given offset in this message. The offset should start
        /// at a valid var offset in the Data.
        /// </summary>
        public Var GetVar(int msgOffset)
        {
            // Returns null for no data or an offset at or past the end of the block.
            if (m_Data == null || msgOffset >= m_Data.Length)
            {
                return null;
            }
            return new Var(m_Data, msgOffset);
        } // end GetVar() [overloaded]
    } // end DamEGDListData

    /// <summary>
    /// DAM System Var List Delete Request
    /// </summary>
    public class DamIONetEgdListDeleteRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamIONetEGDListDelete;

        public DamIONetEgdListDeleteRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }// end DamEGDListDeleteRqst() [constructor]

        public DamIONetEgdListDeleteRqst(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamEGDListDeleteRqst() [constructor]

        /// <summary>
        /// Header only. With no header, nothing is written.
        /// </summary>
        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }

    /// <summary>
    /// DAM System Var List Delete Reply
    /// </summary>
    public class DamIONetEgdListDeleteRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamIONetEGDListDelete;

        public DamIONetEgdListDeleteRply(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamEGDListDeleteRply() [constructor]

        public DamIONetEgdListDeleteRply(DamIONetEgdListDeleteRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            // The reply carries the same context value as the request.
            Hdr.UserContext = rqst.Hdr.UserContext;
        }// end DamEGDListDeleteRply() [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }
    
    /// <summary>
    /// DAM EGD List Add Request
    /// </summary>
    public class DamEgdListAddRqst : SdiMessage
    {
        protected ushort m_FrameRateMultiplier;
        protected uint m_ProducerID;
        protected ArrayList m_VarNames;

        public static SdiMsgType MsgType = SdiMsgType.DamEGDListAdd;

        public DamEgdListAddRqst()
            : base(0, true)
        {
            // Unlike the IONet request, no initial size is set here. Write recomputes it when a
            // header is present.
            Hdr.MsgType = MsgType;
            m_VarNames = new ArrayList();
        }// end DamEgdListAddRqst() [constructor]

        public DamEgdListAddRqst(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamEGDListAddRqst() [constructor]

        public ushort FrameRateMultiplier
        {
            get { return m_FrameRateMultiplier; }
            set { m_FrameRateMultiplier = value; }
        }
        public int NumVars
        {
            get { return m_VarNames.Count; }
        }
        public uint ProducerID
        {
            get { return m_ProducerID; }
            set { m_ProducerID = value; }
        }
        public void AddVar(string varName)
        {
            m_VarNames.Add(varName);
            // Each name adds its UTF-8 bytes plus LpStrLen.
            Hdr.MsgSize += (uint)(Encoding.UTF8.GetByteCount(varName) + LpStrLen);
        }
        public string GetVarName(int index)
        {
            return (string)m_VarNames[index];
        }
        public string[] VarNames
        {
            get { return (string[])m_VarNames.ToArray(typeof(string)); }
        }

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                // The body starts with 10 bytes: frame rate multiplier (2), producer ID (4), var
                // count (4). There is no prevote field in this message.
                Hdr.MsgSize = SdiHeader.SizeOf + 10;
                foreach (string name in m_VarNames)
                {
                    Hdr.MsgSize += (uint)(Encoding.UTF8.GetByteCount(name) + LpStrLen);
                }
                Hdr.Write(writer, isRetry);
            }

            writer.Write(FrameRateMultiplier);
            writer.Write(ProducerID);
            writer.Write(NumVars);
            for (int i = 0; i < NumVars; i++)
            {
                writer.WriteLpString(GetVarName(i));
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
            FrameRateMultiplier = reader.ReadUInt16();
            ProducerID = reader.ReadUInt32();
            int numVars = reader.ReadInt32();
            // A negative count is rejected before any names are read.
            if (numVars < 0)
            {
                throw new InvalidDataException("Negative var count.");
            }
            m_VarNames = new ArrayList();
            for (int i = 0; i < numVars; i++)
            {
                m_VarNames.Add(reader.ReadLpString());
            }
        }// end Read()
    }

    /// <summary>
    /// DAM System Var List Add Reply
    /// </summary>
    public class DamEgdListAddRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamEGDListAdd;

        public DamEgdListAddRply(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamEGDListAddRply() [constructor]

        public DamEgdListAddRply(DamEgdListAddRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }// end DamEgdListAddRply() [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }

    /// <summary>
    /// DAM System Var List Delete Request
    /// </summary>
    public class DamEgdListDeleteRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamEGDListDelete;

        public DamEgdListDeleteRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }// end DamEGDListDeleteRqst() [constructor]

        public DamEgdListDeleteRqst(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamEGDListDeleteRqst() [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }

    /// <summary>
    /// DAM System Var List Delete Reply
    /// </summary>
    public class DamEgdListDeleteRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamEGDListDelete;

        public DamEgdListDeleteRply(SdiHeader hdr)
            : base(hdr)
        {
        }// end DamEGDListDeleteRply() [constructor]

        public DamEgdListDeleteRply(DamEgdListDeleteRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }// end DamEGDListDeleteRply() [constructor]

        override public void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }// end Write()
        override public void Read(IBinaryReader reader)
        {
        }// end Read()
    }
} // end namespace QuataTro.Sdi
