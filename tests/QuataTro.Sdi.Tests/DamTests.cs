/*
 * Round-trips the DAM and profiler messages through their binary form. Requests are written with
 * Sent, which checks the 12-byte header. Replies are hand-built with Header and Time and parsed
 * back with ReadAll, which demands that every byte be consumed. Each test pins exact byte layouts,
 * the offsets at which data messages place each variable, and how the classes behave when counts,
 * sizes or buffers don't match. The helpers stamp one user context, Ctx, so a header check can
 * tell a context that was kept from one that was dropped.
 */
using System;
using System.IO;
using QuataTro.Automation;
using QuataTro.Sdi;
using QuataTro.Util;
using Xunit;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// The DAM and profiler messages: profiler config and reset, noop, var lists, EGD lists, profiler lists.
    /// </summary>
    public class DamTests
    {
        /// <summary>
        /// User context stamped by WithCtx and Header. Sent fails unless it survives the write, so
        /// a reply that does not take its context from its request shows up here.
        /// </summary>
        private const uint Ctx = 0xCAFE0005;

        /// <summary>
        /// Types for the var-list walks, made by casting the type enum. GetNextVar uses them to
        /// know how many value bytes each variable takes.
        /// </summary>
        private static readonly DataType Bool = (DataType)DataType.Types.BOOL;
        private static readonly DataType Int16 = (DataType)DataType.Types.INT_16;
        private static readonly DataType Int32 = (DataType)DataType.Types.INT_32;
        private static readonly DataType Fp64 = (DataType)DataType.Types.FP_64;

        /// <summary>
        /// Returns the same message so that a constructor call can be wrapped inline. The context
        /// has to be set before Wire.Bytes, because Sent compares the written header with Ctx.
        /// </summary>
        private static T WithCtx<T>(T msg) where T : SdiMessage
        {
            msg.Hdr.UserContext = Ctx;
            return msg;
        }

        /// <summary>Writes the message and checks its header: type, user context, and MsgSize == bytes written.</summary>
        private static byte[] Sent(SdiMessage msg, SdiMsgType type, int payload)
        {
            byte[] bytes = Wire.Bytes(msg);
            // The header is 12 bytes. A var-list add with three tokens, for example, must come to
            // 12 + 8 + 12 = 32 bytes.
            Assert.Equal(12 + payload, bytes.Length);
            // MsgSize counts the header too, and writing must store it in the message object as
            // well as in the bytes.
            Assert.Equal((uint)bytes.Length, msg.Hdr.MsgSize);
            SdiHeader hdr;
            Wire.Open(bytes, out hdr);
            Assert.Equal(type, hdr.MsgType);
            Assert.Equal((uint)bytes.Length, hdr.MsgSize);
            Assert.Equal(Ctx, hdr.UserContext);
            return bytes;
        }

        /// <summary>Reads the message and checks that it took every byte.</summary>
        private static void ReadAll(SdiMessage msg, IBinaryReader reader, byte[] bytes)
        {
            msg.Read(reader);
            // BytesRead counts from the first header byte, so a Read that leaves payload unread or
            // reads past it fails here.
            Assert.Equal(bytes.Length, reader.BytesRead);
        }

        /// <summary>
        /// Hand-writes a reply header as a controller would send it, with MsgSize covering the
        /// header plus the given payload length.
        /// </summary>
        private static void Header(IBinaryWriter w, SdiMsgType type, int payload)
        {
            SdiHeader hdr = new SdiHeader();
            hdr.MsgType = type;
            hdr.MsgSize = (uint)(12 + payload);
            hdr.UserContext = Ctx;
            hdr.Write(w, false);
        }

        /// <summary>
        /// The 8-byte timestamp that every data message here begins with: 32-bit seconds, then
        /// 32-bit nanoseconds.
        /// </summary>
        private static void Time(IBinaryWriter w)
        {
            w.Write(1700000000u);
            w.Write(500);
        }

        private static void AssertTime(TimeSpec ts)
        {
            Assert.Equal(1700000000u, ts.Seconds);
            Assert.Equal(500, ts.Nanoseconds);
        }

        [Fact]
        public void ProfilerConfigAndReset()
        {
            Sent(WithCtx(new GetProfilerConfigSend()), SdiMsgType.GetProfilerConfig, 0);
            Sent(WithCtx(new ProfilerResetSend()), SdiMsgType.ProfilerReset, 0);

            // Two replies sit back to back in one buffer, so each Read must stop at its own
            // message boundary.
            byte[] bytes = Wire.Build(delegate(IBinaryWriter w)
            {
                Header(w, SdiMsgType.ProfilerReset, 0);
                Header(w, SdiMsgType.GetProfilerConfig, 10);
                w.Write((ushort)1);
                w.Write(25000000UL);
            });
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            new ProfilerResetReply(hdr).Read(reader);
            // The reset reply has no payload, so the reader is left at 12, the start of the second
            // header.
            Assert.Equal(12, reader.BytesRead);

            // The second header is read by hand from the same reader, because Wire.Open returned
            // only the first.
            hdr = new SdiHeader();
            hdr.Read(reader);
            GetProfilerConfigReply config = new GetProfilerConfigReply(hdr);
            // The payload is a 2-byte enabled flag and an 8-byte tick rate, so the reader ends at
            // 12 + 12 + 10 = 34, the buffer length.
            ReadAll(config, reader, bytes);
            Assert.Equal(1, config.ProfilerEnabled);
            Assert.Equal(25000000UL, config.TicksPerSec);
        }

        [Fact]
        public void NoopReplyKeepsUserContext()
        {
            DamNoopRqst rqst = WithCtx(new DamNoopRqst());
            Sent(rqst, SdiMsgType.Noop, 0);
            // The reply is built from the request and never passes through WithCtx, so the context
            // that Sent checks must come from the request.
            Sent(new DamNoopRply(rqst), SdiMsgType.Noop, 0);
        }

        [Fact]
        public void VarListAddDataAndDelete()
        {
            DamVarListAddRqst add = WithCtx(new DamVarListAddRqst());
            add.FrameRateMultiplier = 4;
            add.GetAttributes = true;
            add.AddVar(0x06000010);
            add.AddVar(0x01000020);
            add.AddVar(0x0B000030);
            // The 8-byte fixed part is a 2-byte frame rate multiplier, a 2-byte attributes flag
            // and a 4-byte count. After it come 4 bytes per token, little-endian, as the first
            // token in the slice shows.
            byte[] bytes = Sent(add, SdiMsgType.DamVarListAdd, 8 + 12);
            Assert.Equal(new byte[] { 4, 0, 1, 0, 3, 0, 0, 0, 0x10, 0, 0, 6 }, bytes[12..24]);

            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            DamVarListAddRqst back = new DamVarListAddRqst(hdr);
            ReadAll(back, reader, bytes);
            Assert.Equal(4, back.FrameRateMultiplier);
            Assert.True(back.GetAttributes);
            Assert.Equal(3, back.NumVars);
            Assert.Equal(add.Tokens, back.Tokens);
            Sent(new DamVarListAddRply(add), SdiMsgType.DamVarListAdd, 0);

            bytes = Wire.Build(delegate(IBinaryWriter w)
            {
                // Payload 8 + 6 + 3 + 10: the timestamp, then each value followed by its 2-byte
                // quality word. An Int32 takes 4 + 2, a Bool 1 + 2 and an Fp64 8 + 2.
                Header(w, SdiMsgType.DamVarListData, 8 + 6 + 3 + 10);
                Time(w);
                w.Write(-7);
                w.Write((ushort)0x00C0);
                w.Write(true);
                w.Write((ushort)0x0001);
                w.Write(2.5);
                w.Write((ushort)0x0040);
            });
            reader = Wire.Open(bytes, out hdr);
            DamVarListDataMsg data = new DamVarListDataMsg(hdr);
            // Tells the message that a quality word follows each value. The offsets checked below
            // depend on it.
            data.HasAttributes = true;
            ReadAll(data, reader, bytes);
            AssertTime(data.TimeStamp);

            // Null starts the walk at the first variable, right after the timestamp, so its value
            // sits at offset 8 of Data.
            DamVarListDataMsg.Var var = data.GetNextVar(Int32, null);
            Assert.Equal(-7, var.GetValue());
            Assert.Equal(0xC0, (int)var.Quality);
            // SetValue writes into Data in place and leaves the quality word as it was.
            Assert.True(var.SetValue(42));
            Assert.Equal(42, BitConverter.ToInt32(data.Data, 8));
            Assert.Equal(0xC0, (int)var.Quality);
            var = data.GetNextVar(Bool, var);
            // 14 = 8 for the timestamp + 4 for the Int32 + 2 for its quality word.
            Assert.Equal(14, var.Offset);
            Assert.Equal(true, var.GetValue());
            Assert.Equal(1, (int)var.Quality);
            var = data.GetNextVar(Fp64, var);
            // 17 = 14 + 1 for the Bool + 2 for its quality word.
            Assert.Equal(17, var.Offset);
            Assert.Equal(2.5, var.GetValue());
            Assert.Equal(0x40, (int)var.Quality);

            DamVarListDeleteRqst del = WithCtx(new DamVarListDeleteRqst());
            Sent(del, SdiMsgType.DamVarListDelete, 0);
            Sent(new DamVarListDeleteRply(del), SdiMsgType.DamVarListDelete, 0);
        }

        [Fact]
        public void EgdListAddDataAndDelete()
        {
            DamIONetEgdListAddRqst io = WithCtx(new DamIONetEgdListAddRqst());
            io.FrameRateMultiplier = 2;
            io.GetPrevote = true;
            io.ProducerID = 0x0A0B0C0D;
            io.AddVar("Pump1");
            io.AddVar("Ventil°");
            // Payload 12 + 7 + 10. The fixed part is the frame rate multiplier and prevote flag (2
            // bytes each), a 4-byte producer ID and a 4-byte name count. The name sizes match a
            // 2-byte length plus UTF-8 bytes: 'Pump1' is 2 + 5, 'Ventil°' is 2 + 8.
            byte[] bytes = Sent(io, SdiMsgType.DamIONetEGDListAdd, 12 + 7 + 10);
            Assert.Equal(new byte[] { 2, 0, 1, 0, 0x0D, 0x0C, 0x0B, 0x0A, 2, 0, 0, 0 }, bytes[12..24]);
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            DamIONetEgdListAddRqst ioBack = new DamIONetEgdListAddRqst(hdr);
            ReadAll(ioBack, reader, bytes);
            Assert.True(ioBack.GetPrevote);
            Assert.Equal(io.VarNames, ioBack.VarNames);

            DamEgdListAddRqst egd = WithCtx(new DamEgdListAddRqst());
            egd.FrameRateMultiplier = 2;
            egd.ProducerID = 0x0A0B0C0D;
            egd.AddVar("Pump1");
            egd.AddVar("Ventil°");
            // The plain EGD add has no prevote field, so its fixed part is 10 bytes and the count
            // sits two bytes earlier than in the IONet form.
            bytes = Sent(egd, SdiMsgType.DamEGDListAdd, 10 + 7 + 10);
            Assert.Equal(new byte[] { 2, 0, 0x0D, 0x0C, 0x0B, 0x0A, 2, 0, 0, 0 }, bytes[12..22]);
            reader = Wire.Open(bytes, out hdr);
            DamEgdListAddRqst egdBack = new DamEgdListAddRqst(hdr);
            ReadAll(egdBack, reader, bytes);
            Assert.Equal(0x0A0B0C0Du, egdBack.ProducerID);
            Assert.Equal(egd.VarNames, egdBack.VarNames);
            Sent(new DamIONetEgdListAddRply(io), SdiMsgType.DamIONetEGDListAdd, 0);
            Sent(new DamEgdListAddRply(egd), SdiMsgType.DamEGDListAdd, 0);

            bytes = Wire.Build(delegate(IBinaryWriter w)
            {
                // Payload 10 + 7 + 3 + 5. It holds the timestamp, an entries-per-var byte and an
                // invalid-list byte, then per variable a type byte, a 2-byte health word and a
                // value sized by the type: 4 for FP_32, none for the unknown 0xEE and 2 for
                // INT_16.
                Header(w, SdiMsgType.DamEGDListData, 10 + 7 + 3 + 5);
                Time(w);
                w.Write((byte)1);
                w.Write((byte)0x02);
                w.Write((byte)DataType.Types.FP_32);
                w.Write((ushort)0x0003);
                w.Write(1.25f);
                w.Write((byte)0xEE);
                w.Write((ushort)0x0100);
                w.Write((byte)DataType.Types.INT_16);
                w.Write((ushort)0);
                w.Write((short)-5);
            });
            reader = Wire.Open(bytes, out hdr);
            DamEgdListDataMsg data = new DamEgdListDataMsg(hdr);
            ReadAll(data, reader, bytes);
            AssertTime(data.TimeStamp);
            Assert.Equal(1, data.NumEntriesPerVar);
            Assert.Equal(2, data.InvalidListFlags);

            // Each EGD variable carries its own type byte, so unlike the var list GetNextVar takes
            // no type.
            DamEgdListDataMsg.Var var = data.GetNextVar(null);
            Assert.Equal((int)DataType.Types.FP_32, var.DataTypeByte);
            Assert.Equal(3, var.HealthWord);
            Assert.Equal(1.25f, var.GetValue());
            var = data.GetNextVar(var);
            // An unknown type byte is kept as read, but DataType reports UNDEFINED and there is no
            // value.
            Assert.Equal(0xEE, var.DataTypeByte);
            Assert.True(var.DataType == DataType.UNDEFINED);
            Assert.Equal(0x100, var.HealthWord);
            Assert.Null(var.GetValue());
            var = data.GetNextVar(var);
            // 20 = 10 fixed + 7 for the FP_32 variable + 3 for the valueless one, so the unknown
            // type took no value bytes.
            Assert.Equal(20, var.Offset);
            Assert.Equal(0, var.HealthWord);
            Assert.Equal((short)-5, var.GetValue());
            Assert.Null(data.GetNextVar(var));

            DamIONetEgdListDeleteRqst ioDel = WithCtx(new DamIONetEgdListDeleteRqst());
            Sent(ioDel, SdiMsgType.DamIONetEGDListDelete, 0);
            Sent(new DamIONetEgdListDeleteRply(ioDel), SdiMsgType.DamIONetEGDListDelete, 0);
            DamEgdListDeleteRqst egdDel = WithCtx(new DamEgdListDeleteRqst());
            Sent(egdDel, SdiMsgType.DamEGDListDelete, 0);
            Sent(new DamEgdListDeleteRply(egdDel), SdiMsgType.DamEGDListDelete, 0);
        }

        [Fact]
        public void ProfilerListAddDataAndDelete()
        {
            DamProfilerListAddSend add = WithCtx(new DamProfilerListAddSend());
            add.FrameRateMultiplier = 3;
            add.StartFrame = 500;
            add.NumFrames = 12;
            // A rejected setter throws GEException and keeps the old value. Here 500 and 12 are
            // accepted, while 512 and 13 are refused.
            Assert.Throws<GEException>(delegate { add.StartFrame = 512; });
            Assert.Throws<GEException>(delegate { add.NumFrames = 13; });
            Assert.Equal(500, add.StartFrame);
            Assert.Equal(12, add.NumFrames);
            add.AddTask("Task1");
            add.AddTask("Über");
            byte[] bytes = Sent(add, SdiMsgType.DamProfilerListAdd, 10 + 7 + 7);
            // The fixed part is the frame rate multiplier, then NumFrames, then StartFrame (500 as
            // F4 01), each 2 bytes, then a 4-byte task count. NumFrames comes before StartFrame on
            // the wire.
            Assert.Equal(new byte[] { 3, 0, 12, 0, 0xF4, 1, 2, 0, 0, 0 }, bytes[12..22]);
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            // Skips the 10-byte fixed part to read the task names directly. 'Über' takes 2 + 5
            // bytes, the same as 'Task1'.
            reader.ReadByteArray(10);
            Assert.Equal("Task1", reader.ReadLpString());
            Assert.Equal("Über", reader.ReadLpString());

            bytes = Wire.Build(delegate(IBinaryWriter w)
            {
                // Payload 11 + 3 * 32: a 2-byte version, the timestamp and a 1-byte invalid-list
                // value. Then come three 32-byte records, each a 4-byte sample count, three floats
                // and two 64-bit sums. Record i holds i, i + 0.5, i + 0.25, i + 0.75, i * 1000 and
                // i * 1000000.
                Header(w, SdiMsgType.DamProfilerListData, 11 + 3 * 32);
                w.Write((ushort)2);
                Time(w);
                w.Write((byte)1);
                for (uint i = 1; i <= 3; i++)
                {
                    w.Write(i);
                    w.Write(i + 0.5f);
                    w.Write(i + 0.25f);
                    w.Write(i + 0.75f);
                    w.Write(i * 1000UL);
                    w.Write(i * 1000000UL);
                }
            });
            reader = Wire.Open(bytes, out hdr);
            // Built without a header and read from the payload onward. With (2, 1) the three
            // records split into one frame record first and two task records after it.
            DamProfilerListData list = new DamProfilerListData(2, 1);
            ReadAll(list, reader, bytes);
            Assert.Equal(2, list.Data.MsgVersion);
            AssertTime(list.Data.Time);
            Assert.Equal(1, list.Data.InvalidList);
            Assert.Single(list.Data.FrameData);
            Assert.Equal(2, list.Data.TaskData.Count);
            ProfilerData frame = list.Data.FrameData[0];
            Assert.Equal(1u, frame.NumSamples);
            Assert.Equal(1.5f, frame.CurTicks);
            Assert.Equal(1.25f, frame.MinTicks);
            Assert.Equal(1.75f, frame.MaxTicks);
            Assert.Equal(1000UL, frame.SumTicks);
            // The last task record is record 3: 3 samples and a squared sum of 3 * 1000000.
            Assert.Equal(3u, list.Data.TaskData[1].NumSamples);
            Assert.Equal(3000000UL, list.Data.TaskData[1].SumSqTicks);

            bytes = Sent(WithCtx(new DamProfilerListDeleteSend()), SdiMsgType.DamProfilerListDelete, 0);
            // The first 4 header bytes are the message type code, and this pins the number sent
            // for this message.
            Assert.Equal(1011, BitConverter.ToInt32(bytes, 0));
        }

        [Fact]
        public void ListAddReadCountsAndBadSizes()
        {
            byte[] bytes = Wire.Build(delegate(IBinaryWriter w)
            {
                // The fixed part holds a flag of 2 and a count of 5, but only one token follows
                // it.
                Header(w, SdiMsgType.DamVarListAdd, 8 + 4);
                w.Write((ushort)1);
                w.Write((ushort)2);
                w.Write(5);
                w.Write(0x06000010u);
            });
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            DamVarListAddRqst add = new DamVarListAddRqst(hdr);
            ReadAll(add, reader, bytes);
            // A flag of 2 reads as false, so GetAttributes is not a plain non-zero test.
            Assert.False(add.GetAttributes);
            // NumVars keeps the count as sent. Tokens holds only what fits in MsgSize: 4 payload
            // bytes after the fixed part give one token.
            Assert.Equal(5, add.NumVars);
            Assert.Equal(new uint[] { 0x06000010 }, add.Tokens);
            reader = Wire.Open(bytes, out hdr);
            // A 7-byte payload is shorter than the 8-byte fixed part, and Read rejects it instead
            // of reading on.
            hdr.MsgSize = 12 + 7;
            Assert.Throws<InvalidDataException>(delegate { new DamVarListAddRqst(hdr).Read(reader); });

            reader = Wire.Open(Wire.Build(delegate(IBinaryWriter w)
            {
                Header(w, SdiMsgType.DamIONetEGDListAdd, 12);
                w.Write(0UL);
                // A name count of -1 with no name bytes after it is rejected, in the IONet add and
                // in the plain EGD add below.
                w.Write(-1);
            }), out hdr);
            Assert.Throws<InvalidDataException>(delegate { new DamIONetEgdListAddRqst(hdr).Read(reader); });
            reader = Wire.Open(Wire.Build(delegate(IBinaryWriter w)
            {
                Header(w, SdiMsgType.DamEGDListAdd, 10);
                w.Write((ushort)0);
                w.Write(0u);
                w.Write(-1);
            }), out hdr);
            Assert.Throws<InvalidDataException>(delegate { new DamEgdListAddRqst(hdr).Read(reader); });
        }

        [Fact]
        public void VarListDataWithoutAttributesAndBadSizes()
        {
            // A data message built for sending. The 14-byte buffer holds the timestamp, an Int32
            // and an Int16, with no quality words because attributes are off.
            DamVarListDataMsg sent = new DamVarListDataMsg(Ctx, false, new byte[8 + 4 + 2]);
            sent.TimeStamp = new TimeSpec(1700000000u, 500);
            DamVarListDataMsg.Var var = sent.GetNextVar(Int32, null);
            Assert.True(var.SetValue(-9));
            var = sent.GetNextVar(Int16, var);
            // 12 = 8 + 4, because no quality word follows the Int32 when attributes are off.
            Assert.Equal(12, var.Offset);
            Assert.True(var.SetValue(300));
            // 70000 does not fit an Int16, so SetValue returns false, while 300 fits.
            Assert.False(var.SetValue(70000));
            // Without attributes there is no quality word to hold it, so the set is dropped and
            // the getter returns 0.
            var.Quality = (LiveQualityFlag)0xC0;
            Assert.Equal(0, (int)var.Quality);
            byte[] bytes = Sent(sent, SdiMsgType.DamVarListData, 14);
            // After the 12-byte header and the 8-byte timestamp come -9 as F7 FF FF FF and 300 as
            // 2C 01, little-endian.
            Assert.Equal(new byte[] { 0xF7, 0xFF, 0xFF, 0xFF, 0x2C, 1 }, bytes[20..]);

            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            DamVarListDataMsg back = new DamVarListDataMsg(hdr);
            ReadAll(back, reader, bytes);
            AssertTime(back.TimeStamp);
            Assert.Equal((short)300, back.GetVar(Int16, 12).GetValue());
            // Offset 14 is the end of Data, so GetVar finds no Int16 there and returns null.
            Assert.Null(back.GetVar(Int16, 14));

            // Attributes are on but the buffer is 13 bytes, so the quality word after the Int32
            // would need bytes 12 and 13. Only byte 12 exists, so nothing is written and the
            // getter returns 0.
            DamVarListDataMsg tight = new DamVarListDataMsg(Ctx, true, new byte[8 + 4 + 1]);
            var = tight.GetNextVar(Int32, null);
            var.Quality = (LiveQualityFlag)0xC0;
            Assert.Equal(0, (int)var.Quality);
            Assert.Equal(0, tight.Data[12]);

            reader = Wire.Open(bytes, out hdr);
            // A MsgSize of 8 is smaller than the header itself, and Read rejects it.
            hdr.MsgSize = 8;
            Assert.Throws<InvalidDataException>(delegate { new DamVarListDataMsg(hdr).Read(reader); });
        }

        [Fact]
        public void EgdDataShortDataAndTypeByte()
        {
            // The 9-byte buffer is one short of the 10-byte fixed part. The entries byte at index
            // 8 takes the set, the invalid-list byte at index 9 does not and reads 0, and no
            // variable can start.
            DamEgdListDataMsg shortData = new DamEgdListDataMsg(Ctx, new byte[9]);
            shortData.NumEntriesPerVar = 3;
            shortData.InvalidListFlags = 5;
            Assert.Equal(3, shortData.NumEntriesPerVar);
            Assert.Equal(0, shortData.InvalidListFlags);
            Assert.Null(shortData.GetNextVar(null));

            DamEgdListDataMsg sent = new DamEgdListDataMsg(Ctx, new byte[10 + 3 + 7]);
            DamEgdListDataMsg.Var var = sent.GetNextVar(null);
            // A zeroed type byte reads as UNDEFINED.
            Assert.True(var.DataType == DataType.UNDEFINED);
            // Setting UNDEFINED writes 0xFF into the type byte. The health word goes out
            // little-endian as 02 01.
            var.DataType = DataType.UNDEFINED;
            var.Health = (VarHealthFlag)0x0102;
            var = sent.GetNextVar(var);
            // 13 = 10 + 3, because an undefined variable is only its type byte and health word.
            Assert.Equal(13, var.Offset);
            var.DataType = (DataType)DataType.Types.UINT_32;
            // The type is set first, since the value's size follows from it. 123456 goes out as 40
            // E2 01 00, after type byte 7 and a zero health word.
            Assert.True(var.SetValue(123456u));
            byte[] bytes = Sent(sent, SdiMsgType.DamEGDListData, 20);
            // The slice starts after the 12-byte header and the 10-byte fixed part.
            Assert.Equal(new byte[] { 0xFF, 2, 1, 7, 0, 0, 0x40, 0xE2, 1, 0 }, bytes[22..]);

            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            DamEgdListDataMsg back = new DamEgdListDataMsg(hdr);
            ReadAll(back, reader, bytes);
            // Skips the first variable and reads the second one's value.
            Assert.Equal(123456u, back.GetNextVar(back.GetNextVar(null)).GetValue());
        }
    }
}
