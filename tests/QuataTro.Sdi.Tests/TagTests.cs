/*
 * Round-trips the workstation tag messages through Wire and feeds hand-laid bodies from a fake
 * peer. The hand-laid bodies check that counts past the message end are refused and that shorter
 * bodies from older peers still parse. Pass is the core: it serializes and checks MsgSize and the
 * header fields. It then lets a Receiver build the reading class and asserts Read consumes exactly
 * MsgSize bytes. Replies are built from the received request, so the user context set on a request
 * comes back on its reply. Tag values are placed through bindings and offsets and fetched again
 * through GetVar and GetNextVar.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using QuataTro.Automation;
using QuataTro.Sdi;
using QuataTro.Sdi.Workstation;
using QuataTro.Util;
using Xunit;
using WsHeader = QuataTro.Sdi.Workstation.WorkstationSdiHeader;
using WsType = QuataTro.Sdi.Workstation.WorkstationSdiMsgType;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// The workstation tag messages: reading, writing and forcing tags, tag lists and change-detect lists.
    /// </summary>
    public class TagTests
    {
        /// <summary>
        /// Shared DataType instances cast from the type enum, used both to lay out and to read
        /// values.
        /// </summary>
        private static readonly DataType Int16Type = (DataType)DataType.Types.INT_16;
        private static readonly DataType Int32Type = (DataType)DataType.Types.INT_32;
        private static readonly DataType Fp32Type = (DataType)DataType.Types.FP_32;

        /// <summary>Makes the receiving side of a message from the headers read.</summary>
        private delegate SdiMessage Receiver(WsHeader wh);

        /// <summary>
        /// Writes the message, checks its size, types and user context, then lets the receiver's class read it
        /// (exactly the bytes announced) and returns it.
        /// </summary>
        private static SdiMessage Pass(SdiMessage msg, WsType type, uint userContext, Receiver receiver)
        {
            byte[] bytes = Wire.Bytes(msg);
            // Serializing must leave MsgSize on the sent message equal to the real byte count.
            Assert.Equal((uint)bytes.Length, msg.Hdr.MsgSize);
            WsHeader wh;
            IBinaryReader reader = Wire.OpenWorkstation(bytes, out wh);
            Assert.Equal(SdiMsgType.WorkstationMessage, wh.Hdr.MsgType);
            Assert.Equal(type, wh.WorkstationSdiMsgType);
            Assert.Equal(userContext, wh.Hdr.UserContext);
            // The receiver must build the class that matches the expected type; a mismatch shows
            // up as a failed read or size check.
            SdiMessage got = receiver(wh);
            Receive(got, reader);
            return got;
        }

        private static void Receive(SdiMessage msg, IBinaryReader reader)
        {
            msg.Read(reader);
            // Equality with MsgSize catches both fields left unread and reads past the announced
            // end.
            Assert.Equal(msg.Hdr.MsgSize, reader.BytesRead);
        }

        /// <summary>A workstation message a peer sends: the headers, then the body the test lays out.</summary>
        private static IBinaryReader Peer(WsType type, Action<IBinaryWriter> body, out WsHeader wh)
        {
            // Peer messages carry user context 0.
            return Wire.OpenWorkstation(Wire.WorkstationMessage(type, 0, body), out wh);
        }

        /// <summary>A TagVarsWrite body a peer sends: mask, time stamp, one INT_16 variable, then the given bytes.</summary>
        private static Action<IBinaryWriter> OneWriteVar(int arrayLength, byte[] rest)
        {
            return delegate(IBinaryWriter w)
            {
                w.Write(new byte[12]);
                // Variable count of one.
                w.Write(1);
                w.WriteLpString("Speed");
                w.Write((int)DataType.Types.INT_16);
                // The array length is taken as given, so callers can announce more elements than
                // the bytes that follow, as in the 1000-element case.
                w.Write(arrayLength);
                w.Write(rest);
            };
        }

        private static string[] Names(StringCollection names)
        {
            string[] result = new string[names.Count];
            // Copied to an array so xUnit compares the names element by element.
            names.CopyTo(result, 0);
            return result;
        }

        [Fact]
        public void TagVarsReadJob()
        {
            TagVarsReadRqst rqst = new TagVarsReadRqst();
            rqst.Hdr.UserContext = 71;
            rqst.VarNames.Add("Tank.Level");
            rqst.VarNames.Add("Pümpe");
            // The casts hold because each receiver returns the class named by its type.
            TagVarsReadRqst got = (TagVarsReadRqst)Pass(rqst, WsType.TagVarsRead, 71, delegate(WsHeader h) { return new TagVarsReadRqst(h); });
            Assert.Equal(new string[] { "Tank.Level", "Pümpe" }, Names(got.VarNames));

            TagVarsReadRply rply = new TagVarsReadRply(got);
            // The third argument of AddVar is the writable flag, which comes back as
            // BindingFlags.Writable.
            TagListVarBinding first = rply.AddVar(Int32Type, 1, true);
            TagListVarBinding second = rply.AddVar(Fp32Type, 2, false);
            // Values are set only after the buffer is allocated, at the offsets AddVar gave each
            // binding.
            rply.AllocateDataBuffer();
            // SetValue returns true when the value is stored.
            Assert.True(rply.GetVar(Int32Type, 1, first.Offset).SetValue(-7));
            Assert.True(rply.GetVar(Fp32Type, 2, second.Offset).SetValue(new float[] { 1.5f, -2.5f }));
            rply.TimeStamp = new TimeSpec(1700, 5);
            TagVarsReadRply answer = (TagVarsReadRply)Pass(rply, WsType.TagVarsRead, 71, delegate(WsHeader h) { return new TagVarsReadRply(h); });
            Assert.Equal(TagListVarBinding.BindingFlags.Writable, answer.GetVarBinding(0).Flags);
            Assert.Equal(DataType.Types.FP_32, answer.GetVarBinding(1).DataType.TypeEnum);
            Assert.Equal(2, answer.GetVarBinding(1).ArrayLength);
            // The offset assigned on the sending side reaches the receiver unchanged.
            Assert.Equal(second.Offset, answer.GetVarBinding(1).Offset);
            Assert.Equal(1700u, answer.TimeStamp.Seconds);
            // A null previous var starts at the first binding; -1 fetches the whole array, so the
            // FP_32 entry returns both floats.
            TagListVar var = answer.GetNextVar(Int32Type, 1, null, -1);
            Assert.Equal(-7, var.GetValue());
            var = answer.GetNextVar(Fp32Type, 2, var, -1);
            Assert.Equal(new float[] { 1.5f, -2.5f }, var.GetValue());
        }

        [Fact]
        public void TagVarsWriteForceAndRemoveForceJob()
        {
            TagVarsWriteRqst rqst = new TagVarsWriteRqst();
            rqst.Hdr.UserContext = 72;
            rqst.TimeStamp = new TimeSpec(1701, 9);
            rqst.LogSetValueWrites = false;
            rqst.AddVar("Speed", new TagListVar(Int16Type, 1, -3, true, false, -1));
            // A STRING of array length 8 holding a five-character text; the length 8 travels in
            // the binding.
            rqst.AddVar("Label", new TagListVar(DataType.STRING, 8, "héllo", true, false, -1));
            TagVarsWriteRqst got = (TagVarsWriteRqst)Pass(rqst, WsType.TagVarsWrite, 72, delegate(WsHeader h) { return new TagVarsWriteRqst(h); });
            Assert.Equal(new string[] { "Speed", "Label" }, Names(got.VarNames));
            Assert.Equal(DataType.Types.STRING, got.GetVarBinding(1).DataType.TypeEnum);
            Assert.Equal(8, got.GetVarBinding(1).ArrayLength);
            // An INT_16 value comes back as a short, so the expected value is cast.
            Assert.Equal((short)-3, got.GetVar(0).GetValue());
            Assert.Equal("héllo", got.GetVar(1).GetValue());
            Assert.False(got.LogSetValueWrites);
            Assert.Equal(1701u, got.TimeStamp.Seconds);

            TagVarsWriteRply rply = new TagVarsWriteRply(got);
            // Successful entries carry no text and code 0; the failing one keeps both its text and
            // its code.
            rply.AddStatus(true, null, 0);
            rply.AddStatus(false, "read only", 13);
            TagVarsWriteRply answer = (TagVarsWriteRply)Pass(rply, WsType.TagVarsWrite, 72, delegate(WsHeader h) { return new TagVarsWriteRply(h); });
            Assert.True(answer.GetStatus(0).OK);
            Assert.False(answer.GetStatus(1).OK);
            Assert.Equal("read only", answer.GetStatus(1).ErrorText);
            Assert.Equal(13u, answer.GetStatus(1).ErrorCode);

            TagVarsForceRqst force = new TagVarsForceRqst();
            force.AddVar("Speed", new TagListVar(Int16Type, 1, 9, true, false, -1));
            // No user context is set on the force request, so 0 is expected throughout this part.
            TagVarsForceRqst forced = (TagVarsForceRqst)Pass(force, WsType.TagVarsForce, 0, delegate(WsHeader h) { return new TagVarsForceRqst(h); });
            Assert.Equal((short)9, forced.GetVar(0).GetValue());
            // Bodiless replies must still round-trip with their size and type intact.
            Pass(new TagVarsForceRply(forced), WsType.TagVarsForce, 0, delegate(WsHeader h) { return new TagVarsForceRply(h); });
            TagVarsForceRemoveRqst removed = (TagVarsForceRemoveRqst)Pass(new TagVarsForceRemoveRqst(), WsType.TagVarsRemoveForce, 0,
                delegate(WsHeader h) { return new TagVarsForceRemoveRqst(h); });
            Pass(new TagVarsForceRemoveRply(removed), WsType.TagVarsRemoveForce, 0, delegate(WsHeader h) { return new TagVarsForceRemoveRply(h); });
        }

        [Fact]
        public void TagListAddDataAndDeleteJob()
        {
            TagListAddRqst add = new TagListAddRqst();
            add.Hdr.UserContext = 73;
            add.DeviceName = "Ctl1";
            add.MillisecondPeriod = 250;
            add.VarNames.Add("A");
            add.VarNames.Add("B");
            add.UserListName = "Mine";
            TagListAddRqst got = (TagListAddRqst)Pass(add, WsType.TagListAdd, 73, delegate(WsHeader h) { return new TagListAddRqst(h); });
            Assert.Equal("Ctl1", got.DeviceName);
            Assert.Equal(250, got.MillisecondPeriod);
            Assert.Equal(new string[] { "A", "B" }, Names(got.VarNames));
            Assert.Equal("Mine", got.UserListName);

            // The second variable starts right after the message size of one INT_32 value; this
            // reply sets offsets by hand.
            int secondOffset = TagListVar.TotalMsgBytes(Int32Type, 1, false);
            TagListAddRply rply = new TagListAddRply(got);
            rply.AddVar(Int32Type, 1, true).Offset = 0;
            rply.AddVar(Int16Type, 3, false).Offset = secondOffset;
            TagListAddRply bound = (TagListAddRply)Pass(rply, WsType.TagListAdd, 73, delegate(WsHeader h) { return new TagListAddRply(h); });
            Assert.Equal(TagListVarBinding.BindingFlags.Writable, bound.GetVarBinding(0).Flags);
            Assert.Equal(DataType.Types.INT_16, bound.GetVarBinding(1).DataType.TypeEnum);
            Assert.Equal(3, bound.GetVarBinding(1).ArrayLength);
            Assert.Equal(secondOffset, bound.GetVarBinding(1).Offset);

            TagListDataMsg data = new TagListDataMsg(73);
            data.TimeStamp = new TimeSpec(1702, 0);
            // The data buffer is exactly both variables' message sizes, with nothing spare.
            data.Data = new byte[secondOffset + TagListVar.TotalMsgBytes(Int16Type, 3, false)];
            TagListVar var = data.GetNextVar(Int32Type, 1, null, -1);
            var.SetValue(42);
            // Each variable carries its own time stamp and quality in the data besides the list's
            // time stamp.
            var.TimeStamp = new TimeSpec(1703, 0);
            var.Quality = (LiveQualityFlag)0x00C0;
            // Passing the first var continues the walk at the second binding's position.
            data.GetNextVar(Int16Type, 3, var, -1).SetValue(new short[] { 1, -2, 3 });
            TagListDataMsg received = (TagListDataMsg)Pass(data, WsType.TagListData, 73, delegate(WsHeader h) { return new TagListDataMsg(h); });
            Assert.Equal(1702u, received.TimeStamp.Seconds);
            var = received.GetNextVar(Int32Type, 1, null, -1);
            Assert.Equal(42, var.GetValue());
            Assert.Equal(1703u, var.TimeStamp.Seconds);
            Assert.Equal((LiveQualityFlag)0x00C0, var.Quality);
            Assert.Equal(new short[] { 1, -2, 3 }, received.GetNextVar(Int16Type, 3, var, -1).GetValue());

            TagListDeleteRqst delete = new TagListDeleteRqst();
            TagListDeleteRqst deleting = (TagListDeleteRqst)Pass(delete, WsType.TagListDelete, 0,
                delegate(WsHeader h) { return new TagListDeleteRqst(h); });
            TagListDeleteRply deleteRply = new TagListDeleteRply(deleting);
            deleteRply.ListExisted = true;
            TagListDeleteRply deleted = (TagListDeleteRply)Pass(deleteRply, WsType.TagListDelete, 0,
                delegate(WsHeader h) { return new TagListDeleteRply(h); });
            // The flag survives even though the delete request carries no fields of its own.
            Assert.True(deleted.ListExisted);
        }

        [Fact]
        public void TagChgDetectListJob()
        {
            TagChgDetectListAddRqst add = new TagChgDetectListAddRqst();
            add.Hdr.UserContext = 74;
            add.UseListTimeStamp = true;
            add.UseChgDetect = true;
            add.VarNames.Add("A");
            TagChgDetectListAddRqst got = (TagChgDetectListAddRqst)Pass(add, WsType.TagChgDetectListAdd, 74,
                delegate(WsHeader h) { return new TagChgDetectListAddRqst(h); });
            Assert.True(got.UseListTimeStamp);
            Assert.True(got.UseChgDetect);
            Assert.Equal("A", got.VarNames[0]);

            TagChgDetectListAddRply rply = new TagChgDetectListAddRply(got);
            rply.AddVar(Int16Type, 1, true);
            rply.AddVar(Int32Type, 1, false);
            TagChgDetectListAddRply bound = (TagChgDetectListAddRply)Pass(rply, WsType.TagChgDetectListAdd, 74,
                delegate(WsHeader h) { return new TagChgDetectListAddRply(h); });
            Assert.True(bound.UseChgDetect);
            Assert.True(bound.UseListTimeStamp);
            // TotalByteLength is two bytes more than the value: 2 + 2 = 4 for INT_16 and 4 + 2 = 6
            // for INT_32.
            Assert.Equal(4, bound.GetVarBinding(0).TotalByteLength);
            Assert.Equal(6, bound.GetVarBinding(1).TotalByteLength);

            // The second argument switches on change detection, as UseChgDetect on the received
            // message shows.
            TagChgDetectListDataMsg data = new TagChgDetectListDataMsg(74, true);
            data.UseListTimeStamp = true;
            data.ChgDetectMask = new byte[] { 0x03 };
            // The buffer is larger than needed; only DataUsedLength bytes are sent, grown by each
            // var's TotalNumBytes to 4 + 6 = 10.
            data.Data = new byte[32];
            TagListVar var = data.GetNextVar(Int16Type, 1, null, -1);
            var.SetValue(-5);
            data.DataUsedLength += var.TotalNumBytes;
            var = data.GetNextVar(Int32Type, 1, var, -1);
            var.SetValue(77);
            data.DataUsedLength += var.TotalNumBytes;
            TagChgDetectListDataMsg received = (TagChgDetectListDataMsg)Pass(data, WsType.TagChgDetectListData, 74,
                delegate(WsHeader h) { return new TagChgDetectListDataMsg(h); });
            Assert.True(received.UseChgDetect);
            Assert.True(received.UseListTimeStamp);
            Assert.Equal(new byte[] { 0x03 }, received.ChgDetectMask);
            Assert.Equal(10, received.Data.Length);
            // The offsets 0 and 4 follow from the first variable taking 4 bytes.
            Assert.Equal((short)-5, received.GetVar(Int16Type, 1, 0).GetValue());
            Assert.Equal(77, received.GetVar(Int32Type, 1, 4).GetValue());
        }

        [Fact]
        public void CountsBeyondTheMessageThrow()
        {
            WsHeader wh;
            // A variable count of 1000 with no names behind it must be refused.
            IBinaryReader reader = Peer(WsType.TagListAdd, delegate(IBinaryWriter w) { w.WriteLpString("C"); w.Write(new byte[9]); w.Write(1000u); }, out wh);
            Assert.Throws<InvalidDataException>(delegate { new TagListAddRqst(wh).Read(reader); });

            // A reply body whose counts cannot be met by the 16 bytes that follow.
            reader = Peer(WsType.TagListAdd, delegate(IBinaryWriter w) { w.Write(0u); w.Write(2); w.Write(new byte[16]); }, out wh);
            Assert.Throws<InvalidDataException>(delegate { new TagListAddRply(wh).Read(reader); });

            // Three variables announced, none sent.
            reader = Peer(WsType.TagVarsWrite, delegate(IBinaryWriter w) { w.Write(new byte[12]); w.Write(3); }, out wh);
            Assert.Throws<InvalidDataException>(delegate { new TagVarsWriteRqst(wh).Read(reader); });

            // One INT_16 variable of 1000 elements backed by only 10 bytes.
            reader = Peer(WsType.TagVarsWrite, OneWriteVar(1000, new byte[10]), out wh);
            Assert.Throws<InvalidDataException>(delegate { new TagVarsWriteRqst(wh).Read(reader); });

            // A negative status count.
            reader = Peer(WsType.TagVarsWrite, delegate(IBinaryWriter w) { w.Write(-1); }, out wh);
            Assert.Throws<InvalidDataException>(delegate { new TagVarsWriteRply(wh).Read(reader); });

            // A data length of 100 with only 4 bytes after it.
            reader = Peer(WsType.TagListData, delegate(IBinaryWriter w) { w.Write(new byte[8]); w.Write(100u); w.Write(new byte[4]); }, out wh);
            Assert.Throws<InvalidDataException>(delegate { new TagListDataMsg(wh).Read(reader); });

            // A length of 100 with nothing to back it.
            reader = Peer(WsType.TagChgDetectListData, delegate(IBinaryWriter w) { w.Write(new byte[10]); w.Write(100u); w.Write(0u); }, out wh);
            Assert.Throws<InvalidDataException>(delegate { new TagChgDetectListDataMsg(wh).Read(reader); });
        }

        [Fact]
        public void OlderPeersLeaveOutTrailingFields()
        {
            WsHeader wh;
            // The body ends after the names, so UserListName stays null.
            IBinaryReader reader = Peer(WsType.TagListAdd, delegate(IBinaryWriter w) { w.WriteLpString("C"); w.Write(new byte[9]); w.Write(1u); w.WriteLpString("A"); }, out wh);
            TagListAddRqst add = new TagListAddRqst(wh);
            Receive(add, reader);
            Assert.Equal(new string[] { "A" }, Names(add.VarNames));
            Assert.Null(add.UserListName);

            // The body ends after the variable's bytes, leaving out the trailing fields.
            reader = Peer(WsType.TagVarsWrite, OneWriteVar(1, new byte[] { 1, 0, 0, 0, 0, 0, 6, 0 }), out wh);
            TagVarsWriteRqst write = new TagVarsWriteRqst(wh);
            Receive(write, reader);
            Assert.Equal((short)6, write.GetVar(0).GetValue());
            // The missing field defaults to true.
            Assert.True(write.LogSetValueWrites);
        }

        [Fact]
        public void ChangeDetectSkipsUnchangedValuesAndPlainDataKeepsItsLayout()
        {
            TagListVar var = new TagListVar(Int16Type, 1, true, true, -1);
            Assert.True(var.SetValue(4));
            // Storing the value already held leaves HasChanged false; a different value sets it,
            // and SetValue returns true both times.
            var.HasChanged = false;
            Assert.True(var.SetValue(4));
            Assert.False(var.HasChanged);
            Assert.True(var.SetValue(5));
            Assert.True(var.HasChanged);
            Assert.Equal((short)5, var.GetValue());

            TagChgDetectListDataMsg plain = new TagChgDetectListDataMsg(75, false);
            plain.Data = new byte[6];
            // With change detection off, DataUsedLength does not trim the data: all 6 bytes
            // arrive.
            plain.DataUsedLength = 2;
            TagChgDetectListDataMsg received = (TagChgDetectListDataMsg)Pass(plain, WsType.TagChgDetectListData, 75,
                delegate(WsHeader h) { return new TagChgDetectListDataMsg(h); });
            Assert.False(received.UseChgDetect);
            // Without change detection the mask arrives empty, not null.
            Assert.Empty(received.ChgDetectMask);
            Assert.Equal(6, received.Data.Length);

            // Retyping the header makes the same object use the plain list layout, which carries
            // no mask at all.
            plain.WorkstationSdiHeader.WorkstationSdiMsgType = WsType.TagListData;
            received = (TagChgDetectListDataMsg)Pass(plain, WsType.TagListData, 75, delegate(WsHeader h) { return new TagChgDetectListDataMsg(h); });
            Assert.Null(received.ChgDetectMask);
            Assert.Equal(6, received.Data.Length);
        }

        [Fact]
        public void GetNextVarWalksTheListAndReusesItsVars()
        {
            TagListDataMsg data = new TagListDataMsg(1);
            data.Data = new byte[32];
            TagListVar stranger = new TagListVar(Int16Type, 1, false, false, -1);
            // A var not handed out by this message is refused as a previous var.
            Assert.Throws<ArgumentNullException>(delegate { data.GetNextVar(Int16Type, 1, stranger, -1); });

            // Index 0 of a three-element INT_16 array yields a var for one element.
            TagListVar element = data.GetNextVar(Int16Type, 3, null, 0);
            Assert.Equal(1, element.ArrayLength);
            TagListVar next = data.GetNextVar(Int32Type, 1, element, -1);
            // The next var starts after that single element, not after the full three-element
            // array.
            Assert.Equal(TagListVar.TotalMsgBytes(Int16Type, 1, false), next.Offset);
            // Repeated walks return the same var objects instead of new ones.
            Assert.Same(element, data.GetNextVar(Int16Type, 3, null, 0));
            Assert.Same(next, data.GetNextVar(Int32Type, 1, element, -1));
        }
    }
}
