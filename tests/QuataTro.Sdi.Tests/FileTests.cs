using System;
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
    /// Workstation file, log and version messages, on files in a temporary folder.
    /// </summary>
    public class FileTests : IDisposable
    {
        private readonly string m_Dir;

        public FileTests()
        {
            m_Dir = Path.Combine(Path.GetTempPath(), "FileTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void WriteFileSendsDescriptionAndContents()
        {
            string local = MakeFile("a.bin", 20000);
            Progress prog = new Progress(0, 20000);
            WriteFileFullyQualifiedMsgRqst rqst = new WriteFileFullyQualifiedMsgRqst(local, "D:\\Daten\\Größe.bin", true, false, prog);
            rqst.Hdr.UserContext = 41;
            byte[] bytes = Wire.Bytes(rqst);

            WorkstationSdiHeader wh;
            IBinaryReader reader = Open(bytes, WorkstationSdiMsgType.WriteFileFullyQualified, 41, out wh);
            uint size = reader.ReadUInt32();
            FileInfoHelper info = new FileInfoHelper(reader.ReadByteArray((int)size));
            Assert.Equal("D:\\Daten\\Größe.bin", info.FileName);
            Assert.False(info.Append);
            Assert.True(info.MakeReadOnly);
            Assert.False(info.OverwriteReadOnly);
            Assert.Equal(20000u, info.FileSize);
            Assert.Equal(File.GetCreationTime(local), info.CreationTime);
            Assert.Equal(File.GetLastWriteTime(local), info.LastWriteTime);
            Assert.Equal(File.ReadAllBytes(local), reader.ReadByteArray(20000));
            Assert.Equal(bytes.Length, reader.BytesRead);
            Assert.Equal(20000, prog.Value);

            WriteFileFullyQualifiedMsgRply sent = new WriteFileFullyQualifiedMsgRply(new WriteFileFullyQualifiedMsgRqst(wh));
            sent.Success = true;
            sent.BytesWritten = 20000;
            sent.Msg = "geschrieben ü";
            bytes = Wire.Bytes(sent);
            reader = Open(bytes, WorkstationSdiMsgType.WriteFileFullyQualified, 41, out wh);
            WriteFileFullyQualifiedMsgRply rply = new WriteFileFullyQualifiedMsgRply(wh);
            ReadAll(rply, reader, bytes);
            Assert.True(rply.Success);
            Assert.Equal(20000u, rply.BytesWritten);
            Assert.Equal("geschrieben ü", rply.Msg);
        }

        [Fact]
        public void WriteFileRetryAndMissingFile()
        {
            string local = MakeFile("b.bin", 5000);
            Progress bytesBar = new Progress(0, 5000);
            WriteFileFullyQualifiedMsgRqst rqst = new WriteFileFullyQualifiedMsgRqst(local, "r.bin", false, true, bytesBar);
            byte[] first = Wire.Bytes(rqst);
            MemoryStream retry = new MemoryStream();
            rqst.Write(new StreamBinaryWriter(retry), true);
            Assert.Equal(first, retry.ToArray());
            Assert.Equal(5000, bytesBar.Value);

            Progress percentBar = new Progress(0, 100);
            rqst = new WriteFileFullyQualifiedMsgRqst(local, "r.bin", false, true, percentBar);
            Wire.Bytes(rqst);
            rqst.Write(new StreamBinaryWriter(new MemoryStream()), true);
            Assert.Equal(100, percentBar.Value);

            File.Delete(local);
            GEException exc = Assert.Throws<GEException>(delegate { Wire.Bytes(rqst); });
            Assert.Contains(local, exc.Message);
        }

        [Fact]
        public void ReadFileFromServerIntoLocalFile()
        {
            string served = MakeFile("served.txt", 3000);
            DateTime written = new DateTime(2021, 3, 4, 5, 6, 7);
            File.SetLastWriteTime(served, written);
            ReadFileFullyQualifiedRqst rqst = new ReadFileFullyQualifiedRqst("C:\\Logs\\Übung.txt");
            rqst.UserID = "jörg";
            rqst.SetReadOnly = true;
            rqst.Hdr.UserContext = 7;
            byte[] bytes = Wire.Bytes(rqst);

            WorkstationSdiHeader wh;
            IBinaryReader reader = Open(bytes, WorkstationSdiMsgType.ReadFileFullyQualified, 7, out wh);
            ReadFileFullyQualifiedRqst atServer = new ReadFileFullyQualifiedRqst(wh);
            atServer.Read(reader);
            Assert.Equal("C:\\Logs\\Übung.txt", atServer.ServerFileName);
            Assert.Equal("jörg", atServer.UserID);
            Assert.True(atServer.SetReadOnly);

            ReadFileFullyQualifiedRply sent = new ReadFileFullyQualifiedRply(atServer);
            sent.LocalFileName = served;
            bytes = Wire.Bytes(sent);
            string local = Path.Combine(m_Dir, "copy.txt");
            Progress prog = new Progress(0, 100);
            reader = Open(bytes, WorkstationSdiMsgType.ReadFileFullyQualified, 7, out wh);
            ReadFileFullyQualifiedRply rply = new ReadFileFullyQualifiedRply(wh, local, prog);
            ReadAll(rply, reader, bytes);
            Assert.Equal(3000u, rply.FileSize);
            Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(local));
            Assert.Equal(written, File.GetLastWriteTime(local));
            Assert.Equal(File.GetLastAccessTime(served), File.GetLastAccessTime(local));
            Assert.Equal(3000, prog.Maximum);
            Assert.Equal(3000, prog.Value);
        }

        [Fact]
        public void ReadFileErrorPaths()
        {
            ReadFileFullyQualifiedRqst rqst = new ReadFileFullyQualifiedRqst("x");
            rqst.Hdr.UserContext = 9;
            ReadFileFullyQualifiedRply sent = new ReadFileFullyQualifiedRply(rqst);
            sent.LocalFileName = Path.Combine(m_Dir, "missing.txt");
            byte[] bytes = Wire.Bytes(sent);
            SdiHeader hdr;
            WorkstationSdiHeader wh;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            Assert.Equal(SdiMsgType.Error, hdr.MsgType);
            Assert.Equal(9u, hdr.UserContext);
            Assert.Equal((uint)bytes.Length, hdr.MsgSize);
            ErrorRply error = new ErrorRply(hdr);
            error.Read(reader);
            Assert.Equal(SdiErrorCode.CANNOT_OPEN_FILE, error.ErrorCode);
            Assert.Equal(SdiMsgType.WorkstationMessage, error.RequestMessageType);
            Assert.Contains("missing.txt", error.DebugMessage);

            // a reply cut short leaves the local file as it was
            sent.LocalFileName = MakeFile("served.txt", 2000);
            bytes = Wire.Bytes(sent);
            string local = MakeFile("local.txt", 10);
            Array.Resize(ref bytes, bytes.Length - 1);
            reader = Wire.OpenWorkstation(bytes, out wh);
            ReadFileFullyQualifiedRply rply = new ReadFileFullyQualifiedRply(wh, local, null);
            Assert.Throws<EndOfStreamException>(delegate { rply.Read(reader); });
            Assert.Equal(10, new FileInfo(local).Length);
        }

        [Fact]
        public void DeleteFile()
        {
            DeleteFileFullyQualifiedRqst rqst = new DeleteFileFullyQualifiedRqst();
            rqst.FileName = "C:\\Temp\\Änderung.txt";
            rqst.DeleteReadOnly = true;
            rqst.Hdr.UserContext = 3;
            byte[] bytes = Wire.Bytes(rqst);
            WorkstationSdiHeader wh;
            IBinaryReader reader = Open(bytes, WorkstationSdiMsgType.DeleteFileFullyQualified, 3, out wh);
            DeleteFileFullyQualifiedRqst atServer = new DeleteFileFullyQualifiedRqst(wh);
            atServer.Read(reader);
            Assert.Equal("C:\\Temp\\Änderung.txt", atServer.FileName);
            Assert.True(atServer.DeleteReadOnly);

            DeleteFileFullyQualifiedRply sent = new DeleteFileFullyQualifiedRply(atServer);
            sent.Msg = "Zugriff verweigert ü";
            bytes = Wire.Bytes(sent);
            reader = Open(bytes, WorkstationSdiMsgType.DeleteFileFullyQualified, 3, out wh);
            DeleteFileFullyQualifiedRply rply = new DeleteFileFullyQualifiedRply(wh);
            ReadAll(rply, reader, bytes);
            Assert.False(rply.Success);
            Assert.Equal("Zugriff verweigert ü", rply.Msg);
        }

        [Fact]
        public void FileStatusAndLocks()
        {
            GetSingleFileStatusRqst get = new GetSingleFileStatusRqst();
            get.RemoteFileName = "C:\\Pläne\\a.xml";
            get.IncludeLockInfo = true;
            get.Hdr.UserContext = 11;
            byte[] bytes = Wire.Bytes(get);
            WorkstationSdiHeader wh;
            IBinaryReader reader = Open(bytes, WorkstationSdiMsgType.GetSingleFileStatus, 11, out wh);
            GetSingleFileStatusRqst getAtServer = new GetSingleFileStatusRqst(wh);
            getAtServer.Read(reader);
            Assert.Equal("C:\\Pläne\\a.xml", getAtServer.RemoteFileName);
            Assert.True(getAtServer.IncludeLockInfo);

            GetSingleFileStatusRply getSent = new GetSingleFileStatusRply(getAtServer);
            Fill(getSent.FileStatus, "Jörg", "gesperrt für Jörg");
            bytes = Wire.Bytes(getSent);
            reader = Open(bytes, WorkstationSdiMsgType.GetSingleFileStatus, 11, out wh);
            GetSingleFileStatusRply getRply = new GetSingleFileStatusRply(wh);
            ReadAll(getRply, reader, bytes);
            AssertStatus(getSent.FileStatus, getRply.FileStatus);
            Assert.True(getRply.FileStatus.IsLockedByMe("JÖRG"));

            SetSingleFileStatusRqst set = new SetSingleFileStatusRqst();
            set.FileName = "C:\\Pläne\\a.xml";
            Fill(set.FileStatus, "Ånne", "");
            set.Hdr.UserContext = 12;
            bytes = Wire.Bytes(set);
            reader = Open(bytes, WorkstationSdiMsgType.SetSingleFileStatus, 12, out wh);
            SetSingleFileStatusRqst setAtServer = new SetSingleFileStatusRqst(wh);
            setAtServer.Read(reader);
            Assert.Equal("C:\\Pläne\\a.xml", setAtServer.FileName);
            AssertStatus(set.FileStatus, setAtServer.FileStatus);

            SetSingleFileStatusRply setSent = new SetSingleFileStatusRply(setAtServer);
            Fill(setSent.FileStatus, "Ånne", "schon gesperrt: Öl");
            bytes = Wire.Bytes(setSent);
            reader = Open(bytes, WorkstationSdiMsgType.SetSingleFileStatus, 12, out wh);
            SetSingleFileStatusRply setRply = new SetSingleFileStatusRply(wh);
            ReadAll(setRply, reader, bytes);
            AssertStatus(setSent.FileStatus, setRply.FileStatus);
        }

        [Fact]
        public void FileStatusFromOlderServerStopsAfterTimes()
        {
            byte[] bytes = Reply(WorkstationSdiMsgType.GetSingleFileStatus, delegate(IBinaryWriter w)
            {
                w.Write(4 + 3 + 1 + 4 + 24);
                w.Write(3);
                w.Write(Encoding.UTF8.GetBytes("bob"));
                w.Write(true);
                w.Write(77u);
                w.Write((ulong)1);
                w.Write((ulong)2);
                w.Write((ulong)3);
            });
            WorkstationSdiHeader wh;
            IBinaryReader reader = Open(bytes, WorkstationSdiMsgType.GetSingleFileStatus, 5, out wh);
            GetSingleFileStatusRply rply = new GetSingleFileStatusRply(wh);
            ReadAll(rply, reader, bytes);
            FileStatusEx status = rply.FileStatus;
            Assert.Equal("bob", status.UserID);
            Assert.True(status.IsLocked);
            Assert.True(status.ReadOnly);
            Assert.Equal(77u, status.FileSize);
            Assert.Equal(1, status.CreationTime.Ticks);
            Assert.Equal(2, status.LastAccessTime.Ticks);
            Assert.Equal(3, status.LastWriteTime.Ticks);
            Assert.False(status.Exists);
            Assert.Equal(FileStatusEx.LockRequestType.None, status.LockRequest);
            Assert.Equal(FileStatusEx.LockStatusType.Undefined, status.LockStatus);
            Assert.Equal("", status.ErrorMsg);
        }

        [Fact]
        public void BrowseAndCreateDirectory()
        {
            GetBrowseDirectoryRqst browse = new GetBrowseDirectoryRqst();
            browse.Path = "C:\\Projekte";
            browse.Filter = "*.ü";
            browse.Hdr.UserContext = 21;
            byte[] bytes = Wire.Bytes(browse);
            WorkstationSdiHeader wh;
            IBinaryReader reader = Open(bytes, WorkstationSdiMsgType.BrowseDirectory, 21, out wh);
            GetBrowseDirectoryRqst browseAtServer = new GetBrowseDirectoryRqst(wh);
            browseAtServer.Read(reader);
            Assert.Equal("C:\\Projekte", browseAtServer.Path);
            Assert.Equal("*.ü", browseAtServer.Filter);

            GetBrowseDirectoryRply browseSent = new GetBrowseDirectoryRply(browseAtServer);
            browseSent.BrowseItems.Add(new BrowseItem(false, "Übersicht.ü"));
            browseSent.BrowseItems.Add(new BrowseItem(true, "Ordner"));
            bytes = Wire.Bytes(browseSent);
            reader = Open(bytes, WorkstationSdiMsgType.BrowseDirectory, 21, out wh);
            GetBrowseDirectoryRply browseRply = new GetBrowseDirectoryRply(wh);
            ReadAll(browseRply, reader, bytes);
            Assert.Equal(2, browseRply.BrowseItems.Count);
            Assert.Equal("Übersicht.ü", browseRply.BrowseItems[0].Name);
            Assert.False(browseRply.BrowseItems[0].IsDir);
            Assert.Equal("Ordner", browseRply.BrowseItems[1].Name);
            Assert.True(browseRply.BrowseItems[1].IsDir);

            CreateDirectoryRqst create = new CreateDirectoryRqst();
            create.Path = "C:\\Projekte\\Neu ä";
            create.Hdr.UserContext = 22;
            bytes = Wire.Bytes(create);
            reader = Open(bytes, WorkstationSdiMsgType.CreateDirectory, 22, out wh);
            CreateDirectoryRqst createAtServer = new CreateDirectoryRqst(wh);
            createAtServer.Read(reader);
            Assert.Equal("C:\\Projekte\\Neu ä", createAtServer.Path);

            CreateDirectoryRply createSent = new CreateDirectoryRply(createAtServer);
            createSent.Success = true;
            createSent.Msg = "angelegt ä";
            bytes = Wire.Bytes(createSent);
            reader = Open(bytes, WorkstationSdiMsgType.CreateDirectory, 22, out wh);
            CreateDirectoryRply createRply = new CreateDirectoryRply(wh);
            ReadAll(createRply, reader, bytes);
            Assert.True(createRply.Success);
            Assert.Equal("angelegt ä", createRply.Msg);
        }

        [Fact]
        public void WorkstationLogsAndVersion()
        {
            GetWorkstationLogsRqst logs = new GetWorkstationLogsRqst();
            logs.LogType = 2;
            logs.Hdr.UserContext = 31;
            byte[] bytes = Wire.Bytes(logs);
            WorkstationSdiHeader wh;
            IBinaryReader reader = Open(bytes, WorkstationSdiMsgType.GetWorkstationLogs, 31, out wh);
            GetWorkstationLogsRqst logsAtServer = new GetWorkstationLogsRqst(wh);
            logsAtServer.Read(reader);
            Assert.Equal(2, logsAtServer.LogType);

            GetWorkstationLogsRply logsSent = new GetWorkstationLogsRply(logsAtServer);
            logsSent.FileContents = Encoding.UTF8.GetBytes("Start ü\nStop\n");
            bytes = Wire.Bytes(logsSent);
            reader = Open(bytes, WorkstationSdiMsgType.GetWorkstationLogs, 31, out wh);
            GetWorkstationLogsRply logsRply = new GetWorkstationLogsRply(wh);
            ReadAll(logsRply, reader, bytes);
            Assert.Equal(logsSent.FileContents, logsRply.FileContents);

            GetWorkstationSTVersionRqst version = new GetWorkstationSTVersionRqst();
            version.Hdr.UserContext = 32;
            bytes = Wire.Bytes(version);
            Assert.Equal(16, bytes.Length);
            reader = Open(bytes, WorkstationSdiMsgType.GetWorkstationSTVersion, 32, out wh);
            GetWorkstationSTVersionRqst versionAtServer = new GetWorkstationSTVersionRqst(wh);
            ReadAll(versionAtServer, reader, bytes);
            GetWorkstationSTVersionRply versionSent = new GetWorkstationSTVersionRply(versionAtServer);
            bytes = Wire.Bytes(versionSent);
            reader = Open(bytes, WorkstationSdiMsgType.GetWorkstationSTVersion, 32, out wh);
            GetWorkstationSTVersionRply versionRply = new GetWorkstationSTVersionRply(wh);
            ReadAll(versionRply, reader, bytes);
            Assert.NotEqual("", versionRply.Version);
            Assert.Equal(versionSent.Version, versionRply.Version);
        }

        [Fact]
        public void LogsLengthPastMessageThrows()
        {
            int[] lengths = new int[] { 4, -1 };
            foreach (int length in lengths)
            {
                byte[] bytes = Reply(WorkstationSdiMsgType.GetWorkstationLogs, delegate(IBinaryWriter w)
                {
                    w.Write(length);
                    w.Write(new byte[] { 1, 2, 3 });
                });
                WorkstationSdiHeader wh;
                IBinaryReader reader = Open(bytes, WorkstationSdiMsgType.GetWorkstationLogs, 5, out wh);
                GetWorkstationLogsRply rply = new GetWorkstationLogsRply(wh);
                Assert.Throws<InvalidDataException>(delegate { rply.Read(reader); });
            }
        }

        private string MakeFile(string name, int size)
        {
            byte[] contents = new byte[size];
            for (int i = 0; i < size; i++)
            {
                contents[i] = (byte)(i * 7);
            }
            string path = Path.Combine(m_Dir, name);
            File.WriteAllBytes(path, contents);
            return path;
        }

        /// <summary>Reads both headers and checks them: workstation message, its type, user context, MsgSize = bytes.</summary>
        private static IBinaryReader Open(byte[] bytes, WorkstationSdiMsgType type, uint context, out WorkstationSdiHeader wh)
        {
            IBinaryReader reader = Wire.OpenWorkstation(bytes, out wh);
            Assert.Equal(SdiMsgType.WorkstationMessage, wh.Hdr.MsgType);
            Assert.Equal(type, wh.WorkstationSdiMsgType);
            Assert.Equal(context, wh.Hdr.UserContext);
            Assert.Equal((uint)bytes.Length, wh.Hdr.MsgSize);
            return reader;
        }

        /// <summary>Reads the rest of the message and checks that it took all the bytes.</summary>
        private static void ReadAll(SdiMessage msg, IBinaryReader reader, byte[] bytes)
        {
            msg.Read(reader);
            Assert.Equal(bytes.Length, reader.BytesRead);
        }

        /// <summary>A workstation reply as a server sends it (user context 5), MsgSize the bytes laid out.</summary>
        private static byte[] Reply(WorkstationSdiMsgType type, Action<IBinaryWriter> body)
        {
            byte[] payload = Wire.Build(body);
            return Wire.Build(delegate(IBinaryWriter w)
            {
                w.Write((int)SdiMsgType.WorkstationMessage);
                w.Write(WorkstationSdiHeader.SizeOf + (uint)payload.Length);
                w.Write(5u);
                w.Write((int)type);
                w.Write(payload);
            });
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
            status.Error = error.Length > 0;
            status.ErrorMsg = error;
        }

        private static void AssertStatus(FileStatusEx expected, FileStatusEx actual)
        {
            Assert.Equal(expected.UserID, actual.UserID);
            Assert.Equal(expected.ReadOnly, actual.ReadOnly);
            Assert.Equal(expected.FileSize, actual.FileSize);
            Assert.Equal(expected.CreationTime, actual.CreationTime);
            Assert.Equal(expected.LastAccessTime, actual.LastAccessTime);
            Assert.Equal(expected.LastWriteTime, actual.LastWriteTime);
            Assert.Equal(expected.Exists, actual.Exists);
            Assert.Equal(expected.LockRequest, actual.LockRequest);
            Assert.Equal(expected.LockStatus, actual.LockStatus);
            Assert.Equal(expected.Error, actual.Error);
            Assert.Equal(expected.ErrorMsg, actual.ErrorMsg);
        }

        /// <summary>The caller's progress bar.</summary>
        private class Progress : IProgressBar
        {
            private int m_Minimum;
            private int m_Maximum;
            private int m_Value;

            public Progress(int minimum, int maximum)
            {
                SetRange(minimum, maximum, 0);
            }

            public void SetRange(int minimum, int maximum, int value)
            {
                m_Minimum = minimum;
                m_Maximum = maximum;
                m_Value = value;
            }

            public int Minimum
            {
                get { return m_Minimum; }
            }

            public int Maximum
            {
                get { return m_Maximum; }
            }

            public int Value
            {
                get { return m_Value; }
                set { m_Value = value; }
            }

            public string LabelText
            {
                set { }
            }
        }
    }
}
