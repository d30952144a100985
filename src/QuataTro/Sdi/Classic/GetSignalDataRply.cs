/*
 * Builds and parses the reply to a signal-data request, which carries four text fields after the
 * system header, each in a fixed-width string slot.
 */
namespace QuataTro.Sdi.Classic
{
    using QuataTro.Util;

    public class GetSignalDataRply : SysResp
    {
        public static SysCmdType MsgType = SysCmdType.GET_SIGNAL_DATA;
        protected string m_Name;
        protected string m_FuncDescr;
        protected string m_ElemSheet;
        protected string m_OwnerID;

        public GetSignalDataRply()
        {
            // Stamps the command into the header so every serialized reply is tagged as a
            // signal-data reply.
            SysHdr.Cmd = MsgType;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string FuncDescr
        {
            get { return m_FuncDescr; }
            set { m_FuncDescr = value; }
        }

        public string ElemSheet
        {
            get { return m_ElemSheet; }
            set { m_ElemSheet = value; }
        }

        public string OwnerID
        {
            get { return m_OwnerID; }
            set { m_OwnerID = value; }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // 100 is the sum of the four field widths below (40 + 50 + 5 + 5); changing any width
            // means changing this size and the one checked in Read.
            SysHdr.SetMsgSize(100);
            SysHdr.Write(writer, isRetry);

            writer.WriteZString(Name, 40);
            writer.WriteZString(FuncDescr, 50);
            writer.WriteZString(ElemSheet, 5);
            writer.WriteZString(OwnerID, 5);
        }

        public override void Read(IBinaryReader reader)
        {
            ReadSysHeader(reader);

            // When the size check fails the fields are left untouched, so a fresh object keeps
            // null strings.
            if (!VerifyExpectedData(100, reader))
                return;

            // Field order and widths must mirror Write exactly, or every later field is read from
            // the wrong offset.
            Name = reader.ReadZString(40);
            FuncDescr = reader.ReadZString(50);
            ElemSheet = reader.ReadZString(5);
            OwnerID = reader.ReadZString(5);
        }
    } //GetSignalDataRply

}
