/*
 * Defines two Sdi request/reply pairs: DdrLoadExec, whose reply carries an int status, and
 * GetDdrRev, whose reply carries three uint revisions. The requests have no body and send only
 * their header. The replies write a fixed-size body after the header, and Read takes it back in
 * the same order with the reader already at the body.
 */
using QuataTro.Util;

namespace QuataTro.Sdi
{
    public class DdrLoadExecRqst : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.DdrLoadExec;

        public DdrLoadExecRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public DdrLoadExecRqst(SdiHeader hdr)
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
    public class DdrLoadExecRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.DdrLoadExec;
        protected int m_Status;

        public DdrLoadExecRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Unlike GetDdrRevRply, the base gets 0 here, and Write sets the header size itself.
        /// </summary>
        public DdrLoadExecRply(DdrLoadExecRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public int Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                // Assigned on every Write, retries included, to the header plus the 4-byte Status.
                // Because it is an assignment rather than +=, repeating it cannot inflate the
                // size.
                Hdr.MsgSize = SdiHeader.SizeOf + 4;
                Hdr.Write(writer, isRetry);
            }
            writer.Write(Status);
        }
        public override void Read(IBinaryReader reader)
        {
            Status = reader.ReadInt32();
        }
    }

    public class GetDdrRevRqst : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetDdrRev;
        public GetDdrRevRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }
        public GetDdrRevRqst(SdiHeader hdr)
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
    public class GetDdrRevRply : SdiMessage
    {
        new public static SdiMsgType MsgType = SdiMsgType.GetDdrRev;
        protected uint m_RunningRev;
        protected uint m_ActiveRev;
        protected uint m_BackupRev;

        public GetDdrRevRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// The 12 passed to the base equals the three 4-byte revisions Write emits, so Write leaves
        /// the header size alone.
        /// </summary>
        public GetDdrRevRply(GetDdrRevRqst rqst)
            : base(12,true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public uint RunningRev
        {
            get { return m_RunningRev; }
            set { m_RunningRev = value; }
        }

        public uint ActiveRev
        {
            get { return m_ActiveRev; }
            set { m_ActiveRev = value; }
        }

        public uint BackupRev
        {
            get { return m_BackupRev; }
            set { m_BackupRev = value; }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
            // The order RunningRev, ActiveRev, BackupRev is the wire layout and must match Read.
            writer.Write(RunningRev);
            writer.Write(ActiveRev);
            writer.Write(BackupRev);
        }
        public override void Read(IBinaryReader reader)
        {
            RunningRev = reader.ReadUInt32();
            ActiveRev = reader.ReadUInt32();
            BackupRev = reader.ReadUInt32();
        }
    }
}
