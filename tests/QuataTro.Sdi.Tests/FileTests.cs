/*
 * Round-trips the workstation file, directory, log and version messages through bytes. Each test
 * builds the sender's message and serializes it with Wire. It then reads the headers back and lets
 * a class built from the received header parse the body. Each test instance gets its own temporary
 * folder, made in the constructor and deleted recursively in Dispose, which xUnit calls after
 * every test, so files made by MakeFile stay within one test. Request stamps the shared user
 * context, Open asserts that it, the message type and the declared size survive, and Receive also
 * demands that every byte is consumed.
 */
using System;
using System.IO;
using System.Text;
using QuataTro.Automation;
using QuataTro.Sdi;
using QuataTro.Sdi.Workstation;
using QuataTro.Util;
using Xunit;
using Wh = QuataTro.Sdi.Workstation.WorkstationSdiHeader;
using Ws = QuataTro.Sdi.Workstation.WorkstationSdiMsgType;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// Workstation file, log and version messages, on files in a temporary folder.
    /// </summary>
    public class FileTests : IDisposable
    {
        /// <summary>
        /// Stamped on requests by Request and on hand-built replies by Reply; Open expects it back
        /// even on replies built from a received request, so those replies must copy the request's
        /// context.
        /// </summary>
        private const uint Ctx = 0xC0DE0009;
        private readonly string m_Dir;

        public FileTests()
        {
            // The GUID in "N" form adds 32 hex digits without hyphens, so concurrent instances
            // never share a folder.
            m_Dir = Path.Combine(Path.GetTempPath(), "FileTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            // Recursive, so files the tests leave behind, such as the copy made by the read test,
            // go with the folder.
            Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void WriteFileSendsDescriptionAndContents()
        {
            string local = MakeFile("a.bin", 20000);
            TestBar prog = new TestBar();
            // The range equals the file size, so once the contents are written the bar's value
            // should equal the bytes sent.
            prog.SetRange(0, 20000, 0);
            // The two flags arrive on the far side as MakeReadOnly true and OverwriteReadOnly
            // false, as the asserts below show.
            WriteFileFullyQualifiedMsgRqst rqst = new WriteFileFullyQualifiedMsgRqst(local, "D:\\Daten\\Größe.bin", true, false, prog);
            byte[] bytes = Request(rqst);
            WorkstationSdiHeader wh;
            // The body is a uint length, a description block of that length, then the raw file
            // contents.
            IBinaryReader reader = Open(bytes, Ws.WriteFileFullyQualified, out wh);
            uint size = reader.ReadUInt32();
            FileInfoHelper info = new FileInfoHelper(reader.ReadByteArray((int)size));
            Assert.Equal("D:\\Daten\\Größe.bin", info.FileName);
            Assert.True(info.MakeReadOnly);
            Assert.False(info.OverwriteReadOnly);
            Assert.Equal(20000u, info.FileSize);
            // The times in the description are taken from the local file, not set by the caller.
            Assert.Equal(File.GetCreationTime(local), info.CreationTime);
            Assert.Equal(File.GetLastWriteTime(local), info.LastWriteTime);
            Assert.Equal(File.ReadAllBytes(local), reader.ReadByteArray(20000));
            // Nothing may follow the contents: the reader has consumed the whole message.
            Assert.Equal(bytes.Length, reader.BytesRead);
            Assert.Equal(20000, prog.Value);

            // The reply is built from a request rebuilt out of the received header, just as a
            // server would without the local file.
            WriteFileFullyQualifiedMsgRply sent = new WriteFileFullyQualifiedMsgRply(new WriteFileFullyQualifiedMsgRqst(wh));
            sent.Success = true;
            sent.BytesWritten = 20000;
            sent.Msg = "geschrieben ü";
            var rply = Receive(Wire.Bytes(sent), Ws.WriteFileFullyQualified,
                delegate(Wh h) { return new WriteFileFullyQualifiedMsgRply(h); });
            Assert.True(rply.Success);
            Assert.Equal(20000u, rply.BytesWritten);
            Assert.Equal("geschrieben ü", rply.Msg);
        }

        [Fact]
        public void WriteFileRetryAndMissingFile()
        {
            string local = MakeFile("b.bin", 5000);
            TestBar prog = new TestBar();
            prog.SetRange(0, 5000, 0);
            WriteFileFullyQualifiedMsgRqst rqst = new WriteFileFullyQualifiedMsgRqst(local, "r.bin", false, true, prog);
            // Writing through Write with true, the retry path, must give the same bytes as the
            // first write.
            byte[] first = Wire.Bytes(rqst);
            MemoryStream retry = new MemoryStream();
            rqst.Write(new StreamBinaryWriter(retry), true);
            Assert.Equal(first, retry.ToArray());
            // After two writes the bar still stands at the file size.
            Assert.Equal(5000, prog.Value);

            File.Delete(local);
            // With the local file gone, serializing fails with a GEException whose message names
            // the path.
            GEException exc = Assert.Throws<GEException>(delegate { Wire.Bytes(rqst); });
            Assert.Contains(local, exc.Message);
        }

        [Fact]
        public void ReadFileFromServerIntoLocalFile()
        {
            string served = MakeFile("served.txt", 3000);
            // Fixed times are set on the served file so the test can see them carried over to the
            // copy.
            DateTime written = new DateTime(2021, 3, 4, 5, 6, 7);
            DateTime accessed = new DateTime(2022, 5, 6, 7, 8, 9);
            File.SetLastWriteTime(served, written);
            File.SetLastAccessTime(served, accessed);
            ReadFileFullyQualifiedRqst rqst = new ReadFileFullyQualifiedRqst("C:\\Logs\\Übung.txt");
            rqst.UserID = "jörg";
            rqst.SetReadOnly = true;
            var atServer = Receive(Request(rqst), Ws.ReadFileFullyQualified, delegate(Wh h) { return new ReadFileFullyQualifiedRqst(h); });
            Assert.Equal("C:\\Logs\\Übung.txt", atServer.ServerFileName);
            Assert.Equal("jörg", atServer.UserID);
            Assert.True(atServer.SetReadOnly);

            // On the server side LocalFileName is the file whose contents the reply sends.
            ReadFileFullyQualifiedRply sent = new ReadFileFullyQualifiedRply(atServer);
            sent.LocalFileName = served;
            string local = Path.Combine(m_Dir, "copy.txt");
            TestBar prog = new TestBar();
            // The range is deliberately wrong; the asserts show that reading resets Maximum to the
            // file size of 3000.
            prog.SetRange(0, 100, 0);
            var rply = Receive(Wire.Bytes(sent), Ws.ReadFileFullyQualified,
                delegate(Wh h) { return new ReadFileFullyQualifiedRply(h, local, prog); });
            Assert.Equal(3000u, rply.FileSize);
            // Write and access times of the copy are set from the reply, not left at the time of
            // copying.
            Assert.Equal(written, File.GetLastWriteTime(local));
            Assert.Equal(accessed, File.GetLastAccessTime(local));
            Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(local));
            Assert.Equal(3000, prog.Maximum);
            Assert.Equal(3000, prog.Value);
        }

        [Fact]
        public void ReadFileErrorPaths()
        {
            ReadFileFullyQualifiedRqst rqst = new ReadFileFullyQualifiedRqst("x");
            rqst.Hdr.UserContext = Ctx;
            // The reply inherits Ctx from this request, which the error check below relies on.
            ReadFileFullyQualifiedRply sent = new ReadFileFullyQualifiedRply(rqst);
            sent.LocalFileName = Path.Combine(m_Dir, "missing.txt");
            // Because the served file is missing, serializing this reply yields a generic Error
            // message instead of a workstation reply.
            byte[] bytes = Wire.Bytes(sent);
            SdiHeader hdr;
            // Wire.Open reads only the generic header, since an Error message has no workstation
            // header.
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            Assert.Equal(SdiMsgType.Error, hdr.MsgType);
            Assert.Equal(Ctx, hdr.UserContext);
            Assert.Equal((uint)bytes.Length, hdr.MsgSize);
            ErrorRply error = new ErrorRply(hdr);
            error.Read(reader);
            Assert.Equal(SdiErrorCode.CANNOT_OPEN_FILE, error.ErrorCode);
            // The failed request is reported by its generic type, not by the workstation sub-type.
            Assert.Equal(SdiMsgType.WorkstationMessage, error.RequestMessageType);
            Assert.Contains("missing.txt", error.DebugMessage);

            // a reply cut short leaves the local file as it was
            sent.LocalFileName = MakeFile("served.txt", 2000);
            bytes = Wire.Bytes(sent);
            string local = MakeFile("local.txt", 10);
            // Dropping the last byte makes the contents one byte short of the announced size.
            Array.Resize(ref bytes, bytes.Length - 1);
            WorkstationSdiHeader wh;
            reader = Wire.OpenWorkstation(bytes, out wh);
            // A null progress bar is accepted.
            ReadFileFullyQualifiedRply rply = new ReadFileFullyQualifiedRply(wh, local, null);
            Assert.Throws<EndOfStreamException>(delegate { rply.Read(reader); });
            // The 10-byte file keeps its length after the failed read.
            Assert.Equal(10, new FileInfo(local).Length);

            // the connection drops a send of the contents: no error reply inside the begun reply
            DroppedSend dropped = new DroppedSend();
            // The large send of the contents fails, and the IOException escapes Write.
            Assert.Throws<IOException>(delegate { sent.Write(new StreamBinaryWriter(dropped), false); });
            // Only the workstation header and the 28 bytes written before the failing send remain;
            // nothing is written after the exception.
            Assert.Equal(Wh.SizeOf + 28, dropped.Length);
        }

        /// <summary>A connection whose first send of more than 1 KB fails, as a socket's send times out.</summary>
        private class DroppedSend : MemoryStream
        {
            /// <summary>
            /// Set on the first large write, so only that one fails and later writes pass through.
            /// </summary>
            private bool m_Dropped;

            public override void Write(byte[] buffer, int offset, int count)
            {
                // Writes of 1024 bytes or fewer always succeed, so the small header fields get
                // through.
                if (!m_Dropped && count > 1024)
                {
                    m_Dropped = true;
                    throw new IOException("send timed out");
                }
                base.Write(buffer, offset, count);
            }
        }

        [Fact]
        public void DeleteFile()
        {
            DeleteFileFullyQualifiedRqst rqst = new DeleteFileFullyQualifiedRqst();
            rqst.FileName = "C:\\Temp\\Änderung.txt";
            rqst.DeleteReadOnly = true;
            var atServer = Receive(Request(rqst), Ws.DeleteFileFullyQualified,
                delegate(Wh h) { return new DeleteFileFullyQualifiedRqst(h); });
            Assert.Equal("C:\\Temp\\Änderung.txt", atServer.FileName);
            Assert.True(atServer.DeleteReadOnly);

            // Success is never set, so it travels as false.
            DeleteFileFullyQualifiedRply sent = new DeleteFileFullyQualifiedRply(atServer);
            sent.Msg = "Zugriff verweigert ü";
            var rply = Receive(Wire.Bytes(sent), Ws.DeleteFileFullyQualified,
                delegate(Wh h) { return new DeleteFileFullyQualifiedRply(h); });
            Assert.False(rply.Success);
            Assert.Equal("Zugriff verweigert ü", rply.Msg);
        }

        [Fact]
        public void FileStatusAndLocks()
        {
            GetSingleFileStatusRqst get = new GetSingleFileStatusRqst();
            get.RemoteFileName = "C:\\Pläne\\a.xml";
            get.IncludeLockInfo = true;
            var getAtServer = Receive(Request(get), Ws.GetSingleFileStatus, delegate(Wh h) { return new GetSingleFileStatusRqst(h); });
            Assert.Equal("C:\\Pläne\\a.xml", getAtServer.RemoteFileName);
            Assert.True(getAtServer.IncludeLockInfo);

            GetSingleFileStatusRply getSent = new GetSingleFileStatusRply(getAtServer);
            // Fill sets every field, including lock and error state.
            Fill(getSent.FileStatus, "Jörg", "gesperrt für Jörg");
            var getRply = Receive(Wire.Bytes(getSent), Ws.GetSingleFileStatus, delegate(Wh h) { return new GetSingleFileStatusRply(h); });
            // AssertStatus compares the whole serialized status, so a field lost on the wire shows
            // up even without its own assert.
            AssertStatus(getSent.FileStatus, getRply.FileStatus);
            // The upper-case spelling of the filled user ID, umlaut included, still counts as
            // locked by this user.
            Assert.True(getRply.FileStatus.IsLockedByMe("JÖRG"));

            SetSingleFileStatusRqst set = new SetSingleFileStatusRqst();
            set.FileName = "C:\\Pläne\\a.xml";
            // An empty error text makes Fill set Error to false.
            Fill(set.FileStatus, "Ånne", "");
            var setAtServer = Receive(Request(set), Ws.SetSingleFileStatus, delegate(Wh h) { return new SetSingleFileStatusRqst(h); });
            Assert.Equal("C:\\Pläne\\a.xml", setAtServer.FileName);
            AssertStatus(set.FileStatus, setAtServer.FileStatus);

            SetSingleFileStatusRply setSent = new SetSingleFileStatusRply(setAtServer);
            Fill(setSent.FileStatus, "Ånne", "schon gesperrt: Öl");
            var setRply = Receive(Wire.Bytes(setSent), Ws.SetSingleFileStatus, delegate(Wh h) { return new SetSingleFileStatusRply(h); });
            AssertStatus(setSent.FileStatus, setRply.FileStatus);
        }

        [Fact]
        public void FileStatusFromOlderServerStopsAfterTimes()
        {
            // A body as an older server lays it out, ending after the three times.
            byte[] bytes = Reply(Ws.GetSingleFileStatus, delegate(IBinaryWriter w)
            {
                // The declared status length is 4 + 3 + 1 + 4 + 24 = 36: the int string length,
                // three UTF-8 bytes, a bool, a uint and three ulong times.
                w.Write(4 + 3 + 1 + 4 + 24);
                w.Write(3);
                w.Write(Encoding.UTF8.GetBytes("bob"));
                w.Write(true);
                w.Write(77u);
                w.Write((ulong)1);
                w.Write((ulong)2);
                // The last of the three times is read as LastWriteTime, as the assert on 3 ticks
                // shows.
                w.Write((ulong)3);
            });
            FileStatusEx status = Receive(bytes, Ws.GetSingleFileStatus, delegate(Wh h) { return new GetSingleFileStatusRply(h); }).FileStatus;
            Assert.Equal("bob", status.UserID);
            Assert.Equal(3, status.LastWriteTime.Ticks);
            // Fields past the times take defaults: Exists false, LockStatus Undefined and an empty
            // ErrorMsg.
            Assert.False(status.Exists);
            Assert.Equal(FileStatusEx.LockStatusType.Undefined, status.LockStatus);
            Assert.Equal("", status.ErrorMsg);
        }

        [Fact]
        public void BrowseAndCreateDirectory()
        {
            GetBrowseDirectoryRqst browse = new GetBrowseDirectoryRqst();
            browse.Path = "C:\\Projekte";
            browse.Filter = "*.ü";
            var browseAtServer = Receive(Request(browse), Ws.BrowseDirectory, delegate(Wh h) { return new GetBrowseDirectoryRqst(h); });
            Assert.Equal("C:\\Projekte", browseAtServer.Path);
            Assert.Equal("*.ü", browseAtServer.Filter);

            GetBrowseDirectoryRply browseSent = new GetBrowseDirectoryRply(browseAtServer);
            // The first BrowseItem argument becomes IsDir; the list keeps its order over the wire.
            browseSent.BrowseItems.Add(new BrowseItem(false, "Übersicht.ü"));
            browseSent.BrowseItems.Add(new BrowseItem(true, "Ordner"));
            var browseRply = Receive(Wire.Bytes(browseSent), Ws.BrowseDirectory, delegate(Wh h) { return new GetBrowseDirectoryRply(h); });
            Assert.Equal(2, browseRply.BrowseItems.Count);
            Assert.Equal("Übersicht.ü", browseRply.BrowseItems[0].Name);
            Assert.False(browseRply.BrowseItems[0].IsDir);
            Assert.Equal("Ordner", browseRply.BrowseItems[1].Name);
            Assert.True(browseRply.BrowseItems[1].IsDir);

            CreateDirectoryRqst create = new CreateDirectoryRqst();
            create.Path = "C:\\Projekte\\Neu ä";
            var createAtServer = Receive(Request(create), Ws.CreateDirectory, delegate(Wh h) { return new CreateDirectoryRqst(h); });
            Assert.Equal("C:\\Projekte\\Neu ä", createAtServer.Path);

            CreateDirectoryRply createSent = new CreateDirectoryRply(createAtServer);
            createSent.Success = true;
            createSent.Msg = "angelegt ä";
            var createRply = Receive(Wire.Bytes(createSent), Ws.CreateDirectory, delegate(Wh h) { return new CreateDirectoryRply(h); });
            Assert.True(createRply.Success);
            Assert.Equal("angelegt ä", createRply.Msg);
        }

        [Fact]
        public void WorkstationLogsAndVersion()
        {
            GetWorkstationLogsRqst logs = new GetWorkstationLogsRqst();
            logs.LogType = 2;
            var logsAtServer = Receive(Request(logs), Ws.GetWorkstationLogs, delegate(Wh h) { return new GetWorkstationLogsRqst(h); });
            Assert.Equal(2, logsAtServer.LogType);

            GetWorkstationLogsRply logsSent = new GetWorkstationLogsRply(logsAtServer);
            // The log contents travel as raw bytes and must come back byte for byte.
            logsSent.FileContents = Encoding.UTF8.GetBytes("Start ü\nStop\n");
            var logsRply = Receive(Wire.Bytes(logsSent), Ws.GetWorkstationLogs, delegate(Wh h) { return new GetWorkstationLogsRply(h); });
            Assert.Equal(logsSent.FileContents, logsRply.FileContents);

            GetWorkstationSTVersionRqst version = new GetWorkstationSTVersionRqst();
            byte[] bytes = Request(version);
            // With nothing set, the version request is exactly 16 bytes.
            Assert.Equal(16, bytes.Length);
            var versionAtServer = Receive(bytes, Ws.GetWorkstationSTVersion, delegate(Wh h) { return new GetWorkstationSTVersionRqst(h); });
            GetWorkstationSTVersionRply versionSent = new GetWorkstationSTVersionRply(versionAtServer);
            var versionRply = Receive(Wire.Bytes(versionSent), Ws.GetWorkstationSTVersion,
                delegate(Wh h) { return new GetWorkstationSTVersionRply(h); });
            // Version is never set on the reply, yet it is non-empty, so the reply fills it
            // itself.
            Assert.NotEqual("", versionRply.Version);
            Assert.Equal(versionSent.Version, versionRply.Version);
        }

        [Fact]
        public void LogsLengthPastMessageThrows()
        {
            // A length of 4 claims one byte more than the 3 that follow, and -1 is negative; Read
            // must reject both with InvalidDataException.
            int[] lengths = new int[] { 4, -1 };
            foreach (int length in lengths)
            {
                byte[] bytes = Reply(Ws.GetWorkstationLogs, delegate(IBinaryWriter w)
                {
                    w.Write(length);
                    w.Write(new byte[] { 1, 2, 3 });
                });
                WorkstationSdiHeader wh;
                IBinaryReader reader = Open(bytes, Ws.GetWorkstationLogs, out wh);
                GetWorkstationLogsRply rply = new GetWorkstationLogsRply(wh);
                Assert.Throws<InvalidDataException>(delegate { rply.Read(reader); });
            }
        }

        private string MakeFile(string name, int size)
        {
            byte[] contents = new byte[size];
            for (int i = 0; i < size; i++)
            {
                // The cast keeps the low 8 bits, so for i = 40 the byte is 280 - 256 = 24; the
                // pattern makes misplaced bytes show up in comparisons.
                contents[i] = (byte)(i * 7);
            }
            string path = Path.Combine(m_Dir, name);
            // Replaces any file already there, as the error test does when it swaps the served
            // file.
            File.WriteAllBytes(path, contents);
            return path;
        }

        /// <summary>Reads both headers and checks them: workstation message, its type, Ctx, MsgSize = bytes.</summary>
        private static IBinaryReader Open(byte[] bytes, Ws type, out WorkstationSdiHeader wh)
        {
            IBinaryReader reader = Wire.OpenWorkstation(bytes, out wh);
            Assert.Equal(SdiMsgType.WorkstationMessage, wh.Hdr.MsgType);
            Assert.Equal(type, wh.WorkstationSdiMsgType);
            Assert.Equal(Ctx, wh.Hdr.UserContext);
            // MsgSize counts the whole message, headers included.
            Assert.Equal((uint)bytes.Length, wh.Hdr.MsgSize);
            return reader;
        }

        private static byte[] Request(SdiMessage rqst)
        {
            // Set before serializing so Open's context check holds.
            rqst.Hdr.UserContext = Ctx;
            return Wire.Bytes(rqst);
        }

        /// <summary>Opens the bytes, reads them into the class made from the header, to the last byte.</summary>
        private static T Receive<T>(byte[] bytes, Ws type, Func<Wh, T> make) where T : SdiMessage
        {
            WorkstationSdiHeader wh;
            IBinaryReader reader = Open(bytes, type, out wh);
            // The factory picks the class and its constructor, such as a read reply that needs a
            // target path and progress bar.
            T msg = make(wh);
            msg.Read(reader);
            // Read must stop exactly at the end of the message: no trailing bytes, no short read.
            Assert.Equal(bytes.Length, reader.BytesRead);
            return msg;
        }

        /// <summary>A workstation reply as a server sends it, MsgSize the bytes laid out.</summary>
        private static byte[] Reply(Ws type, Action<IBinaryWriter> body)
        {
            // The hand-built reply uses Ctx so that Open's context check applies to it as well.
            return Wire.WorkstationMessage(type, Ctx, body);
        }

        private static void Fill(FileStatusEx status, string user, string error)
        {
            status.UserID = user;
            status.ReadOnly = true;
            status.FileSize = 1234;
            status.CreationTime = new DateTime(2020, 1, 2, 3, 4, 5);
            status.LastAccessTime = new DateTime(2022, 6, 7, 8, 9, 10);
            status.LastWriteTime = new DateTime(2021, 11, 12, 13, 14, 15);
            status.Exists = true;
            status.LockRequest = FileStatusEx.LockRequestType.Relock;
            status.LockStatus = FileStatusEx.LockStatusType.LockedByRequester;
            // Error follows from whether any error text was given.
            status.Error = error.Length > 0;
            status.ErrorMsg = error;
        }

        private static void AssertStatus(FileStatusEx expected, FileStatusEx actual)
        {
            Assert.Equal(expected.UserID, actual.UserID);
            Assert.Equal(expected.ErrorMsg, actual.ErrorMsg);
            // GetBytes covers the fields not compared one by one, such as the times, size and lock
            // state.
            Assert.Equal(expected.GetBytes(), actual.GetBytes());
        }
    }
}
