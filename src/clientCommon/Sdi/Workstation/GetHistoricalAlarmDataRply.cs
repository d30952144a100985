/*
 * Carries one unit of historical alarm data back to the requester: a detail-data or summary block
 * of raw bytes, or a status message whose layout depends on its status type. Write switches on the
 * message type, and for status messages also on the status type, to set Hdr.MsgSize, write the
 * full header and then the matching fields. Read reads the 16-bit type first and branches the same
 * way. Clear resets every field and runs at the start of Read and of both WriteStatusMessage
 * helpers, so no value from an earlier message carries into the next.
 */
using System;

namespace QuataTro.Sdi.Workstation
{
    using QuataTro.Util;

    public class GetHistoricalAlarmDataRply : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.GetHistoricalAlarmData;

        #region Members

        // Description:
        //   Alarm Message Types.
        public enum AlarmMsgTypes
        {
            Undefined         = 0,
            AlarmDetailData   = 1,
            StatusMessage     = 2,
            AlarmSummary      = 3,
        }

        // Description:
        //   Status Message Types.
        public enum AlarmStatusMsgTypes
        {
            NoStatusMsg              = 0,

            AlarmPCodeNotFound       = 1,
            EndOfAlarmData           = 2,
            AlarmDataQty             = 3,
            AlarmDataFileCount       = 4,
            AlarmFileName            = 5,
            BadAlarmDataFileCount    = 6,
            AlarmProcessingStatus    = 7,
            AlarmKeepAlive           = 8,
            AlarmQtyClamped          = 9,
        }

        /// <summary>
        /// m_Type selects the wire layout. m_DataMsg holds the raw bytes for detail data, summaries
        /// and processing status. m_DataMsgstr holds the text of the other status messages.
        /// </summary>
        private AlarmMsgTypes      m_Type;
        private byte[]             m_DataMsg;
        private string             m_DataMsgstr;

        private AlarmStatusMsgTypes m_AlarmStatusMsgType;
        /// <summary>
        /// m_Parm1 is sent only with the status types that carry an integer, and m_Parm1str only
        /// with AlarmFileName.
        /// </summary>
        private int                m_Parm1;
        private string             m_Parm1str;

        #endregion // Members

        #region Constructors

