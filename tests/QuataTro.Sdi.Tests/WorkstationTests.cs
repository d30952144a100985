/*
 * Round-trips the workstation requests and replies the way client and server exchange them. Ask
 * stamps a request with Ctx, and Pass writes the message, reads it back through Receive and
 * requires the copy to write identical bytes. Receive parses both headers and builds the message
 * through its WorkstationSdiHeader constructor, as a receiver does. Most replies are built from
 * the request just received, so Receive's check of Ctx also shows that the reply carries the
 * request's context. Peer and Fails parse bytes laid out by hand, as a peer sends them, to cover
 * older senders, unparsable values and lengths that run past the message.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using QuataTro.Automation;
using QuataTro.Sdi.Workstation;
using QuataTro.Util;
using Xunit;
using Alarm = QuataTro.Sdi.Workstation.GetHistoricalAlarmDataRply;
using Paths = QuataTro.Sdi.Workstation.GetCollectionPathsRply;
using W = QuataTro.Sdi.Workstation.WorkstationSdiMsgType;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// The other workstation messages: the client asks, the server reads and answers, the client reads the answer.
    /// </summary>
    public class WorkstationTests
    {
        /// <summary>
        /// Every message is stamped with this context, and Receive checks that it arrives
        /// unchanged.
        /// </summary>
        private const uint Ctx = 0xC0FFEE01;
        /// <summary>
        /// Carries quotes and non-ASCII characters, so XML strings are checked beyond plain ASCII.
        /// </summary>
        private const string Xml = "<V n=\"Größe\" t=\"2024-02-29\"/>";
        /// <summary>
        /// Includes 0, 0xFE and 0xFF, so byte payloads are checked at both extremes.
        /// </summary>
        private static readonly byte[] Data = new byte[] { 0, 1, 0xFE, 0xFF, 7 };

        /// <summary>A status of the caller's, handed in as a component's and as a network's.</summary>
        private class Status : IComponentStatus, INetworkStatusEx
        {
            public string Name
            {
                get { return "Pump 1"; }
            }

            public string NetworkName
            {
                get { return "Net A"; }
            }
        }

        /// <summary>
        /// Returns the same message, so a request can be stamped and passed inline.
        /// </summary>
        private static T Ask<T>(T msg) where T : SdiMessage
        {
            msg.Hdr.UserContext = Ctx;
            return msg;
        }

        /// <summary>
        /// Sends the message and reads it as the other side does; the copy read writes the very same bytes.
        /// </summary>
        private static T Pass<T>(T sent, W type) where T : WorkstationSdiMessage
        {
            // Comparing the rewritten bytes catches any field that Read drops or alters, even one
            // the calling test never asserts on.
            byte[] bytes = Wire.Bytes(sent);
            T got = Receive<T>(bytes, type);
            Assert.Equal(bytes, Wire.Bytes(got));
            return got;
        }

        /// <summary>Reads the bytes as the receiver does, through the (WorkstationSdiHeader) constructor.</summary>
        private static T Receive<T>(byte[] bytes, W type) where T : WorkstationSdiMessage
        {
            WorkstationSdiHeader wh;
            IBinaryReader reader = Wire.OpenWorkstation(bytes, out wh);
            Assert.Equal(SdiMsgType.WorkstationMessage, wh.Hdr.MsgType);
            // MsgSize must cover the whole message, headers included.
            Assert.Equal((uint)bytes.Length, wh.Hdr.MsgSize);
            Assert.Equal(type, wh.WorkstationSdiMsgType);
            Assert.Equal(Ctx, wh.Hdr.UserContext);
            // Activator finds the constructor that takes the workstation header, the path a
            // receiver uses once it knows the type.
            T got = (T)Activator.CreateInstance(typeof(T), wh);
            got.Read(reader);
            // The read must consume every byte, so a payload field left unread fails here.
            Assert.Equal(bytes.Length, reader.BytesRead);
            return got;
        }

        /// <summary>Reads a message laid out by the test as a peer sends it.</summary>
        private static T Peer<T>(W type, Action<IBinaryWriter> payload) where T : WorkstationSdiMessage
        {
            // Wire.WorkstationMessage computes MsgSize from the payload, so only the fields need
            // to be written.
            return Receive<T>(Wire.WorkstationMessage(type, Ctx, payload), type);
        }

        private static void Fails<T>(W type, Action<IBinaryWriter> payload) where T : WorkstationSdiMessage
        {
            // Requires InvalidDataException specifically; an EndOfStreamException or any other
            // exception does not satisfy Assert.Throws.
            Assert.Throws<InvalidDataException>(delegate { Peer<T>(type, payload); });
        }

        private static StringCollection Strings(params string[] items)
        {
            StringCollection list = new StringCollection();
            list.AddRange(items);
            return list;
        }

        [Fact]
        public void ComputerInfo()
        {
            // The reply is built from the received request, then filled and passed back the other
            // way.
            GetComputerInfoRply rply = new GetComputerInfoRply(Pass(Ask(new GetComputerInfoRqst()), W.GetComputerInfo));
            rply.MachineName = "Wärk-1";
            Assert.Equal("Wärk-1", Pass(rply, W.GetComputerInfo).MachineName);
        }

        [Fact]
        public void CareaboutDeviceList()
        {
            W t = W.GetCareAboutDeviceList;
            // The list is checked in order, including a non-ASCII name.
            GetCareaboutDeviceListRply rply = new GetCareaboutDeviceListRply(Pass(Ask(new GetCareaboutDeviceListRqst()), t));
            rply.CareaboutDeviceList = Strings("PLC1", "Gerät 2");
            Assert.Equal(rply.CareaboutDeviceList, Pass(rply, t).CareaboutDeviceList);
        }

        [Fact]
        public void XmlSymbolTableAndPCodes()
        {
            W t = W.GetXMLMasterSymbolTable;
            // Each of the three XML exchanges follows the same pattern: empty request, then a
            // reply carrying the XML string.
            GetXMLMasterSymbolTableRply sym = new GetXMLMasterSymbolTableRply(Pass(Ask(new GetXMLMasterSymbolTableRqst()), t));
            sym.XMLMasterSymbolTable = Xml;
            Assert.Equal(Xml, Pass(sym, t).XMLMasterSymbolTable);
            t = W.GetXMLAlarmConfigPCode;
            GetXMLAlarmConfigPCodeRply alarm = new GetXMLAlarmConfigPCodeRply(Pass(Ask(new GetXMLAlarmConfigPCodeRqst()), t));
            alarm.XMLAlarmConfigPCode = Xml;
            Assert.Equal(Xml, Pass(alarm, t).XMLAlarmConfigPCode);
            t = W.GetXMLWorkstationDeviceConfigPCode;
            GetXMLWorkstationDeviceConfigPCodeRply dev =
                new GetXMLWorkstationDeviceConfigPCodeRply(Pass(Ask(new GetXMLWorkstationDeviceConfigPCodeRqst()), t));
            dev.XMLWorkstationDeviceConfigPCode = Xml;
            Assert.Equal(Xml, Pass(dev, t).XMLWorkstationDeviceConfigPCode);
        }

        [Fact]
        public void HistoricalAlarmData()
        {
            W t = W.GetHistoricalAlarmData;
            GetHistoricalAlarmDataRqst rqst = Ask(new GetHistoricalAlarmDataRqst());
            rqst.XMLAlarmFilter = "<Filter LastDate=\"2024-02-29 13:14:15\"/>";
            // Bytes 16 to 19 follow the 12-byte SDI header and the 4-byte workstation type. The
            // filter's length sits there as a 4-byte count, unlike the 2-byte prefix of
            // WriteLpString, and equals the character count because the filter is all ASCII.
            Assert.Equal(rqst.XMLAlarmFilter.Length, BitConverter.ToInt32(Wire.Bytes(rqst), 16));
            Assert.Equal(rqst.XMLAlarmFilter, Pass(rqst, t).XMLAlarmFilter);

            Alarm rply = new Alarm(rqst);
            // WriteStatusMessageInt writes the headers as well as the payload, so its output can
            // go straight to Receive. The context comes from rply, which was built from rqst.
            Alarm got = Receive<Alarm>(Wire.Build(delegate(IBinaryWriter w)
            {
                rply.WriteStatusMessageInt(w, "Menge", Alarm.AlarmStatusMsgTypes.AlarmDataQty, 42);
            }), t);
            // The integer parameter arrives in Parm1 and the label in StatusMsg.
            Assert.Equal("42 Menge", got.Parm1 + " " + got.StatusMsg);
            rply.DataMsg = Data;
            rply.Type = Alarm.AlarmMsgTypes.AlarmDetailData;
            // Detail data carries the raw bytes in DataMsg.
            Assert.Equal(Data, Pass(rply, t).DataMsg);
            rply.Type = Alarm.AlarmMsgTypes.AlarmSummary;
            Assert.Equal(Alarm.AlarmMsgTypes.AlarmSummary, Pass(rply, t).Type);
            got = Receive<Alarm>(Wire.Build(delegate(IBinaryWriter w)
            {
                rply.WriteStatusMessageStr(w, "Datei", Alarm.AlarmStatusMsgTypes.AlarmFileName, "alarms_ä.dat");
            }), t);
            // The string variant puts its parameter in Parm1str instead of Parm1.
            Assert.Equal("alarms_ä.dat Datei", got.Parm1str + " " + got.StatusMsg);
            // Type is still AlarmSummary here; the status message type is changed while DataMsg is
            // kept.
            rply.AlarmStatusMsgType = Alarm.AlarmStatusMsgTypes.AlarmProcessingStatus;
            rply.DataMsg = Data;
            Assert.Equal(Data, Pass(rply, t).DataMsg);
        }

        [Fact]
        public void Features()
        {
            W t = W.GetFeaturesStatus;
            GetFeaturesStatusRply status = new GetFeaturesStatusRply(Pass(Ask(new GetFeaturesStatusRqst()), t));
            status.WorkstationIntercomMessages = Strings("<F a=\"1\"/>", Xml);
            Assert.Equal(status.WorkstationIntercomMessages, Pass(status, t).WorkstationIntercomMessages);

            t = W.GetFeaturesAdditionalErrorsStatusRqst;
            GetFeaturesAdditionalErrorsStatusRqst errors = Ask(new GetFeaturesAdditionalErrorsStatusRqst());
            // A feature type given only by number, with no named value.
            errors.Feature = (FeatureType)3;
            GetFeaturesAdditionalErrorsStatusRply errorsRply = new GetFeaturesAdditionalErrorsStatusRply(Pass(errors, t));
            errorsRply.WorkstationIntercomMessage = "Fehler: Überlauf";
            Assert.Equal("Fehler: Überlauf", Pass(errorsRply, t).WorkstationIntercomMessage);

            t = W.FeatureControl;
            FeatureControlSdiMessageRqst control = Ask(new FeatureControlSdiMessageRqst());
            control.FeatureType = (FeatureType)2;
            control.SubFeatureName = "Sub";
            control.ActionType = (WorkstationStFeatureControlAction)1;
            // After the headers, FeatureType goes out as the text "2" with a 2-byte length of 1,
            // then SubFeatureName "Sub" with length 3.
            Assert.Equal(new byte[] { 1, 0, (byte)'2', 3, 0, (byte)'S' }, Wire.Bytes(control)[16..22]);
            FeatureControlSdiMessageRply controlRply = new FeatureControlSdiMessageRply(Pass(control, t));
            controlRply.SuccessOfControlRequest = (WorkstationStErrorLevel)1;
            controlRply.StatusOfControlRequestResx = "Erledigt";
            Assert.Equal((WorkstationStErrorLevel)1, Pass(controlRply, t).SuccessOfControlRequest);
        }

        [Fact]
        public void NamesAndAddressesThatDoNotParse()
        {
            W t = W.FeatureControl;
            // The peer sends "None" for both the feature type and the action.
            FeatureControlSdiMessageRqst rqst = Peer<FeatureControlSdiMessageRqst>(t, delegate(IBinaryWriter w)
            {
                w.WriteLpString("None");
                w.WriteLpString("Sub");
                w.WriteLpString("None");
            });
            // Both enum fields come back as 0, and the read does not throw.
            Assert.Equal((FeatureType)0, rqst.FeatureType);
            Assert.Equal((WorkstationStFeatureControlAction)0, rqst.ActionType);
            t = W.GetDesignatedTalker;
            GetDesignatedTalkerRply talker =
                Peer<GetDesignatedTalkerRply>(t, delegate(IBinaryWriter w) { w.WriteLpString("10.1.2.x"); w.WriteLpString("Dev"); });
            // "10.1.2.x" is not an IP address, so Address is null; a null address also writes and
            // reads back as null.
            Assert.Null(talker.Address);
            Assert.Null(Pass(talker, t).Address);
        }

        [Fact]
        public void LocalTimeDifference()
        {
            W t = W.GetLocalTimeDifference;
            GetLocalTimeDifferenceRply rply = new GetLocalTimeDifferenceRply(Pass(Ask(new GetLocalTimeDifferenceRqst()), t));
            // Unless set, a new reply holds the local machine's current UTC offset.
            Assert.Equal(TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow), Pass(rply, t).LocalTimeDiff);
            // The peer sends hours, minutes and seconds as three Int32s: -3, -30, 0 makes an
            // offset of minus three and a half hours.
            rply = Peer<GetLocalTimeDifferenceRply>(t, delegate(IBinaryWriter w) { w.Write(-3); w.Write(-30); w.Write(0); });
            Assert.Equal(new TimeSpan(-3, -30, 0), rply.LocalTimeDiff);
        }

        [Fact]
        public void Historian()
        {
            GetCollectionPathsRqst paths = Ask(new GetCollectionPathsRqst());
            // A historian type given only by number, with no named value.
            paths.HistorianType = (HistorianTypes)2;
            Paths pathsRply = new Paths(Pass(paths, W.GetCollectionPaths));
            pathsRply.Type = Paths.CollectionMsgType.CollectionData;
            pathsRply.DataMsg = Data;
            Assert.Equal(Data, Pass(pathsRply, W.GetCollectionPaths).DataMsg);

            W t = W.GetHistorianDataSources;
            GetHistorianDataSourcesRply sources = new GetHistorianDataSourcesRply(Pass(Ask(new GetHistorianDataSourcesRqst()), t));
            sources.Historians = Strings("H1", "Hä2");
            sources.HistorianPaths = Strings("C:\\h1", "D:\\h2");
            Assert.Equal(sources.HistorianPaths, Pass(sources, t).HistorianPaths);

            t = W.GetHistorianVariableInfo;
            GetHistorianVariableInfoRqst info = Ask(new GetHistorianVariableInfoRqst());
            info.Mask = "Tänk*";
            info.Collection = "Simulation";
            GetHistorianVariableInfoRply infoRply = new GetHistorianVariableInfoRply(Pass(info, t));
            infoRply.Type = GetHistorianVariableInfoRply.VariablesMsgType.VariableInfo;
            infoRply.DataMsg = Data;
            Assert.Equal(Data, Pass(infoRply, t).DataMsg);

            t = W.GetHistorianArchivedData;
            GetHistorianArchivedDataRqst archived = Ask(new GetHistorianArchivedDataRqst());
            archived.VariableList.Add(Data);
            // An empty entry must survive alongside a non-empty one; Pass compares the full bytes.
            archived.VariableList.Add(new byte[0]);
            // EndTime has an unspecified Kind; Pass only requires that it writes the same bytes
            // when read back.
            archived.EndTime = new DateTime(2024, 2, 29, 13, 0, 0);
            GetHistorianArchivedDataRply archivedRply = new GetHistorianArchivedDataRply(Pass(archived, t));
            archivedRply.Type = GetHistorianArchivedDataRply.ArchivedDataMsgType.ArchivedData;
            archivedRply.DataMsg = Data;
            Assert.Equal(Data, Pass(archivedRply, t).DataMsg);
        }

        [Fact]
        public void HistorianStatusMessagesAndLengthsPastTheMessage()
        {
            W t = W.GetCollectionPaths;
            Paths paths = new Paths(Ask(new GetCollectionPathsRqst()));
            // A status reply sends its parameter as a string in Parm1str.
            paths.Type = Paths.CollectionMsgType.StatusMessage;
            paths.StatusMsgType = Paths.CollectionStatusMsgTypes.GroupId;
            paths.Parm1str = "G7";
            Assert.Equal("G7", Pass(paths, t).Parm1str);

            // A 2-byte value 2 followed by a length of 1000, far more than the message holds, must
            // fail the same way for all three reply types.
            Action<IBinaryWriter> data = delegate(IBinaryWriter w) { w.Write((ushort)2); w.Write(1000); };
            Fails<Paths>(t, data);
            Fails<GetHistorianVariableInfoRply>(W.GetHistorianVariableInfo, data);
            t = W.GetHistorianArchivedData;
            Fails<GetHistorianArchivedDataRply>(t, data);
            int count = 1000;
            // 31 zero bytes, then a count and a further Int32. A count of 1000 must fail, and so
            // must a count of 1 followed by -1.
            Action<IBinaryWriter> variables = delegate(IBinaryWriter w) { w.Write(new byte[31]); w.Write(count); w.Write(-1); };
            Fails<GetHistorianArchivedDataRqst>(t, variables);
            count = 1;
            Fails<GetHistorianArchivedDataRqst>(t, variables);
        }

        [Fact]
        public void DesignatedTalker()
        {
            W t = W.GetDesignatedTalker;
            GetDesignatedTalkerRqst rqst = Ask(new GetDesignatedTalkerRqst());
            rqst.DeviceName = "Gerät-A";
            // The reply built from the request keeps DeviceName, which comes back together with
            // the address.
            GetDesignatedTalkerRply rply = new GetDesignatedTalkerRply(Pass(rqst, t));
            rply.Address = IPAddress.Parse("10.1.2.3");
            rply = Pass(rply, t);
            Assert.Equal("10.1.2.3 Gerät-A", rply.Address + " " + rply.DeviceName);
        }

        [Fact]
        public void RawUdpPacketCapture()
        {
            W t = W.StartCollectRawPackets;
            // The start reply carries no fields of its own and must only round-trip.
            Pass(new StartCollectionRawPacketsRply(Pass(Ask(new StartCollectRawPacketsRqst()), t)), t);

            t = W.StopAndGetRawPacketsCollection;
            StopAndGetRawPacketsCollectionRply stop =
                new StopAndGetRawPacketsCollectionRply(Pass(Ask(new StopAndGetRawPacketsCollectionRqst()), t));
            // 1234567 ticks add fractions below a millisecond, so the time must survive at full
            // tick precision.
            DateTime utc = new DateTime(2024, 2, 29, 13, 14, 15, DateTimeKind.Utc).AddTicks(1234567);
            stop.RawMessages = new RawUdpPacket[]
            {
                new RawUdpPacket(0x0302010A, Data, utc, 3), new RawUdpPacket(0x0100007F, Data, utc.ToLocalTime(), 0)
            };
            RawUdpPacket[] got = Pass(stop, t).RawMessages;
            Assert.Equal("10.1.2.3", got[0].FromIPAddress);
            Assert.Equal(new byte[] { 0, 1, 0xFE }, got[0].MessageBytes);
            Assert.Empty(got[1].MessageBytes);
            // The second packet was given in local time and comes back equal to utc, so it is
            // converted before sending.
            Assert.Equal(utc, got[1].ReceiveTime);

            t = W.NumberOfRawPackets;
            NumberOfRawPacketsRply count = new NumberOfRawPacketsRply(Pass(Ask(new NumberOfRawPacketsRqst()), t));
            count.NumberOfPackets = 12;
            // IsCollecting is set too, so Pass's byte check covers it.
            count.IsCollecting = true;
            Assert.Equal(12, Pass(count, t).NumberOfPackets);
        }

        [Fact]
        public void IntercomMessage()
        {
            SendIntercomSdiMsgRqst rqst = Ask(new SendIntercomSdiMsgRqst());
            rqst.XMLIntercomMsg = Xml;
            SendIntercomSdiMsgRply rply = new SendIntercomSdiMsgRply(Pass(rqst, W.SendIntercomSdi));
            rply.XMLIntercomMsg = "<Ack/>";
            Assert.Equal("<Ack/>", Pass(rply, W.SendIntercomSdi).XMLIntercomMsg);
        }

        [Fact]
        public void AuthenticateUser()
        {
            AuthenticateUserRqst rqst = Ask(new AuthenticateUserRqst());
            rqst.UserLogin = "jürgen";
            rqst.EncryptedPassword = "x9Zq==";
            rqst.Domain = "PLANT";
            AuthenticateUserRply rply = new AuthenticateUserRply(Pass(rqst, W.AuthenticateUser));
            rply.Authenticated = true;
            rply.ErrorMsg = "Kennwort läuft ab";
            Assert.True(Pass(rply, W.AuthenticateUser).Authenticated);
            // a local account: no domain
            AuthenticateUserRqst local = Ask(new AuthenticateUserRqst());
            local.UserLogin = "jürgen";
            local.EncryptedPassword = "x9Zq==";
            Assert.Equal("", Pass(local, W.AuthenticateUser).Domain);
        }

        [Fact]
        public void ComponentStatusLists()
        {
            ComponentStatusListAddRqst add = Ask(new ComponentStatusListAddRqst());
            // The period is in milliseconds, as its name says.
            add.MillisecondPeriod = 250;
            add.UserListName = "Übersicht";
            Pass(new ComponentStatusListAddRply(Pass(add, W.ComponentStatusListAdd)), W.ComponentStatusListAdd);
            W t = W.ComponentStatusListDelete;
            ComponentStatusListDeleteRply delete =
                new ComponentStatusListDeleteRply(Pass(Ask(new ComponentStatusListDeleteRqst()), t));
            delete.ListExisted = true;
            Assert.True(Pass(delete, t).ListExisted);

            // Built directly with the context rather than from a request.
            ComponentStatusListDataMsg data = new ComponentStatusListDataMsg(Ctx);
            data.TimeStamp = new TimeSpec(1709212455, 5000);
            data.NetworkMonitorHostName = "NetMön";
            data.NetworkMonitorConnected = true;
            Status status = new Status();
            // Each status becomes 1, 0 followed by as many of its bytes as given. The network's 3
            // gives 1, 0, 1, 2, 3, and the component's 5 gives 1, 0 and all of Data. The names
            // "Pump 1" and "Net A" do not appear in Data.
            data.AddNetworkStatus(status, new byte[] { 1, 2, 3, 0 }, 3);
            data.AddComponentStatus(status, Data, 5);
            ComponentStatusListDataMsg got = Receive<ComponentStatusListDataMsg>(Wire.Bytes(data), W.ComponentStatusListData);
            Assert.Equal(new byte[] { 1, 0, 1, 2, 3, 1, 0, 0, 1, 0xFE, 0xFF, 7 }, got.Data);
            Assert.Equal(1709212455u, got.TimeStamp.Seconds);
            Assert.Equal(5000, got.TimeStamp.Nanoseconds);
            Assert.Equal("NetMön", got.NetworkMonitorHostName);
            Assert.True(got.NetworkMonitorConnected);
        }

        [Fact]
        public void ComponentStatusOlderSendersSizesAndClearing()
        {
            W t = W.ComponentStatusListData;
            W add = W.ComponentStatusListAdd;
            // An add request holding only the period, with no list name after it, reads with
            // UserListName null.
            Assert.Null(Peer<ComponentStatusListAddRqst>(add, delegate(IBinaryWriter w) { w.Write(250); }).UserListName);
            uint size = 4;
            Action<IBinaryWriter> older = delegate(IBinaryWriter w)
            {
                // Eight bytes, then the data size, the host name "NM" and exactly size bytes of
                // status data, as an older sender lays them out.
                w.Write(new byte[8]);
                w.Write(size);
                w.WriteLpString("NM");
                w.Write(new byte[4]);
            };
            Assert.Equal(new byte[4], Peer<ComponentStatusListDataMsg>(t, older).Data);
            // Size 5 claims one byte more than follows, so the read fails with
            // InvalidDataException.
            size = 5;
            Fails<ComponentStatusListDataMsg>(t, older);

            // sent before any status, cleared as after every send, and sent again
            ComponentStatusListDataMsg data = new ComponentStatusListDataMsg(Ctx);
            // A message with nothing added still writes and reads.
            Receive<ComponentStatusListDataMsg>(Wire.Bytes(data), t);
            data.ClearChangedComponentAndNetworkStatus();
            Assert.Empty(Receive<ComponentStatusListDataMsg>(Wire.Bytes(data), t).Data);

            data.AddComponentStatus(new Status(), Data, 2);
            data.ClearChangedComponentAndNetworkStatus();
            data.AddNetworkStatus(new Status(), Data, 1);
            // The component status was cleared, and only the network status added afterwards
            // remains: 1, 0 and Data's first byte 0, then 0, 0.
            Assert.Equal(new byte[] { 1, 0, 0, 0, 0 }, Receive<ComponentStatusListDataMsg>(Wire.Bytes(data), t).Data);
        }

        [Fact]
        public void VariableConfiguration()
        {
            string[] names = new string[] { "Tank.Level", "Größe" };
            VariablesConfiguredRqst rqst = Ask(new VariablesConfiguredRqst());
            rqst.VarNames = names;
            VariablesConfiguredRply rply = new VariablesConfiguredRply(Pass(rqst, W.VariablesConfiguredRqst));
            // Only one flag for two names.
            rply.Configured = new bool[] { true };
            rply = Pass(rply, W.VariablesConfiguredRqst);
            Assert.Equal(names, rply.VarNames);
            // Configured is padded with false to match the number of names.
            Assert.Equal(new bool[] { true, false }, rply.Configured);
            rply.Configured = new bool[] { false, true, true };
            // Extra flags are dropped: three flags for two names come back as two.
            Assert.Equal(new bool[] { false, true }, Pass(rply, W.VariablesConfiguredRqst).Configured);

            GetVariablesRqst get = Ask(new GetVariablesRqst());
            get.VarNames = names;
            GetVariablesRply vars = new GetVariablesRply(Pass(get, W.GetVariablesRqst));
            // AddVar appends the XML to VariablesXml, which must round-trip unchanged.
            vars.AddVar(Xml);
            Assert.Equal(vars.VariablesXml, Pass(vars, W.GetVariablesRqst).VariablesXml);
        }
    }
}
