/*
 * Tests the classic SDI messages by round-tripping them through the Wire helper. Each test does
 * one of two things. It either builds a message object and checks the bytes it writes, or it
 * hand-writes device bytes with Header, reads them into a reply and often checks that writing that
 * reply gives the same bytes back. File transfer tests work on temporary files, which are always
 * deleted in finally blocks. TestBar and TestKeepAlive record the progress and keep-alive calls
 * that the transfers make.
 */
using System;
using System.IO;
using System.Text;
using QuataTro.Automation;
using QuataTro.Sdi.Classic;
using QuataTro.Util;
using Xunit;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// The classic protocol: ack, disk and file size, reading and writing files, reboot,
    /// the revision on connect, the classic error reply and the signal data system reply.
    /// </summary>
    public class ClassicTests
    {
        [Fact]
        public void AckRequestAndReply()
        {
            AckRqst rqst = new AckRqst();
            rqst.Hdr.UserContext = 41;
            // A header-only message is 12 bytes, the SdiHeader size. The reply built from the
            // request carries the request's user context, 41.
            AssertHeader(Wire.Bytes(rqst), Classic.SdiMsgType.Ack, 41, 12);
            AssertHeader(Wire.Bytes(new AckRply(rqst)), Classic.SdiMsgType.Ack, 41, 12);
        }

        [Fact]
        public void DiskSizeRequestAndReply()
        {
            DiskSizeRqst rqst = new DiskSizeRqst();
            rqst.Hdr.UserContext = 5;
            // A size of 12 means the disk size request has no body.
            AssertHeader(Wire.Bytes(rqst), Classic.SdiMsgType.DiskSize, 5, 12);

            // The device reply is 22 bytes: 12 header, a 2-byte status, then free and total space
            // at 4 bytes each.
            byte[] device = Wire.Build(delegate(IBinaryWriter w)
            {
                Header(w, Classic.SdiMsgType.DiskSize, 22, 5);
                w.Write((ushort)1);
                w.Write(3000u);
                w.Write(8000u);
            });
            DiskSizeRply rply = new DiskSizeRply();
            Receive(device, rply);
            Assert.Equal(1, rply.Status);
            Assert.Equal(3000u, rply.FreeSpace);
            Assert.Equal(8000u, rply.TotalSpace);
            // Writing a reply made from the same values must give the device bytes exactly, so
            // Write and Read agree on the layout.
            Assert.Equal(device, Wire.Bytes(new DiskSizeRply(5, 1, 3000, 8000)));
        }

        [Fact]
        public void FileSizeRequestAndReply()
        {
            byte[] bytes = Wire.Bytes(new FileSizeRqst(9, "cfg/app.bin"));
            // 102 bytes are 12 header plus a 90-byte name field. The 11 name bytes sit at offset
            // 12, followed by 79 zero bytes of padding.
            AssertHeader(bytes, Classic.SdiMsgType.FileSize, 9, 102);
            Assert.Equal("cfg/app.bin", Encoding.UTF8.GetString(bytes, 12, 11));
            Assert.Equal(new byte[79], bytes[23..]);
            // The receiver reads the SDI header first and passes it to the request's constructor.
            // Read then consumes only the body.
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            FileSizeRqst rqst = new FileSizeRqst(hdr);
            rqst.Read(reader);
            Assert.Equal("cfg/app.bin", rqst.FileName);

            byte[] device = Wire.Build(delegate(IBinaryWriter w)
            {
                // 18 bytes are 12 header, a 2-byte status and a 4-byte file size.
                Header(w, Classic.SdiMsgType.FileSize, 18, 9);
                w.Write((ushort)0);
                w.Write(123456u);
            });
            FileSizeRply rply = new FileSizeRply();
            Receive(device, rply);
            Assert.Equal(0, rply.Status);
            Assert.Equal(123456u, rply.FileSize);
            Assert.Equal(device, Wire.Bytes(new FileSizeRply(9, 0, 123456)));
        }

        [Fact]
        public void ReadFileFromDevice()
        {
            byte[] bytes = Wire.Bytes(new ReadFileRqst(12, "log/trace.txt"));
            // The read file request uses the same 102-byte layout as the file size request.
            AssertHeader(bytes, Classic.SdiMsgType.ReadFile, 12, 102);
            Assert.Equal("log/trace.txt", Text(bytes, 12, 90));

            byte[] data = Content(3000);
            string local = Path.GetTempFileName();
            try
            {
                TestBar bar = new TestBar();
                TestKeepAlive keepAlive = new TestKeepAlive();
                // The reply announces 14 + 3000 bytes. After the 12-byte header and the 2-byte
                // status, that leaves a file size of 3000. The bar runs from 0 to that size and
                // ends full, and the test pins three keep-alive calls for this size.
                ReadFileRply rply = ReadFile(ReadFileReply(data, data.Length), local, bar, keepAlive);
                Assert.Equal(data, File.ReadAllBytes(local));
                Assert.Equal(7, rply.Status);
                Assert.Equal(3000u, rply.FileSize);
                Assert.Equal(3000u, rply.BytesRead);
                Assert.Equal(12u, rply.Hdr.UserContext);
                Assert.Equal(0, bar.Minimum);
                Assert.Equal(3000, bar.Maximum);
                Assert.Equal(3000, bar.Value);
                Assert.Equal(3, keepAlive.Calls);
            }
            finally
            {
                File.Delete(local);
            }

            bytes = Wire.Bytes(new FileProgressInfoRply(12, 1024));
            // 16 bytes are the header plus a 4-byte count of processed bytes.
            AssertHeader(bytes, Classic.SdiMsgType.Progress, 12, 16);
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            FileProgressInfoRply progress = new FileProgressInfoRply(hdr);
            progress.Read(reader);
            Assert.Equal(1024, progress.BytesProcessed);
        }

        [Fact]
        public void ReadFileCutShortKeepsTheLocalFileAndAnEmptyFileIsWritten()
        {
            string local = Path.GetTempFileName();
            try
            {
                File.WriteAllText(local, "old");
                // This reply announces 2000 bytes but carries only 1500. Reading it throws
                // EndOfStreamException, and the existing local file keeps its old text.
                byte[] cut = ReadFileReply(Content(2000), 1500);
                Assert.Throws<EndOfStreamException>(delegate { ReadFile(cut, local, new TestBar(), null); });
                Assert.Equal("old", File.ReadAllText(local));

                // A reply announcing no data leaves an empty local file. A null bar and a null
                // keep-alive are accepted.
                ReadFileRply rply = ReadFile(ReadFileReply(new byte[0], 0), local, null, null);
                Assert.Equal(0u, rply.FileSize);
                Assert.Equal(0L, new FileInfo(local).Length);
            }
            finally
            {
                File.Delete(local);
            }
        }

        [Fact]
        public void WriteFileToDevice()
        {
            byte[] data = Content(20000);
            string local = TempFile(data);
            try
            {
                TestBar bar = new TestBar();
                bar.SetRange(0, 100, 0);
                WriteFileRqst rqst = new WriteFileRqst(local, "web/index.htm", 0x1ED, bar);
                rqst.Hdr.UserContext = 3;
                byte[] bytes = Wire.Bytes(rqst);
                // The message is 12 SDI header bytes, a 93-byte write header and the 20000 file
                // bytes, which start at offset 105.
                AssertHeader(bytes, Classic.SdiMsgType.WFile, 3, 12 + 93 + 20000);
                Assert.Equal(data, bytes[105..]);
                Assert.Equal(100, bar.Value);
                // The label gives the whole kilobytes sent and in total: 20000 / 1024 is 19.5,
                // shown as 19.
                Assert.Equal("web/index.htm  (19/19 KB)", bar.Label);

                SdiHeader hdr;
                IBinaryReader reader = Wire.Open(bytes, out hdr);
                // The server reads the header written after the SDI header. It gets the remote
                // name, the append flag and the permissions 0x1ED as sent.
                WriteFileRqstHeader header = new WriteFileRqstHeader(hdr);
                header.Read(reader);
                Assert.Equal("web/index.htm", header.FileName);
                Assert.False(header.Append);
                Assert.Equal(0x1ED, header.Permissions);

                WriteFileRply rply = new WriteFileRply(header);
                rply.Status = 2;
                bytes = Wire.Bytes(rply);
                // The write reply is 14 bytes, header plus status, and keeps the request's user
                // context 3.
                AssertHeader(bytes, Classic.SdiMsgType.WFile, 3, 14);
                reader = Wire.Open(bytes, out hdr);
                WriteFileRply back = new WriteFileRply(hdr);
                back.Read(reader);
                Assert.Equal(2, back.Status);
            }
            finally
            {
                File.Delete(local);
            }

            // By this point the local file has been deleted. The constructor throws a GEException
            // whose message contains the path.
            GEException exc = Assert.Throws<GEException>(delegate { new WriteFileRqst(local, "x", 0, null); });
            Assert.Contains(local, exc.Message);
        }

        [Fact]
        public void WriteFileContentsCountBytesAndFailOnShortFile()
        {
            string local = TempFile(Content(20000));
            try
            {
                TestBar bar = new TestBar();
                bar.SetRange(0, 30000, 0);
                WriteFileRqst rqst = new WriteFileRqst(local, "a.bin", 0, bar);
                // The file grows after the request is built. The written size, 12 + 93 + 20004,
                // shows that the length is taken when the message is written.
                File.AppendAllText(local, "more");
                AssertHeader(Wire.Bytes(rqst), Classic.SdiMsgType.WFile, 0, 12 + 93 + 20004);
                Assert.Equal(20004, bar.Value);

                FileStream fs = new FileStream(local, FileMode.Open, FileAccess.Read);
                try
                {
                    // The call asks for 30000 bytes from a 20004-byte file. It throws a
                    // GEException naming the local path, but the 20004 bytes it copied stay
                    // written.
                    byte[] bytes = Wire.Build(delegate(IBinaryWriter w)
                    {
                        GEException exc = Assert.Throws<GEException>(delegate
                        {
                            WriteFileRqst.WriteFileContentsToSocket(w, fs, 30000, local, "a.bin", null);
                        });
                        Assert.Contains(local, exc.Message);
                        // A null file stream with a count of 10 adds no bytes, so the total stays
                        // at 20004.
                        WriteFileRqst.WriteFileContentsToSocket(w, null, 10, local, "a.bin", null);
                    });
                    Assert.Equal(20004, bytes.Length);
                }
                finally
                {
                    fs.Close();
                }
            }
            finally
            {
                File.Delete(local);
            }
        }

        [Fact]
        public void RebootRequestAndReply()
        {
            RebootRqst rqst = new RebootRqst(8, "maintenance");
            byte[] bytes = Wire.Bytes(rqst);
            // 172 bytes are 12 header plus two 80-byte fields. The reason text starts at offset 12
            // and the magic string at offset 92.
            AssertHeader(bytes, Classic.SdiMsgType.Reboot, 8, 172);
            Assert.Equal("maintenance", Text(bytes, 12, 80));
            Assert.Equal(RebootRqst.SdiRebootMagicString, Text(bytes, 92, 80));
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            RebootRqst got = new RebootRqst(hdr);
            got.Read(reader);
            Assert.Equal("maintenance", got.RebootString);
            // The reboot reply is header only and keeps the request's user context 8.
            AssertHeader(Wire.Bytes(new RebootRply(rqst)), Classic.SdiMsgType.Reboot, 8, 12);
        }

        [Fact]
        public void RevisionOnConnectGivesTheConnectionType()
        {
            // The Ok reply is 56 bytes: 12 header, a 40-byte revision text, then the SDI and DAM
            // revisions at 2 bytes each.
            byte[] device = Wire.Build(delegate(IBinaryWriter w)
            {
                Header(w, Classic.SdiMsgType.Ok, 56, 0);
                w.WriteZString("DAM sdp 4.2", 40);
                w.Write((ushort)7);
                w.Write((ushort)9);
            });
            SdiRevisionReply rev = Revision(device);
            Assert.Equal(SdiConnectionType.Network, rev.SdiType);
            Assert.Equal(7, rev.SdiRev);
            Assert.Equal(9, rev.DamRev);

            // A reply built with the default constructor writes the same bytes. So its header
            // defaults to type Ok, user context 0 and a size computed on write.
            SdiRevisionReply mine = new SdiRevisionReply();
            mine.RevString = "DAM sdp 4.2";
            mine.SdiRev = 7;
            mine.DamRev = 9;
            Assert.Equal(device, Wire.Bytes(mine));

            // These strings pin the connection type: "DAM sdp 4.2" and "SDP-2" give Network, and
            // "serial 1.0" gives Asynchronous.
            mine.RevString = "SDP-2";
            Assert.Equal(SdiConnectionType.Network, Revision(Wire.Bytes(mine)).SdiType);
            mine.RevString = "serial 1.0";
            Assert.Equal(SdiConnectionType.Asynchronous, Revision(Wire.Bytes(mine)).SdiType);
        }

        [Fact]
        public void ClassicErrorReplyGivesItsText()
        {
            byte[] device = Wire.Build(delegate(IBinaryWriter w)
            {
                // 20 bytes are the 12-byte header plus an 8-byte zero-padded text. User context 4
                // must survive into the exception below.
                Header(w, Classic.SdiMsgType.ErrorFileOpenFailed, 12 + 8, 4);
                w.WriteZString("no file", 8);
            });
            Classic.ErrorRply rply = ClassicError(device);
            Assert.Equal("no file", rply.DebugMessage);
            Assert.Equal(device, Wire.Bytes(rply));

            SdiErrorReplyException exc = SdiErrorReplyException.CreateForErrorReplyReceivedFromDevice(rply);
            // A classic error reply names no request type, so the message uses the unknown-request
            // format with the debug text.
            Assert.Equal(string.Format(SdiResources.SDI_ErrorReplyFromDevice_UnknownRequest, "no file"), exc.Message);
            Assert.Equal("no file", exc.ErrorReply.DebugMessage);
            Assert.Equal(4u, exc.ErrorReply.Hdr.UserContext);

            // A header-only error reply has no text. Its debug message becomes the name of its
            // message type.
            device = Wire.Build(delegate(IBinaryWriter w) { Header(w, Classic.SdiMsgType.ErrorFileOpenFailed, 12, 4); });
            Assert.Equal("ErrorFileOpenFailed", ClassicError(device).DebugMessage);
        }

        [Fact]
        public void SignalDataFromSystemReply()
        {
            // The signal data body is 100 bytes: fields of 40, 50, 5 and 5.
            byte[] data = Wire.Build(delegate(IBinaryWriter w)
            {
                w.WriteZString("PT101", 40);
                w.WriteZString("Pump pressure", 50);
                w.WriteZString("S12", 5);
                w.WriteZString("OP1", 5);
            });
            byte[] device = Wire.Build(delegate(IBinaryWriter w)
            {
                // There are three replies, each 20 header bytes plus data. The first is a failure
                // with 8 bytes (28 in total) and the second a success of the wrong size, 50 bytes
                // (70). The third is the valid one, 120 bytes, and starts at 28 + 70 = 98.
                SysReply(w, SysErrorCodes.FAILURE, Content(8));
                SysReply(w, SysErrorCodes.SUCCESS, Content(50));
                SysReply(w, SysErrorCodes.SUCCESS, data);
            });
            GetSignalDataRply mine = new GetSignalDataRply();
            mine.Name = "PT101";
            mine.FuncDescr = "Pump pressure";
            mine.ElemSheet = "S12";
            mine.OwnerID = "OP1";
            // A reply filled in by hand writes exactly the third reply. So its defaults are user
            // context 0, command GET_SIGNAL_DATA and status SUCCESS.
            Assert.Equal(device[98..], Wire.Bytes(mine));

            IBinaryReader reader = new StreamBinaryReader(new MemoryStream(device));
            GetSignalDataRply rply = null;
            long end = 0;
            for (int i = 0; i < 3; i++)
            {
                SdiHeader hdr = new SdiHeader();
                hdr.Read(reader);
                // Summing the MsgSize fields gives where each reply must end in the stream.
                end += hdr.MsgSize;
                rply = new GetSignalDataRply();
                rply.Read(reader);
                // Each Read must consume exactly its message, even when the reply is rejected and
                // its data skipped. Otherwise the next header would be read from the wrong place.
                Assert.Equal(end, reader.BytesRead);
                // The first two replies are rejected, one for its status and one for its size, so
                // they leave the name and description null.
                Assert.Equal(i < 2, rply.Name == null && rply.FuncDescr == null);
            }
            Assert.Equal("PT101", rply.Name);
            Assert.Equal("Pump pressure", rply.FuncDescr);
            Assert.Equal("S12", rply.ElemSheet);
            Assert.Equal("OP1", rply.OwnerID);
        }

        /// <summary>
        /// Writes the 12-byte SDI header in the order SdiHeader.Write uses: type, size, user
        /// context.
        /// </summary>
        private static void Header(IBinaryWriter w, Classic.SdiMsgType type, uint size, uint userContext)
        {
            w.Write((int)type);
            w.Write(size);
            w.Write(userContext);
        }

        /// <summary>
        /// Checks the array length and the size written into the header against the same expected
        /// length.
        /// </summary>
        private static void AssertHeader(byte[] bytes, Classic.SdiMsgType type, uint userContext, int length)
        {
            Assert.Equal(length, bytes.Length);
            Assert.Equal((int)type, BitConverter.ToInt32(bytes, 0));
            Assert.Equal((uint)length, BitConverter.ToUInt32(bytes, 4));
            Assert.Equal(userContext, BitConverter.ToUInt32(bytes, 8));
        }

        private static void SysReply(IBinaryWriter w, SysErrorCodes status, byte[] data)
        {
            // 20 is the 12-byte SDI header plus the 8-byte system header. The status is written as
            // a short, matching SysHeader.
            Header(w, Classic.SdiMsgType.Sys, (uint)(20 + data.Length), 0);
            w.Write((ushort)SysCmdType.GET_SIGNAL_DATA);
            w.Write((short)status);
            w.Write((uint)data.Length);
            w.Write(data);
        }

        /// <summary>
        /// Opens the bytes, drops the header just read and lets the message read its body.
        /// </summary>
        private static void Receive(byte[] bytes, SdiMessage msg)
        {
            SdiHeader hdr;
            msg.Read(Wire.Open(bytes, out hdr));
        }

        /// <summary>
        /// Reads a revision reply, passing it the header that was read first.
        /// </summary>
        private static SdiRevisionReply Revision(byte[] bytes)
        {
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            SdiRevisionReply rev = new SdiRevisionReply(hdr);
            rev.Read(reader);
            return rev;
        }

        /// <summary>
        /// Reads a classic error reply, passing it the header that was read first.
        /// </summary>
        private static Classic.ErrorRply ClassicError(byte[] bytes)
        {
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            Classic.ErrorRply rply = new Classic.ErrorRply(hdr);
            rply.Read(reader);
            return rply;
        }

        /// <summary>A device's read file reply announcing the data, of which only the first sent bytes follow.</summary>
        private static byte[] ReadFileReply(byte[] data, int sent)
        {
            // The size field always announces the whole data, 14 + data.Length, whatever the
            // number of bytes sent. The status is 7 and the user context is 12.
            return Wire.Build(delegate(IBinaryWriter w)
            {
                Header(w, Classic.SdiMsgType.ReadFile, (uint)(14 + data.Length), 12);
                w.Write((ushort)7);
                w.Write(data, 0, sent);
            });
        }

        /// <summary>
        /// The local file name, progress bar and keep-alive are set before Read, because Read
        /// writes the file and reports progress as it goes.
        /// </summary>
        private static ReadFileRply ReadFile(byte[] bytes, string local, TestBar bar, TestKeepAlive keepAlive)
        {
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            ReadFileRply rply = new ReadFileRply(hdr);
            rply.LocalFileName = local;
            rply.ProgressBar = bar;
            rply.KeepAlive = keepAlive;
            rply.Read(reader);
            return rply;
        }

        /// <summary>
        /// Reads a fixed-length zero-terminated field from a slice of the bytes.
        /// </summary>
        private static string Text(byte[] bytes, int offset, int length)
        {
            return new StreamBinaryReader(new MemoryStream(bytes, offset, length)).ReadZString(length);
        }

        private static byte[] Content(int length)
        {
            byte[] data = new byte[length];
            for (int i = 0; i < length; i++)
            {
                // The bytes vary from one position to the next, so data that is shifted or
                // truncated fails the comparison.
                data[i] = (byte)(i * 7 + 1);
            }
            return data;
        }

        private static string TempFile(byte[] data)
        {
            // Writes the given bytes over a new temporary file. The caller deletes it.
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// Counts the keep-alive calls made during a long read.
        /// </summary>
        private class TestKeepAlive : ILongOperationKeepAlive
        {
            private int m_Calls;

            public int Calls
            {
                get { return m_Calls; }
            }

            public void LongOperationKeepAlive()
            {
                m_Calls++;
            }
        }
    }
}