        public GetHistoricalAlarmDataRply(WorkstationSdiHeader wkstnHeader)
                :
            base(wkstnHeader)
        {
        }
        public GetHistoricalAlarmDataRply(GetHistoricalAlarmDataRqst rqst)
                :
            base(rqst)
        {
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Strings are reset to empty rather than null, so a later Write can count and write them
        /// as they are. m_DataMsg goes back to null and must be set again before any binary layout
        /// is written.
        /// </summary>
        private void Clear()
        {
            m_Type = AlarmMsgTypes.Undefined;
            m_DataMsg = null;
            m_DataMsgstr = "";
            m_AlarmStatusMsgType = AlarmStatusMsgTypes.NoStatusMsg;
            m_Parm1 = 0;
            m_Parm1str = "";
        }
        #endregion // Methods

       #region Accessors

       public AlarmMsgTypes Type
       {
           set { m_Type = value; }
           get { return m_Type;  }
       }
       public byte [] DataMsg
       {
           set { m_DataMsg = value; }
           get { return m_DataMsg;  }
       }

       public String StatusMsg
       {
           set { m_DataMsgstr = value; }
           get { return m_DataMsgstr;  }
       }

       public AlarmStatusMsgTypes AlarmStatusMsgType
       {
           set { m_AlarmStatusMsgType = value; }
           get { return m_AlarmStatusMsgType; }
       }

       public int Parm1
       {
           set { m_Parm1 = value; }
           get { return m_Parm1; }
       }

       public String Parm1str
       {
           set { m_Parm1str = value; }
           get { return m_Parm1str; }
       }

       /// <summary>
       /// Sends a status message with an integer parameter in one call: clear, fill the fields,
       /// then Write with isRetry false. Use it with the status types Write groups with an integer.
       /// With AlarmFileName, the empty Parm1str left by Clear is sent and parm1 is not.
       /// </summary>
       public void WriteStatusMessageInt(IBinaryWriter writer,
                                         string msg,
                                         AlarmStatusMsgTypes msgtype,
                                         int parm1)
       {
           Clear();

           m_Type = AlarmMsgTypes.StatusMessage;
           m_DataMsgstr = msg;
           m_AlarmStatusMsgType = msgtype;
           m_Parm1 = parm1;

           Write(writer, false);
       }

       /// <summary>
       /// Works like WriteStatusMessageInt but for AlarmFileName, whose parameter is a string. With
       /// a status type that carries an integer, Parm1 stays 0 from Clear and parm1 is not sent.
       /// </summary>
       public void WriteStatusMessageStr(IBinaryWriter writer,
                                         string msg,
                                         AlarmStatusMsgTypes msgtype,
                                         string parm1)
       {
           Clear();

           m_Type = AlarmMsgTypes.StatusMessage;
           m_DataMsgstr = msg;
           m_AlarmStatusMsgType = msgtype;
           m_Parm1str = parm1;

           Write(writer, false);
    }
    #endregion

        #region Methods

        public override void Write(IBinaryWriter writer,
                                   bool isRetry)
        {
            // If the type is Undefined or not a named member, no case matches and nothing is
            // written, not even the header.
            switch (m_Type)
            {
                case AlarmMsgTypes.StatusMessage:
                    {
                        // NoStatusMsg, or a status type with no case here, also writes nothing at
                        // all.
                        switch (m_AlarmStatusMsgType)
                        {
                            case AlarmStatusMsgTypes.AlarmPCodeNotFound:
                            case AlarmStatusMsgTypes.EndOfAlarmData:
                            case AlarmStatusMsgTypes.AlarmDataQty:
                            case AlarmStatusMsgTypes.AlarmDataFileCount:
                            case AlarmStatusMsgTypes.BadAlarmDataFileCount:
                            case AlarmStatusMsgTypes.AlarmKeepAlive:
                            case AlarmStatusMsgTypes.AlarmQtyClamped:
                            {
                                
                                // The layout is two ushorts (type and status type), the Int32
                                // parameter, then the length-prefixed text. Example:
                                // EndOfAlarmData with the text "done" gives SizeOf + 4 + 4 + 4 +
                                // LpStrLen.
                                Hdr.MsgSize = WorkstationSdiHeader.SizeOf
                                   + 4/*m_Type/m_AlarmStatusMsgType*/
                                   + 4/*m_Parm1*/
                                   +
                                   (uint)(System.Text.Encoding.UTF8.GetByteCount(m_DataMsgstr) + /*m_DataMsgstr*/
                                           SdiMessage.LpStrLen);

                                WriteFullHeader(writer, isRetry);

                                writer.Write((ushort)m_Type);
                                writer.Write((ushort)m_AlarmStatusMsgType);

                                writer.Write(m_Parm1);
                                writer.WriteLpString(m_DataMsgstr);
                            }
                            break;
                            case AlarmStatusMsgTypes.AlarmFileName:
                            {
                                // This layout has no integer: the two ushorts, then two
                                // length-prefixed strings. Example: the file name "a.dat" with
                                // empty text gives SizeOf + 4 + (5 + LpStrLen) + (0 + LpStrLen).
                                Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
                                   4/*m_Type/m_AlarmStatusMsgType*/ +
                                   (uint)(System.Text.Encoding.UTF8.GetByteCount(m_DataMsgstr) + /*m_DataMsgstr*/
                                           SdiMessage.LpStrLen) +
                                   (uint)(System.Text.Encoding.UTF8.GetByteCount(m_Parm1str) + /*m_Parm1str*/
                                           SdiMessage.LpStrLen);

                                WriteFullHeader(writer, isRetry);

                                writer.Write((ushort)m_Type);
                                writer.Write((ushort)m_AlarmStatusMsgType);

                                // The file name goes before the text, and Read takes them in the
                                // same order.
                                writer.WriteLpString(m_Parm1str);
                                writer.WriteLpString(m_DataMsgstr);
                            }
                            break;
                            case AlarmStatusMsgTypes.AlarmProcessingStatus:
                            {
                                    // The binary status payload is the two ushorts, an Int32 byte
                                    // count, then the bytes, so m_DataMsg must be set. Example: 6
                                    // bytes give SizeOf + 4 + 4 + 6 = SizeOf + 14.
                                    Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
                                        (uint)(4/*m_Type/m_AlarmStatusMsgType*/ + 4/*m_DataMsg.Length*/ 
                                        + m_DataMsg.Length/*m_DataMsg*/);

                                    WriteFullHeader(writer, isRetry);
                        
                                    writer.Write((ushort)m_Type);
                                    writer.Write((ushort)m_AlarmStatusMsgType);

                                    writer.Write(m_DataMsg.Length);
                                    writer.Write(m_DataMsg, 0, m_DataMsg.Length);
                            }
                            break;
                        } // switch (m_AlarmStatusMsgType)
                    }
                    break;
                case AlarmMsgTypes.AlarmDetailData:
                {
                    // Data blocks send only the 2-byte type, with no status type, then the Int32
                    // length and the bytes. Example: a 10-byte block gives SizeOf + 2 + 4 + 10 =
                    // SizeOf + 16.
                    Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
                        2/*m_Type*/ + 
                        4/*m_DataMsg.Length*/ +
                        (uint)m_DataMsg.Length/*m_DataMsg*/;

                    WriteFullHeader(writer, isRetry);
                        
                    writer.Write((ushort)m_Type);
                    
                    writer.Write(m_DataMsg.Length);
                    writer.Write(m_DataMsg, 0, m_DataMsg.Length);
                }
                break;
                case AlarmMsgTypes.AlarmSummary:
                {
                    // Same layout and size rule as AlarmDetailData; only the type value differs.
                    Hdr.MsgSize = WorkstationSdiHeader.SizeOf +
                        2/* m_Type */ + 
                        4/* m_DataMsg.Length*/ +
                        (uint)m_DataMsg.Length/*m_DataMsg*/;

                    WriteFullHeader(writer, isRetry);
                        
                    writer.Write((ushort)m_Type);
                    
                    writer.Write(m_DataMsg.Length);
                    writer.Write(m_DataMsg, 0, m_DataMsg.Length);
                }
                break;
            }
        }
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            // Clearing first means fields this layout does not read stay at their defaults instead
            // of keeping values from an earlier message.
            Clear();

            int nBytes = 0;

            // An unknown type value matches no case, so only these two bytes are read and the
            // message stays cleared.
            m_Type = (AlarmMsgTypes)reader.ReadUInt16();
            switch (m_Type)
            {
                case AlarmMsgTypes.StatusMessage:
                {
                    // The status type is read only for status messages. This matches Write, where
                    // data blocks carry no status type.
                    m_AlarmStatusMsgType = (AlarmStatusMsgTypes)reader.ReadUInt16();
                    switch (m_AlarmStatusMsgType)
                    {
                        case AlarmStatusMsgTypes.AlarmPCodeNotFound:
                        case AlarmStatusMsgTypes.EndOfAlarmData:
                        case AlarmStatusMsgTypes.AlarmDataQty:
                        case AlarmStatusMsgTypes.AlarmDataFileCount:
                        case AlarmStatusMsgTypes.BadAlarmDataFileCount:
                        case AlarmStatusMsgTypes.AlarmKeepAlive:
                        case AlarmStatusMsgTypes.AlarmQtyClamped:
                            {
                                m_Parm1 = reader.ReadInt32();
                                m_DataMsgstr = reader.ReadLpString();
                            }
                            break;
                        case AlarmStatusMsgTypes.AlarmFileName:
                            {
                                m_Parm1str = reader.ReadLpString();
                                m_DataMsgstr = reader.ReadLpString();
                            }
                            break;
                        case AlarmStatusMsgTypes.AlarmProcessingStatus:
                        {
                            // The Int32 count tells ReadByteArray how many payload bytes follow.
                            nBytes = reader.ReadInt32();

                            m_DataMsg = reader.ReadByteArray(nBytes);
                        }
                        break;
                    }
                }
                break;
                case AlarmMsgTypes.AlarmDetailData:
                {
                    nBytes = reader.ReadInt32();

                    m_DataMsg = reader.ReadByteArray(nBytes);
                }
                break;
                case AlarmMsgTypes.AlarmSummary:
                {
                    nBytes = reader.ReadInt32();

                    m_DataMsg = reader.ReadByteArray(nBytes);
                }
                break;
            }
        }
        #endregion // Methods
    }
}
