/*
 * Checks how SDI messages are written to and read from bytes, and the library's error reply,
 * authorization and revision-text behaviour. Incoming messages are built by `Wire.Message` with
 * user context 0x5A5A and opened with `Wire.Open`. Each one is then checked for type and total
 * size, read into its message class, and checked that the reader consumed exactly the size in the
 * header. Outgoing requests and replies go the other way through `Wire.Bytes`. Analog alarm tests
 * also pass a caller-owned variable map to see how each cell's value is typed. Tests that change
 * static state, such as the authorization delegate or the current culture, restore it in
 * `finally`.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using QuataTro.Automation;
using QuataTro.Sdi;
using QuataTro.Sdi.Workstation;
using QuataTro.Util;
using Xunit;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// Error replies, authorization, alarm and event sign-up, event messages and application revisions.
    /// </summary>
    public class EventTests
    {
        /// <summary>
        /// Minimal variable that only reports a data type, so analog alarm reading can be given
        /// caller-owned variables and the test can check their identity with `Assert.Same`.
        /// </summary>
        private class Variable : IVariable
        {
            private DataType m_DataType;

            public Variable(DataType.Types type)
            {
                // Relies on `DataType`'s conversion from its `Types` enum.
                m_DataType = (DataType)type;
            }

            public DataType DataType
            {
                get { return m_DataType; }
            }
        }

        /// <summary>
        /// Every incoming message built here has user context 0x5A5A, which is why `Udh` expects
        /// that value on the device's replies.
        /// </summary>
        private static byte[] Message(int type, Action<IBinaryWriter> payload)
        {
            return Wire.Message(type, 0x5A5Au, payload);
        }

        private static IBinaryReader Open(byte[] bytes, SdiMsgType type, out SdiHeader hdr)
        {
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            Assert.Equal(type, hdr.MsgType);
            // The header size counts the whole message, header included, so it must match the full
            // byte array.
            Assert.Equal((uint)bytes.Length, hdr.MsgSize);
            return reader;
        }

        private static IBinaryReader Incoming(SdiMsgType type, Action<IBinaryWriter> payload, out SdiHeader hdr)
        {
            return Open(Message((int)type, payload), type, out hdr);
        }

        private static void ReadWhole(SdiMessage msg, IBinaryReader reader)
        {
            // Asserting that `BytesRead` equals `MsgSize` catches a field written to the payload
            // but never read, or read past the message.
            msg.Read(reader);
            Assert.Equal(msg.Hdr.MsgSize, reader.BytesRead);
        }

        /// <summary>
        /// A wire timestamp is eight bytes: unsigned seconds since the Unix epoch, then signed
        /// nanoseconds.
        /// </summary>
        private static void Time(IBinaryWriter w, uint seconds, int nanoseconds)
        {
            w.Write(seconds);
            w.Write(nanoseconds);
        }

        private static void AssertEvent(IEvent e, uint id, object value, uint seconds, int nanoseconds, EventType type)
        {
            Assert.Equal(id, e.ID);
            Assert.Equal(value, e.Value);
            // Nanoseconds become 100 ns ticks by integer division. For example, 1000 s and 500 ns
            // gives 16 min 40 s after the epoch plus 5 ticks, and anything under 100 ns is
            // dropped.
            DateTime utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).AddTicks(nanoseconds / 100);
            Assert.Equal(utc, e.Time);
            Assert.Equal(type, e.Type);
        }

        private static string ErrorText(SdiMsgType request, SdiErrorCode code)
        {
            // Only the request type is set, so the text depends just on that type and the error
            // code.
            SdiHeader hdr = new SdiHeader();
            hdr.MsgType = request;
            return SdiErrorReplyException.CreateForErrorReplyReceivedFromDevice(new ErrorRply(hdr, code)).Message;
        }

        private static string Known(string code, string request)
        {
            // The code and request are formatted by their enum names, as in `GENERAL_FAILURE` and
            // `GetDdrRev`.
            return string.Format(SdiResources.SDI_ErrorReplyFromDevice_KnownRequest, code, request);
        }

        [Fact]
        public void ErrorReplyForAFileTheServerCannotOpenIsReadBack()
        {
            // Serializing this reply yields an Error message rather than the reply itself, because
            // its local file lies in a directory that does not exist.
            WorkstationSdiHeader wh = new WorkstationSdiHeader(WorkstationSdiMsgType.ReadFileFullyQualified);
            wh.Hdr.UserContext = 0x77;
            ReadFileFullyQualifiedRply rply = new ReadFileFullyQualifiedRply(wh);
            // A fresh GUID directory under the temp path guarantees the file cannot be opened.
            rply.LocalFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "app.bin");

            SdiHeader hdr;
            IBinaryReader reader = Open(Wire.Bytes(rply), SdiMsgType.Error, out hdr);
            // The error carries over the user context of the reply it replaced.
            Assert.Equal(0x77u, hdr.UserContext);
            ErrorRply error = new ErrorRply(hdr);
            ReadWhole(error, reader);
            Assert.Equal(SdiErrorCode.CANNOT_OPEN_FILE, error.ErrorCode);
            Assert.Equal(SdiMsgType.WorkstationMessage, error.RequestMessageType);
            Assert.Contains(rply.LocalFileName, error.DebugMessage);
        }

        [Fact]
        public void ErrorReplyExceptionMessages()
        {
            // Only the pairing of `Connect` with `CANNOT_OPEN_FILE` gets this dedicated resource
            // text.
            Assert.Equal(SdiResources.SDI_ErrorReplyFromDevice_CannotOpenFile,
                ErrorText(SdiMsgType.Connect, SdiErrorCode.CANNOT_OPEN_FILE));
            // Any other pairing falls back to the known-request format filled with both enum
            // names.
            Assert.Equal(Known("GENERAL_FAILURE", "GetDdrRev"), ErrorText(SdiMsgType.GetDdrRev, SdiErrorCode.GENERAL_FAILURE));
            // A reply with a null header uses the unknown-request text, which names only the error
            // code.
            ErrorRply unknown = new ErrorRply(null, SdiErrorCode.BAD_REQUEST_SIZE);
            SdiErrorReplyException e = SdiErrorReplyException.CreateForErrorReplyReceivedFromDevice(unknown);
            Assert.Equal(string.Format(SdiResources.SDI_ErrorReplyFromDevice_UnknownRequest, "BAD_REQUEST_SIZE"), e.Message);
            Assert.Same(unknown, e.ErrorReply);

            // A type number with no matching message type goes through the unrecognized-message
            // factory instead.
            SdiHeader strange = new SdiHeader();
            strange.SdiMsgTypeNumber = 4242;
            e = SdiErrorReplyException.CreateForUnknownMessageErrorReplyReceivedFromDevice(strange, null);
            // With no request name, the text has nothing to format.
            Assert.Equal(SdiResources.SDI_ErrorReplyFromDeviceUnrecognizedMessage_UnknownRequest, e.Message);
            Assert.Equal(4242, e.UnrecognizedMessage.SdiMsgTypeNumber);
            e = SdiErrorReplyException.CreateForUnknownMessageErrorReplyReceivedFromDevice(strange, "Mystery");
            Assert.Equal(string.Format(SdiResources.SDI_ErrorReplyFromDeviceUnrecognizedMessage_KnownRequest, "Mystery"),
                e.Message);
        }

        [Fact]
        public void ErrorReplyExceptionNeedsConnectAndCannotOpenTogetherAndCopesWithNoReply()
        {
            // The same code on another request, or another code on `Connect`, loses the dedicated
            // text.
            Assert.Equal(Known("OUT_OF_MEMORY", "Connect"), ErrorText(SdiMsgType.Connect, SdiErrorCode.OUT_OF_MEMORY));
            Assert.Equal(Known("CANNOT_OPEN_FILE", "GetDdrRev"), ErrorText(SdiMsgType.GetDdrRev, SdiErrorCode.CANNOT_OPEN_FILE));
            // A null reply still yields an exception, with an empty string in place of the code.
            SdiErrorReplyException e = SdiErrorReplyException.CreateForErrorReplyReceivedFromDevice((ErrorRply)null);
            Assert.Equal(string.Format(SdiResources.SDI_ErrorReplyFromDevice_UnknownRequest, ""), e.Message);
            // An empty request name is treated like a null one.
            e = SdiErrorReplyException.CreateForUnknownMessageErrorReplyReceivedFromDevice(new SdiHeader(), "");
            Assert.Equal(SdiResources.SDI_ErrorReplyFromDeviceUnrecognizedMessage_UnknownRequest, e.Message);
        }

        [Fact]
        public void AuthorizationWithoutAndWithDelegate()
        {
            // With no delegate set, the check returns null.
            Assert.Null(Authorization.CheckAuthorization(this));
            Authorization.SetDelegate(delegate(object sender) { return "refused " + sender; });
            try
            {
                // The delegate's return value is passed straight back, computed from the sender.
                Assert.Equal("refused op", Authorization.CheckAuthorization("op"));
            }
            finally
            {
                // The delegate is static, so it is cleared even on failure to keep other tests
                // unaffected.
                Authorization.SetDelegate(null);
            }
        }

        private static IBinaryReader Sent(SdiMessage rqst, SdiMsgType type, uint userContext, out SdiHeader hdr)
        {
            // The user context is set before serializing, and the test checks that it survives the
            // round trip.
            rqst.Hdr.UserContext = userContext;
            IBinaryReader reader = Open(Wire.Bytes(rqst), type, out hdr);
            Assert.Equal(userContext, hdr.UserContext);
            return reader;
        }

        private static bool Udh(byte[] bytes, SdiMsgType type, uint userContext)
        {
            SdiHeader hdr;
            IBinaryReader reader = Open(bytes, type, out hdr);
            Assert.Equal(userContext, hdr.UserContext);
            // Any type other than `AlarmAndEventNotification` is read as the analog reply.
            if (type == SdiMsgType.AlarmAndEventNotification)
            {
                AlarmAndEventNotificationRply rply = new AlarmAndEventNotificationRply(hdr);
                ReadWhole(rply, reader);
                return rply.UDHCommunicator;
            }
            AnalogAlarmAndEventNotificationRply analog = new AnalogAlarmAndEventNotificationRply(hdr);
            ReadWhole(analog, reader);
            return analog.UDHCommunicator;
        }

        [Fact]
        public void AlarmAndEventSignUpRequestsAndReplies()
        {
            SdiHeader hdr;
            IBinaryReader reader = Sent(new AlarmAndEventNotificationRqst(), SdiMsgType.AlarmAndEventNotification, 0x1234, out hdr);
            // A sign-up request serializes to 12 bytes in all, and reading it back must consume
            // every one of them.
            Assert.Equal(12u, hdr.MsgSize);
            AlarmAndEventNotificationRqst got = new AlarmAndEventNotificationRqst(hdr);
            ReadWhole(got, reader);
            Sent(new AnalogAlarmAndEventNotificationRqst(), SdiMsgType.AnalogAlarmAndEventNotification, 0x5678, out hdr);
            Assert.Equal(12u, hdr.MsgSize);

            // the device's replies
            Action<IBinaryWriter> udh = delegate(IBinaryWriter w) { w.Write(true); };
            Assert.True(Udh(Message((int)SdiMsgType.AlarmAndEventNotification, udh), SdiMsgType.AlarmAndEventNotification, 0x5A5A));
            Assert.True(Udh(Message((int)SdiMsgType.AnalogAlarmAndEventNotification, udh),
                SdiMsgType.AnalogAlarmAndEventNotification, 0x5A5A));
        }

        /// <summary>
        /// Shared by process alarms and holds. The layout is a flag, a `uint` (66), a cell count
        /// (2), then per cell: id, value byte, reason byte and timestamp.
        /// </summary>
        private static void AlarmPayload(IBinaryWriter w)
        {
            w.Write(false);
            w.Write(66u); w.Write((ushort)2);
            // Value byte 3 reads back as true and 2 as false, per `AssertAlarms`. The 4 after it
            // is the reason.
            w.Write(21u); w.Write((byte)3); w.Write((byte)4); Time(w, 4000, 300);
            w.Write(22u); w.Write((byte)2); w.Write((byte)4); Time(w, 4001, 0);
        }

        private static void AssertAlarms(IEvent[] cells, EventType type)
        {
            AssertEvent(cells[0], 21, true, 4000, 300, type);
            AssertEvent(cells[1], 22, false, 4001, 0, type);
        }

        [Fact]
        public void EventMessagesReadFromControllerBytes()
        {
            SdiHeader hdr;
            // Boolean event layout: flag, count, then per cell an id, a `ushort` value where 1
            // reads as true and 0 as false, and a timestamp.
            IBinaryReader reader = Incoming(SdiMsgType.EventMsg, delegate(IBinaryWriter w)
            {
                w.Write(true); w.Write((ushort)2);
                w.Write(7u); w.Write((ushort)1); Time(w, 1000, 500);
                w.Write(8u); w.Write((ushort)0); Time(w, 1001, 0);
            }, out hdr);
            EventMsg events = new EventMsg(hdr);
            ReadWhole(events, reader);
            AssertEvent(events.Events[0], 7, true, 1000, 500, EventType.BooleanEvent);
            AssertEvent(events.Events[1], 8, false, 1001, 0, EventType.BooleanEvent);

            reader = Incoming(SdiMsgType.DiagnosticMsg, delegate(IBinaryWriter w)
            {
                w.Write(false);
                // Producer id, channel and the raw bytes of the producer name, which read back as
                // `"PLC1"`.
                w.Write(0x01020304u); w.Write((ushort)5); w.Write(Encoding.ASCII.GetBytes("PLC1"));
                w.Write((ushort)1);
                // Event id 9, message number 42, then the four float parameters in order.
                w.Write(9u); w.Write(42u); w.Write(1.5f); w.Write(-2f); w.Write(0f); w.Write(4.25f);
                // The value `ushort` 1 reads as true, as in boolean events.
                w.Write((ushort)1); Time(w, 2000, 100);
            }, out hdr);
            DiagnosticMsg diagnostics = new DiagnosticMsg(hdr);
            ReadWhole(diagnostics, reader);
            DiagnosticCell diagnostic = diagnostics.Diagnostics[0];
            AssertEvent(diagnostic, 9, true, 2000, 100, EventType.DiagnosticEvent);
            Assert.Equal(0x01020304u, diagnostic.ProducerID);
            Assert.Equal((ushort)5, diagnostic.ProducerChannel);
            Assert.Equal("PLC1", diagnostic.ProducerName);
            Assert.Equal(42u, diagnostic.MessageNumber);
            Assert.Equal(new float[] { 1.5f, -2f, 0f, 4.25f },
                new float[] { diagnostic.Parameter1, diagnostic.Parameter2, diagnostic.Parameter3, diagnostic.Parameter4 });

            reader = Incoming(SdiMsgType.SOEMsg, delegate(IBinaryWriter w)
            {
                // SOE layout: flag, producer id 77, channel 3 and count 1, then per cell an id
                // (11), an SOE number (12), a `uint` value (1 reads as true) and a timestamp.
                w.Write(true); w.Write(77u); w.Write((ushort)3); w.Write((ushort)1);
                w.Write(11u); w.Write(12u); w.Write(1u); Time(w, 3000, 0);
            }, out hdr);
            SOEMsg soes = new SOEMsg(hdr);
            ReadWhole(soes, reader);
            AssertEvent(soes.SOEs[0], 11, true, 3000, 0, EventType.SOEEvent);
            Assert.Equal(12u, soes.SOEs[0].SOENumber);
            Assert.Equal(77u, soes.SOEs[0].ProducerID);
            Assert.Equal((ushort)3, soes.SOEs[0].ProducerChannel);

            reader = Incoming(SdiMsgType.ProcessAlarmMsg, AlarmPayload, out hdr);
            ProcessAlarmMsg alarms = new ProcessAlarmMsg(hdr);
            ReadWhole(alarms, reader);
            AssertAlarms(alarms.Alarms, EventType.ProcessAlarm);
            // The reason byte written after each value maps straight to `AlarmReasonCode`.
            Assert.Equal((AlarmReasonCode)4, alarms.Alarms[0].Reason);

            reader = Incoming(SdiMsgType.HoldMsg, AlarmPayload, out hdr);
            HoldMsg holds = new HoldMsg(hdr);
            ReadWhole(holds, reader);
            AssertAlarms(holds.Holds, EventType.Hold);
            // Holds use the same layout and reasons as process alarms and differ only in event
            // type.
            Assert.Equal((AlarmReasonCode)4, holds.Holds[1].Reason);
        }

        private static void AnalogCell(IBinaryWriter w, uint id, ushort status, DataType.Types type)
        {
            // Each analog cell starts with a byte, its id, a `ushort`, the status and another
            // `ushort`, then the wire data type. The caller writes the value after it.
            w.Write((byte)0);
            w.Write(id);
            w.Write((ushort)0);
            w.Write(status);
            w.Write((ushort)5);
            w.Write((byte)type);
        }

        // the first count in an analog alarm message is not the one used
        private static AnalogProcessAlarmCell[] ReadAnalog(IDictionary<uint, IVariable> variables, ushort count,
            Action<IBinaryWriter> cells)
        {
            SdiHeader hdr;
            IBinaryReader reader = Incoming(SdiMsgType.AnalogAlarmMsgProcessAlarm, delegate(IBinaryWriter w)
            {
                // The 99 here is the unused first count. The `Alarms` length is asserted against
                // the later `count`.
                w.Write(true); w.Write((ushort)99); w.Write(66u); w.Write(2u);
                // Reason 4 and this timestamp are written once for the message, and every cell
                // reports them.
                w.Write((byte)4); Time(w, 5000, 700);
                w.WriteLpString("P1"); w.Write(count);
                cells(w);
            }, out hdr);
            AnalogAlarmProcessAlarmMsg msg = new AnalogAlarmProcessAlarmMsg(hdr, variables);
            ReadWhole(msg, reader);
            Assert.Equal(count, msg.Alarms.Length);
            return msg.Alarms;
        }

        [Fact]
        public void AnalogAlarmCellsWithTheCallersVariables()
        {
            Dictionary<uint, IVariable> variables = new Dictionary<uint, IVariable>();
            variables[1] = new Variable(DataType.Types.BOOL);
            variables[2] = new Variable(DataType.Types.FP_32);
            AnalogProcessAlarmCell[] cells = ReadAnalog(variables, 3, delegate(IBinaryWriter w)
            {
                // Status 0x0101 reads as a `Hold` event, while 0x0203 and 0x0000 read as process
                // alarms.
                AnalogCell(w, 1, 0x0101, DataType.Types.BOOL); w.Write(true);
                AnalogCell(w, 2, 0x0203, DataType.Types.FP_32); w.Write(2.5f);
                // Id 3 has no entry in the map, so its `Variable` is null but its value is still
                // decoded from the wire type.
                AnalogCell(w, 3, 0x0000, DataType.Types.INT_16); w.Write((short)-7);
            });
            AssertEvent(cells[0], 1, true, 5000, 700, EventType.Hold);
            AssertEvent(cells[1], 2, 2.5f, 5000, 700, EventType.ProcessAlarm);
            AssertEvent(cells[2], 3, (short)-7, 5000, 700, EventType.ProcessAlarm);
            Assert.Same(variables[1], cells[0].Variable);
            Assert.Same(variables[2], cells[1].Variable);
            Assert.Null(cells[2].Variable);
            Assert.Equal((AnalogEventStatus)0x0203, cells[1].Status);
            Assert.Equal((AlarmReasonCode)4, cells[2].Reason);
        }

        [Fact]
        public void AnalogAlarmValueTypesAndEventTypeFromStatus()
        {
            // With a null variable map, every value is typed by the wire type byte alone.
            AnalogProcessAlarmCell[] cells = ReadAnalog(null, 11, delegate(IBinaryWriter w)
            {
                AnalogCell(w, 1, 0x0000, DataType.Types.BOOL); w.Write(false);
                // Status 0x0200 reads as a boolean event. 0x0300 is readable, but asking for its
                // event type throws.
                AnalogCell(w, 2, 0x0200, DataType.Types.BOOL); w.Write(true);
                AnalogCell(w, 3, 0x0300, DataType.Types.BOOL); w.Write(true);
                // The same byte 0xFE reads as `sbyte` -2 for `INT_8` and as `byte` 254 for
                // `UINT_8`.
                AnalogCell(w, 4, 0, DataType.Types.INT_8); w.Write((byte)0xFE);
                AnalogCell(w, 5, 0, DataType.Types.UINT_8); w.Write((byte)0xFE);
                AnalogCell(w, 6, 0, DataType.Types.UINT_16); w.Write((ushort)65000);
                AnalogCell(w, 7, 0, DataType.Types.INT_32); w.Write(-70000);
                AnalogCell(w, 8, 0, DataType.Types.UINT_32); w.Write(4000000000u);
                // The bit pattern is written unsigned and read back as the signed `long`
                // -5000000000 for `INT_64`.
                AnalogCell(w, 9, 0, DataType.Types.INT_64); w.Write(unchecked((ulong)-5000000000L));
                AnalogCell(w, 10, 0, DataType.Types.UINT_64); w.Write(10000000000000000000UL);
                AnalogCell(w, 11, 0, DataType.Types.FP_64); w.Write(-0.125);
            });
            Assert.Equal(EventType.ProcessAlarm, cells[0].Type);
            Assert.Equal(EventType.BooleanEvent, cells[1].Type);
            Assert.Throws<NotSupportedException>(delegate { return cells[2].Type; });
            object[] values = new object[] { false, true, true, (sbyte)-2, (byte)0xFE, (ushort)65000, -70000, 4000000000u,
                -5000000000L, 10000000000000000000UL, -0.125 };
            for (int i = 0; i < values.Length; i++)
            {
                Assert.Equal(values[i], cells[i].Value);
            }

            // a type the switch does not know: no value without a variable, refused with one
            Action<IBinaryWriter> text = delegate(IBinaryWriter w) { AnalogCell(w, 12, 0, DataType.Types.STRING); };
            // Without a variable, a `STRING` cell is read with a null value, and the message still
            // parses to its full size.
            Assert.Null(ReadAnalog(null, 1, text)[0].Value);
            Dictionary<uint, IVariable> variables = new Dictionary<uint, IVariable>();
            variables[12] = new Variable(DataType.Types.STRING);
            // Once a variable declares the type, the read itself throws.
            Assert.Throws<NotSupportedException>(delegate { ReadAnalog(variables, 1, text); });
        }

        [Fact]
        public void ApplicationRevisionListsTheSixRevisions()
        {
            ApplicationRevision revision = new ApplicationRevision();
            // Only the backup flash minor revision is set, to 1700000000 seconds. The other five
            // keep the constructor's values, which print as 1 to 5 seconds past the epoch.
            revision.BackupFlashMinorRev = new TimeType(1700000000);
            // Each revision prints as `Name=yyyy-MM-dd HH:mm:ss` followed by a space, including
            // after the last one.
            string text = "RunningMajorRev=1970-01-01 00:00:01 RunningMinorRev=1970-01-01 00:00:02 "
                + "ActiveFlashMajorRev=1970-01-01 00:00:03 ActiveFlashMinorRev=1970-01-01 00:00:04 "
                + "BackupFlashMajorRev=1970-01-01 00:00:05 BackupFlashMinorRev=2023-11-14 22:13:20 ";
            Assert.Equal(text, revision.ToString());

            // the same text wherever the library runs
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // The Thai culture uses the Buddhist calendar by default, so any culture-sensitive
                // formatting would print a different year and fail this check.
                CultureInfo.CurrentCulture = new CultureInfo("th-TH");
                Assert.Equal(text, revision.ToString());
            }
            finally
            {
                // The current culture is restored even on failure so later tests see the original
                // culture.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
