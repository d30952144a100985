using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using QuataTro.Automation;
using QuataTro.Sdi.Workstation;
using QuataTro.Util;
using Xunit;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// The other workstation messages: the client asks, the server reads and answers, the client reads the answer.
    /// </summary>
    public class WorkstationTests
    {
        private const uint Ctx = 0xC0FFEE01;
        private const string Xml = "<Vars><V n=\"Größe\" t=\"2024-02-29 13:14:15\"/></Vars>";
        private static readonly byte[] Data = new byte[] { 0, 1, 0xFE, 0xFF, 7 };

        /// <summary>A status of the caller's, handed in as component and as network.</summary>
        private class Status : IComponentStatus, INetworkStatusEx
        {
            private string m_Name;

            public Status(string name)
            {
                m_Name = name;
            }

            public string Name
            {
                get { return m_Name; }
            }

            public string NetworkName
            {
                get { return m_Name; }
            }
        }

        private static T Ask<T>(T msg) where T : SdiMessage
        {
            msg.Hdr.UserContext = Ctx;
            return msg;
        }

        private static T Pass<T>(SdiMessage sent, WorkstationSdiMsgType type) where T : WorkstationSdiMessage
        {
            return Receive<T>(Wire.Bytes(sent), type);
        }

        /// <summary>Reads the bytes as the receiver does, through the class's (WorkstationSdiHeader) constructor.</summary>
        private static T Receive<T>(byte[] bytes, WorkstationSdiMsgType type) where T : WorkstationSdiMessage
        {
            WorkstationSdiHeader wh;
            IBinaryReader reader = Wire.OpenWorkstation(bytes, out wh);
            Assert.Equal(SdiMsgType.WorkstationMessage, wh.Hdr.MsgType);
            Assert.Equal((uint)bytes.Length, wh.Hdr.MsgSize);
            Assert.Equal(type, wh.WorkstationSdiMsgType);
            Assert.Equal(Ctx, wh.Hdr.UserContext);
            T got = (T)Activator.CreateInstance(typeof(T), wh);
            got.Read(reader);
            Assert.Equal(bytes.Length, reader.BytesRead);
            return got;
        }

        /// <summary>A message laid out by the test as a peer sends it.</summary>
        private static byte[] Peer(WorkstationSdiMsgType type, Action<IBinaryWriter> payload)
        {
            byte[] body = Wire.Build(payload);
            return Wire.Build(delegate(IBinaryWriter w)
            {
                SdiHeader hdr = new SdiHeader();
                hdr.MsgType = SdiMsgType.WorkstationMessage;
                hdr.MsgSize = WorkstationSdiHeader.SizeOf + (uint)body.Length;
                hdr.UserContext = Ctx;
                hdr.Write(w, false);
                w.Write((int)type);
                w.Write(body);
            });
        }

        private static StringCollection Strings(params string[] items)
        {
            StringCollection list = new StringCollection();
            list.AddRange(items);
            return list;
        }

        private static string[] Items(StringCollection list)
        {
            string[] items = new string[list.Count];
            list.CopyTo(items, 0);
            return items;
        }

        [Fact]
        public void ComputerInfo()
        {
            WorkstationSdiMsgType t = WorkstationSdiMsgType.GetComputerInfo;
            GetComputerInfoRply rply = new GetComputerInfoRply(Pass<GetComputerInfoRqst>(Ask(new GetComputerInfoRqst()), t));
            rply.MachineName = "Wärk-1";
            Assert.Equal("Wärk-1", Pass<GetComputerInfoRply>(rply, t).MachineName);
        }

        [Fact]
        public void CareaboutDeviceList()
        {
            WorkstationSdiMsgType t = WorkstationSdiMsgType.GetCareAboutDeviceList;
            GetCareaboutDeviceListRply rply =
                new GetCareaboutDeviceListRply(Pass<GetCareaboutDeviceListRqst>(Ask(new GetCareaboutDeviceListRqst()), t));
            rply.CareaboutDeviceList = Strings("PLC1", "Gerät 2");
            Assert.Equal(new string[] { "PLC1", "Gerät 2" }, Items(Pass<GetCareaboutDeviceListRply>(rply, t).CareaboutDeviceList));
        }

        [Fact]
        public void XmlSymbolTableAndPCodes()
        {
            WorkstationSdiMsgType t = WorkstationSdiMsgType.GetXMLMasterSymbolTable;
            GetXMLMasterSymbolTableRply sym =
                new GetXMLMasterSymbolTableRply(Pass<GetXMLMasterSymbolTableRqst>(Ask(new GetXMLMasterSymbolTableRqst()), t));
            sym.XMLMasterSymbolTable = Xml;
            Assert.Equal(Xml, Pass<GetXMLMasterSymbolTableRply>(sym, t).XMLMasterSymbolTable);

            t = WorkstationSdiMsgType.GetXMLAlarmConfigPCode;
            GetXMLAlarmConfigPCodeRply alarm =
                new GetXMLAlarmConfigPCodeRply(Pass<GetXMLAlarmConfigPCodeRqst>(Ask(new GetXMLAlarmConfigPCodeRqst()), t));
            alarm.XMLAlarmConfigPCode = Xml;
            Assert.Equal(Xml, Pass<GetXMLAlarmConfigPCodeRply>(alarm, t).XMLAlarmConfigPCode);

            t = WorkstationSdiMsgType.GetXMLWorkstationDeviceConfigPCode;
            GetXMLWorkstationDeviceConfigPCodeRply dev = new GetXMLWorkstationDeviceConfigPCodeRply(
                Pass<GetXMLWorkstationDeviceConfigPCodeRqst>(Ask(new GetXMLWorkstationDeviceConfigPCodeRqst()), t));
            dev.XMLWorkstationDeviceConfigPCode = Xml;
            Assert.Equal(Xml, Pass<GetXMLWorkstationDeviceConfigPCodeRply>(dev, t).XMLWorkstationDeviceConfigPCode);
        }

        [Fact]
        public void HistoricalAlarmData()
        {
            WorkstationSdiMsgType t = WorkstationSdiMsgType.GetHistoricalAlarmData;
            GetHistoricalAlarmDataRqst ask = Ask(new GetHistoricalAlarmDataRqst());
            ask.XMLAlarmFilter = "<Filter LastDate=\"2024-02-29 13:14:15\"/>";
            byte[] bytes = Wire.Bytes(ask);
            Assert.Equal(ask.XMLAlarmFilter.Length, BitConverter.ToInt32(bytes, 16));
            GetHistoricalAlarmDataRqst rqst = Receive<GetHistoricalAlarmDataRqst>(bytes, t);
            Assert.Equal(ask.XMLAlarmFilter, rqst.XMLAlarmFilter);

            GetHistoricalAlarmDataRply rply = new GetHistoricalAlarmDataRply(rqst);
            bytes = Wire.Build(delegate(IBinaryWriter w)
            {
                rply.WriteStatusMessageInt(w, "Menge", GetHistoricalAlarmDataRply.AlarmStatusMsgTypes.AlarmDataQty, 42);
            });
            GetHistoricalAlarmDataRply got = Receive<GetHistoricalAlarmDataRply>(bytes, t);
            Assert.Equal(GetHistoricalAlarmDataRply.AlarmMsgTypes.StatusMessage, got.Type);
            Assert.Equal(GetHistoricalAlarmDataRply.AlarmStatusMsgTypes.AlarmDataQty, got.AlarmStatusMsgType);
            Assert.Equal(42, got.Parm1);
            Assert.Equal("Menge", got.StatusMsg);

            rply.DataMsg = Data;
            rply.Type = GetHistoricalAlarmDataRply.AlarmMsgTypes.AlarmDetailData;
            Assert.Equal(Data, Pass<GetHistoricalAlarmDataRply>(rply, t).DataMsg);
            rply.Type = GetHistoricalAlarmDataRply.AlarmMsgTypes.AlarmSummary;
            got = Pass<GetHistoricalAlarmDataRply>(rply, t);
            Assert.Equal(GetHistoricalAlarmDataRply.AlarmMsgTypes.AlarmSummary, got.Type);
            Assert.Equal(Data, got.DataMsg);
        }

        [Fact]
        public void HistoricalAlarmFileNameAndProcessingStatus()
        {
            WorkstationSdiMsgType t = WorkstationSdiMsgType.GetHistoricalAlarmData;
            GetHistoricalAlarmDataRply rply = new GetHistoricalAlarmDataRply(Ask(new GetHistoricalAlarmDataRqst()));
            byte[] bytes = Wire.Build(delegate(IBinaryWriter w)
            {
                rply.WriteStatusMessageStr(w, "Datei", GetHistoricalAlarmDataRply.AlarmStatusMsgTypes.AlarmFileName, "alarms_ä.dat");
            });
            GetHistoricalAlarmDataRply got = Receive<GetHistoricalAlarmDataRply>(bytes, t);
            Assert.Equal("alarms_ä.dat", got.Parm1str);
            Assert.Equal("Datei", got.StatusMsg);

            rply.AlarmStatusMsgType = GetHistoricalAlarmDataRply.AlarmStatusMsgTypes.AlarmProcessingStatus;
            rply.DataMsg = Data;
            got = Pass<GetHistoricalAlarmDataRply>(rply, t);
            Assert.Equal(GetHistoricalAlarmDataRply.AlarmStatusMsgTypes.AlarmProcessingStatus, got.AlarmStatusMsgType);
            Assert.Equal(Data, got.DataMsg);
        }

        [Fact]
        public void Features()
        {
            WorkstationSdiMsgType t = WorkstationSdiMsgType.GetFeaturesStatus;
            GetFeaturesStatusRply status = new GetFeaturesStatusRply(Pass<GetFeaturesStatusRqst>(Ask(new GetFeaturesStatusRqst()), t));
            status.WorkstationIntercomMessages = Strings("<F a=\"1\"/>", "<F ä=\"2\"/>");
            Assert.Equal(Items(status.WorkstationIntercomMessages),
                Items(Pass<GetFeaturesStatusRply>(status, t).WorkstationIntercomMessages));

            t = WorkstationSdiMsgType.GetFeaturesAdditionalErrorsStatusRqst;
            GetFeaturesAdditionalErrorsStatusRqst errors = Ask(new GetFeaturesAdditionalErrorsStatusRqst());
            errors.Feature = (FeatureType)3;
            GetFeaturesAdditionalErrorsStatusRqst errorsRead = Pass<GetFeaturesAdditionalErrorsStatusRqst>(errors, t);
            Assert.Equal((FeatureType)3, errorsRead.Feature);
            GetFeaturesAdditionalErrorsStatusRply errorsRply = new GetFeaturesAdditionalErrorsStatusRply(errorsRead);
            errorsRply.WorkstationIntercomMessage = "Fehler: Überlauf";
            Assert.Equal("Fehler: Überlauf", Pass<GetFeaturesAdditionalErrorsStatusRply>(errorsRply, t).WorkstationIntercomMessage);

            t = WorkstationSdiMsgType.FeatureControl;
            FeatureControlSdiMessageRqst control = Ask(new FeatureControlSdiMessageRqst());
            control.FeatureType = (FeatureType)2;
            control.SubFeatureName = "Sub";
            control.ActionType = (WorkstationStFeatureControlAction)1;
            byte[] bytes = Wire.Bytes(control);
            Assert.Equal(new byte[] { 1, 0, (byte)'2', 3, 0, (byte)'S' }, bytes[16..22]);
            FeatureControlSdiMessageRqst controlRead = Receive<FeatureControlSdiMessageRqst>(bytes, t);
            Assert.Equal((FeatureType)2, controlRead.FeatureType);
            Assert.Equal("Sub", controlRead.SubFeatureName);
            Assert.Equal((WorkstationStFeatureControlAction)1, controlRead.ActionType);
            FeatureControlSdiMessageRply controlRply = new FeatureControlSdiMessageRply(controlRead);
            controlRply.SuccessOfControlRequest = (WorkstationStErrorLevel)1;
            controlRply.StatusOfControlRequestResx = "Erledigt";
            FeatureControlSdiMessageRply got = Pass<FeatureControlSdiMessageRply>(controlRply, t);
            Assert.Equal((WorkstationStErrorLevel)1, got.SuccessOfControlRequest);
            Assert.Equal("Erledigt", got.StatusOfControlRequestResx);
        }

        [Fact]
        public void FeatureNamesThatDoNotParseAndMissingTexts()
        {
            WorkstationSdiMsgType t = WorkstationSdiMsgType.FeatureControl;
            FeatureControlSdiMessageRqst rqst = Receive<FeatureControlSdiMessageRqst>(Peer(t, delegate(IBinaryWriter w)
            {
                w.WriteLpString("NoSuchFeature");
                w.WriteLpString("Sub");
                w.WriteLpString("NoSuchAction");
            }), t);
            Assert.Equal((FeatureType)0, rqst.FeatureType);
            Assert.Equal("Sub", rqst.SubFeatureName);
            Assert.Equal((WorkstationStFeatureControlAction)0, rqst.ActionType);
            FeatureControlSdiMessageRply rply = Receive<FeatureControlSdiMessageRply>(Peer(t, delegate(IBinaryWriter w)
            {
                w.WriteLpString("NoSuchLevel");
                w.WriteLpString("Text");
            }), t);
            Assert.Equal((WorkstationStErrorLevel)0, rply.SuccessOfControlRequest);
            Assert.Equal("Text", rply.StatusOfControlRequestResx);

            rqst.SubFeatureName = null;
            Assert.Equal("", Pass<FeatureControlSdiMessageRqst>(rqst, t).SubFeatureName);
            rply.StatusOfControlRequestResx = null;
            Assert.Equal("", Pass<FeatureControlSdiMessageRply>(rply, t).StatusOfControlRequestResx);
            t = WorkstationSdiMsgType.GetFeaturesAdditionalErrorsStatusRqst;
            Assert.Null(Pass<GetFeaturesAdditionalErrorsStatusRply>(
                new GetFeaturesAdditionalErrorsStatusRply(Ask(new GetFeaturesAdditionalErrorsStatusRqst())), t).WorkstationIntercomMessage);
        }

        [Fact]
        public void LocalTimeDifference()
        {
            WorkstationSdiMsgType t = WorkstationSdiMsgType.GetLocalTimeDifference;
            GetLocalTimeDifferenceRply rply =
                new GetLocalTimeDifferenceRply(Pass<GetLocalTimeDifferenceRqst>(Ask(new GetLocalTimeDifferenceRqst()), t));
            Assert.Equal(TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow), rply.LocalTimeDiff);
            Assert.Equal(rply.LocalTimeDiff, Pass<GetLocalTimeDifferenceRply>(rply, t).LocalTimeDiff);
            byte[] bytes = Peer(t, delegate(IBinaryWriter w) { w.Write(-3); w.Write(-30); w.Write(0); });
            Assert.Equal(new TimeSpan(-3, -30, 0), Receive<GetLocalTimeDifferenceRply>(bytes, t).LocalTimeDiff);
        }
    }
}
