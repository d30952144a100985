/*
 * Checks capture buffer, DDR, disagreement statistics, ACFG, flash and load messages in both
 * directions. Sends compares a request's output with a hand-framed byte array and with a second
 * write. Got frames a hand-written reply payload and parses it. Asked and Answered build replies
 * from requests as a device would, then read them back. Frame can patch MsgSize to claim more or
 * fewer bytes than are present, and Read requires parsing to end exactly at MsgSize, so every
 * payload layout below is checked to the byte.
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
    /// Capture buffer, DDR, statistics, ACFG, flash and load messages between the library and a controller.
    /// </summary>
    public class DeviceTests
    {
        /// <summary>
        /// User context put on every framed and sent message. Answered checks that a reply built
        /// from a request carries it back.
        /// </summary>
        private const uint Ctx = 0x11223344;
        /// <summary>
        /// UploadHead and Records write this instant as 1709212455 seconds plus 250000000
        /// nanoseconds, and the tests expect those values to read back as exactly this UTC value.
        /// </summary>
        private static readonly DateTime When = new DateTime(2024, 2, 29, 13, 14, 15, 250, DateTimeKind.Utc);

        /// <summary>Header (MsgSize off by misclaim), then payload.</summary>
        private static byte[] Frame(SdiMsgType type, int misclaim, Action<IBinaryWriter> payload)
        {
            byte[] bytes = Wire.Message((int)type, Ctx, payload);
            // MsgSize is the 32-bit field at offset 4. Overwriting it after framing gives, for
            // example, length - 1 or length + 1 without touching the payload.
            BitConverter.GetBytes((uint)(bytes.Length + misclaim)).CopyTo(bytes, 4);
            return bytes;
        }

        /// <summary>The request sends type, user context, size and payload as framed, and the same on a retry.</summary>
        private static byte[] Sends(SdiMessage msg, SdiMsgType type, Action<IBinaryWriter> payload)
        {
            msg.Hdr.UserContext = Ctx;
            byte[] bytes = Wire.Bytes(msg);
            Assert.Equal(Frame(type, 0, payload), bytes);
            MemoryStream retry = new MemoryStream();
            // This time the message is written straight to a stream with true as the flag, and the
            // bytes must still equal the first write.
            msg.Write(new StreamBinaryWriter(retry), true);
            Assert.Equal(bytes, retry.ToArray());
            return bytes;
        }

        /// <summary>Read as a receiver does, to the last byte.</summary>
        private static T Read<T>(byte[] bytes, Func<SdiHeader, T> make) where T : SdiMessage
        {
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            T msg = make(hdr);
            msg.Read(reader);
            // MsgSize includes the header and BytesRead counts from the start, so they match only
            // when Read used the whole payload.
            Assert.Equal(hdr.MsgSize, reader.BytesRead);
            return msg;
        }

        private static T Got<T>(SdiMsgType type, Action<IBinaryWriter> payload, Func<SdiHeader, T> make)
            where T : SdiMessage
        {
            return Read(Frame(type, 0, payload), make);
        }

        /// <summary>A request as the device received it.</summary>
        private static T Asked<T>(T rqst) where T : SdiMessage
        {
            // Reply constructors that take the request copy the user context from it, so it is set
            // here first.
            rqst.Hdr.UserContext = Ctx;
            return rqst;
        }

        /// <summary>The device's reply, sized as written, read back by the client to the last byte.</summary>
        private static T Answered<T>(SdiMessage reply, Func<SdiHeader, T> make) where T : SdiMessage
        {
            byte[] bytes = Wire.Bytes(reply);
            // Writing fills in the reply's own MsgSize from the bytes it produced.
            Assert.Equal((uint)bytes.Length, reply.Hdr.MsgSize);
            T got = Read(bytes, make);
            Assert.Equal(Ctx, got.Hdr.UserContext);
            return got;
        }

        private static void Nothing(IBinaryWriter w)
        {
        }

        private static void Trip(IBinaryWriter w)
        {
            // A capture buffer name as a length-prefixed string, the whole payload of the status,
            // lock and unlock requests.
            w.WriteLpString("Trip");
        }

        private static void Revs(IBinaryWriter w)
        {
            // Version 1.0 as two 2-byte fields, the payload prefix of the ACFG, flash and backup
            // messages. At 1.0 the config reply has no master manifest revision.
            w.Write((ushort)1);
            w.Write((ushort)0);
        }

        private static void Var(IBinaryWriter w, uint token, string name, string desc, string units)
        {
            // One capture buffer variable: a 4-byte token, then name, description and units as
            // length-prefixed strings. No data type is sent.
            w.Write(token);
            w.WriteLpString(name);
            w.WriteLpString(desc);
            w.WriteLpString(units);
        }

        private static void UploadHead(IBinaryWriter w)
        {
            // Twenty bytes: 3 (read as MajorRev), an unchecked 4, trigger sample 250, then the
            // trigger time as seconds and nanoseconds.
            w.Write(3u);
            w.Write(4u);
            w.Write(250u);
            w.Write(1709212455u);
            w.Write(250000000);
        }

        /// <summary>Two records, then a record cut off after its token.</summary>
        private static void Records(IBinaryWriter w)
        {
            // Each full record is 28 bytes: seconds, nanoseconds, token, value and median. Record
            // i has value -3.0 * i and median 2.0 * i, so record 1 carries -3.0 and 2.0.
            w.Write((ushort)2);
            for (uint i = 0; i < 2; i++)
            {
                w.Write(1709212455u + i);
                w.Write(250000000);
                w.Write(0x0A000010u + i);
                w.Write(-3.0 * i);
                w.Write(2.0 * i);
            }
            // This third record stops after its 12 bytes of time and token, and the parsers keep
            // only the two complete records.
            w.Write(1709212457u);
            w.Write(0);
            w.Write(0x0A000012u);
        }

        private static void Packs(IBinaryWriter w)
        {
            // The master manifest size and a pack count of 1 come first. The pack is a host name,
            // a 4-byte address, a module type and seven 4-byte values, 10 to 16, of which the
            // first, third and seventh are read as ManifestSize, ConfigMajorRev and ParamSize.
            w.Write(500u);
            w.Write(1u);
            w.WriteLpString("gw-1");
            w.Write(0x0A000001u);
            w.WriteLpString("UCSB");
            for (uint i = 10; i <= 16; i++)
            {
                w.Write(i);
            }
            // One platform, counted in 2 bytes, with its module type and a 2-byte file count of 2.
            // Each file is a 4-byte type, a name and a 4-byte size.
            w.Write((short)1);
            w.WriteLpString("UCSC");
            w.Write((short)2);
            w.Write(1u);
            w.WriteLpString("app.bin");
            w.Write(1234);
            w.Write(2u);
            w.WriteLpString("päram.zip");
            w.Write(56);
        }

        [Fact]
        public void CaptureBuffers()
        {
            Sends(new GetCbufListRqst(), SdiMsgType.GetCbufList, Nothing);
            GetCbufListRply list = Got(SdiMsgType.GetCbufList, delegate(IBinaryWriter w)
            {
                // The list reply is a 4-byte name count followed by the names.
                w.Write(2u);
                w.WriteLpString("Trip");
                w.WriteLpString("Lüfter");
            }, delegate(SdiHeader h) { return new GetCbufListRply(h); });
            Assert.Equal(new object[] { "Trip", "Lüfter" }, list.CapBufNames.ToArray());

            byte[] sent = Sends(new GetCbufCfgRqst { CapBufName = "Lüfter" }, SdiMsgType.GetCbufCfg,
                delegate(IBinaryWriter w) { w.WriteLpString("Lüfter"); });
            Assert.Equal("Lüfter", Read(sent, delegate(SdiHeader h) { return new GetCbufCfgRqst(h); }).CapBufName);
            SdiCapBufCfg cfg = Got(SdiMsgType.GetCbufCfg, delegate(IBinaryWriter w)
            {
                // Fields in order: MajorRev 3, a 4, buffer control 5, a 2-byte 2, a float, the
                // timestamp flag byte, the trigger value, a 2-byte 6, trigger type 7, 100
                // pre-samples, then the var count of 2.
                w.Write(3u);
                w.Write(4u);
                w.Write((ushort)5);
                w.Write((ushort)2);
                w.Write(0.25f);
                w.Write((byte)1);
                w.Write(1.5);
                w.Write((ushort)6);
                w.Write((ushort)7);
                w.Write(100u);
                w.Write((ushort)2);
                Var(w, 0x0A000001u, "Speed", "Shaft speed", "rpm");
                Var(w, 0xFF000002u, "Raw", "", "");
                // With a var count of 2, this third variable record is the trigger variable, read
                // apart from Vars.
                Var(w, 0x01000003u, "Trip", "Trip flag", "-");
                w.WriteLpString("trip.cbf");
                w.WriteLpString("Trip capture");
            }, delegate(SdiHeader h) { return new GetCbufCfgRply(h); }).CapBufCfg;
            Assert.Equal(3u, cfg.MajorRev);
            Assert.Equal((SdiCBuffControl)5, cfg.BufferControl);
            Assert.True(cfg.HasTimestamp);
            Assert.Equal(1.5, cfg.TriggerValue);
            Assert.Equal((SdiCbuffTriggerType)7, cfg.TriggerType);
            Assert.Equal(100u, cfg.TriggerPreSamples);
            // The wire carries no data type, so the test expects it to follow the token: 0x0A…
            // gives FP_32, 0x01… BOOL and 0xFF… UNDEFINED.
            Assert.Equal(DataType.Types.FP_32, ((ISdiCBufVarInfo)cfg.Vars[0]).DataType.TypeEnum);
            Assert.True(((ISdiCBufVarInfo)cfg.Vars[1]).DataType == DataType.UNDEFINED);
            Assert.Equal(0x01000003u, cfg.TriggerVar.Token);
            Assert.Equal(DataType.Types.BOOL, cfg.TriggerVar.DataType.TypeEnum);
            Assert.Equal("trip.cbf", cfg.FileName);
            Assert.Equal("Trip capture", cfg.Description);

            sent = Sends(new GetCbufStatusRqst { CapBufName = "Trip" }, SdiMsgType.GetCbufStatus, Trip);
            Assert.Equal("Trip", Read(sent, delegate(SdiHeader h) { return new GetCbufStatusRqst(h); }).CapBufName);
            Assert.Equal((SdiCBufStatus)2, Got(SdiMsgType.GetCbufStatus, delegate(IBinaryWriter w) { w.Write(2u); },
                delegate(SdiHeader h) { return new GetCbufStatusRply(h); }).Status);
            sent = Sends(new LockCbufRqst { CapBufName = "Trip" }, SdiMsgType.LockCbuf, Trip);
            Assert.Equal("Trip", Read(sent, delegate(SdiHeader h) { return new LockCbufRqst(h); }).CapBufName);
            Got(SdiMsgType.LockCbuf, Nothing, delegate(SdiHeader h) { return new LockCbufRply(h); });
            sent = Sends(new UnlockCbufRqst { CapBufName = "Trip" }, SdiMsgType.UnlockCbuf, Trip);
            Assert.Equal("Trip", Read(sent, delegate(SdiHeader h) { return new UnlockCbufRqst(h); }).CapBufName);
            Got(SdiMsgType.UnlockCbuf, Nothing, delegate(SdiHeader h) { return new UnlockCbufRply(h); });

            // Data takes everything after the 20-byte head up to MsgSize, here 3 bytes.
            UploadCbufRply up = Got(SdiMsgType.UploadCbuf, delegate(IBinaryWriter w)
            {
                UploadHead(w);
                w.Write(new byte[] { 9, 8, 7 });
            }, delegate(SdiHeader h) { return new UploadCbufRply(h); });
            Assert.Equal(3u, up.MajorRev);
            Assert.Equal(250u, up.TriggerSample);
            // The seconds and nanoseconds from UploadHead convert to When, milliseconds included.
            Assert.Equal(When, up.TriggerTime.ToUTCDateTime());
            Assert.Equal(new byte[] { 9, 8, 7 }, up.Data);
        }

        [Fact]
        public void RepliesTheDeviceBuildsFromTheRequests()
        {
            // The reply takes its user context from the request. Fields left unset are still
            // written, so Description reads back empty.
            GetCbufCfgRply cfg = new GetCbufCfgRply(Asked(new GetCbufCfgRqst()));
            cfg.AddVar(0x0A000001u, "Speed", "Shaft speed", "rpm");
            // TriggerVar is exposed through an interface, and the cast to SdiCapBufVar is what
            // allows setting its token and name.
            SdiCapBufVar trigger = (SdiCapBufVar)cfg.CapBufCfg.TriggerVar;
            trigger.Token = 0x01000003u;
            trigger.Name = "Trip";
            cfg.CapBufCfg.FileName = "trip.cbf";
            SdiCapBufCfg got = Answered(cfg, delegate(SdiHeader h) { return new GetCbufCfgRply(h); }).CapBufCfg;
            Assert.Equal("rpm", ((ISdiCBufVarInfo)got.Vars[0]).Units);
            Assert.Equal(0x01000003u, got.TriggerVar.Token);
            Assert.Equal("Trip", got.TriggerVar.Name);
            Assert.Equal("trip.cbf", got.FileName);
            Assert.Equal("", got.Description);

            GetDdrRevRply rev = new GetDdrRevRply(Asked(new GetDdrRevRqst()));
            rev.BackupRev = 9;
            Assert.Equal(9u, Answered(rev, delegate(SdiHeader h) { return new GetDdrRevRply(h); }).BackupRev);
            OnlineIncrementalLoadExecRply load = new OnlineIncrementalLoadExecRply(Asked(new OnlineIncrementalLoadExecRqst()));
            load.OnlineLoadStatus = -2;
            Assert.Equal(-2, Answered(load, delegate(SdiHeader h) { return new OnlineIncrementalLoadExecRply(h); }).OnlineLoadStatus);

            // One record is shared by all four statistics replies. Each must write it in the
            // layout that Records feeds them in DisagreementStatistics.
            SdiDisagreementInfo info = new SdiDisagreementInfo();
            info.TimeStamp = When;
            info.Token = 0x0A000011u;
            info.Value = -3.0;
            info.Median = 2.0;
            SdiDisagreementInfo[] list = new SdiDisagreementInfo[] { info };
            GetSEDisagreeHistoryRply seHistory = new GetSEDisagreeHistoryRply(Asked(new GetSEDisagreeHistoryRqst()));
            seHistory.SEDisagreementHistoryList = list;
            GetSEDisagreeActiveRply seActive = new GetSEDisagreeActiveRply(Asked(new GetSEDisagreeActiveRqst()));
            seActive.SEDisagreementActiveList = list;
            GetOutputDisagreeHistoryRply outHistory = new GetOutputDisagreeHistoryRply(Asked(new GetOutputDisagreeHistoryRqst()));
            outHistory.OutputDisagreementHistoryList = list;
            GetOutputDisagreeActiveRply outActive = new GetOutputDisagreeActiveRply(Asked(new GetOutputDisagreeActiveRqst()));
            outActive.OuputDisagreementActiveList = list;
            SdiDisagreementInfo[][] lists = new SdiDisagreementInfo[][]
            {
                Answered(seHistory, delegate(SdiHeader h) { return new GetSEDisagreeHistoryRply(h); }).SEDisagreementHistoryList,
                Answered(seActive, delegate(SdiHeader h) { return new GetSEDisagreeActiveRply(h); }).SEDisagreementActiveList,
                Answered(outHistory, delegate(SdiHeader h) { return new GetOutputDisagreeHistoryRply(h); }).OutputDisagreementHistoryList,
                Answered(outActive, delegate(SdiHeader h) { return new GetOutputDisagreeActiveRply(h); }).OuputDisagreementActiveList
            };
            foreach (SdiDisagreementInfo[] back in lists)
            {
                Assert.Equal(When, back[0].TimeStamp);
                Assert.Equal(0x0A000011u, back[0].Token);
                Assert.Equal(-3.0, back[0].Value);
                Assert.Equal(2.0, back[0].Median);
            }
        }

        [Fact]
        public void DdrBlockUpdate()
        {
            Sends(new DdrLoadExecRqst(), SdiMsgType.DdrLoadExec, Nothing);
            // The load exec reply is a single signed 4-byte status.
            Assert.Equal(-3, Got(SdiMsgType.DdrLoadExec, delegate(IBinaryWriter w) { w.Write(-3); },
                delegate(SdiHeader h) { return new DdrLoadExecRply(h); }).Status);
            Sends(new GetDdrRevRqst(), SdiMsgType.GetDdrRev, Nothing);
            GetDdrRevRply rev = Got(SdiMsgType.GetDdrRev, delegate(IBinaryWriter w)
            {
                // Running, active and backup revisions, in that order.
                w.Write(7u);
                w.Write(8u);
                w.Write(9u);
            }, delegate(SdiHeader h) { return new GetDdrRevRply(h); });
            Assert.Equal(7u, rev.RunningRev);
            Assert.Equal(8u, rev.ActiveRev);
            Assert.Equal(9u, rev.BackupRev);
        }

        [Fact]
        public void DisagreementStatistics()
        {
            Sends(new GetSEDisagreeHistoryRqst(), SdiMsgType.GetSEDisagreeHistory, Nothing);
            Sends(new GetSEDisagreeActiveRqst(), SdiMsgType.GetSEDisagreeActive, Nothing);
            Sends(new GetOutputDisagreeHistoryRqst(), SdiMsgType.GetOutputDisagreeHistory, Nothing);
            Sends(new GetOutputDisagreeActiveRqst(), SdiMsgType.GetOutputDisagreeActive, Nothing);
            // All four replies parse the same record layout, and each keeps two records because
            // the cut-off third one is dropped.
            SdiDisagreementInfo[][] lists = new SdiDisagreementInfo[][]
            {
                Got(SdiMsgType.GetSEDisagreeHistory, Records,
                    delegate(SdiHeader h) { return new GetSEDisagreeHistoryRply(h); }).SEDisagreementHistoryList,
                Got(SdiMsgType.GetSEDisagreeActive, Records,
                    delegate(SdiHeader h) { return new GetSEDisagreeActiveRply(h); }).SEDisagreementActiveList,
                Got(SdiMsgType.GetOutputDisagreeHistory, Records,
                    delegate(SdiHeader h) { return new GetOutputDisagreeHistoryRply(h); }).OutputDisagreementHistoryList,
                Got(SdiMsgType.GetOutputDisagreeActive, Records,
                    delegate(SdiHeader h) { return new GetOutputDisagreeActiveRply(h); }).OuputDisagreementActiveList
            };
            foreach (SdiDisagreementInfo[] list in lists)
            {
                Assert.Equal(2, list.Length);
                Assert.Equal(When, list[0].TimeStamp);
                // Timestamps are built with UTC kind, not local.
                Assert.Equal(DateTimeKind.Utc, list[1].TimeStamp.Kind);
                Assert.Equal(0x0A000011u, list[1].Token);
                Assert.Equal(-3.0, list[1].Value);
                Assert.Equal(2.0, list[1].Median);
            }
        }

        [Fact]
        public void AcfgConfigInfo()
        {
            Sends(new AcfgConfigInfoRqst(), SdiMsgType.GetAcfgConfig, delegate(IBinaryWriter w)
            {
                // The request itself carries version 2.0.
                w.Write((ushort)2);
                w.Write((ushort)0);
            });
            AcfgConfigInfoRply rev2 = Got(SdiMsgType.GetAcfgConfig, delegate(IBinaryWriter w)
            {
                w.Write((ushort)2);
                // A 2.1 reply puts a 4-byte master manifest revision before the pack data.
                w.Write((ushort)1);
                w.Write(77u);
                Packs(w);
            }, delegate(SdiHeader h) { return new AcfgConfigInfoRply(h); });
            Assert.Equal(2, rev2.MsgMajorRev);
            Assert.Equal(77u, rev2.MasterManifestRev);
            Assert.Equal(500u, rev2.MasterManifestSize);
            IAcfgConfigPackInfo pack = rev2.Packs[0];
            Assert.Equal("gw-1", pack.HostName);
            Assert.Equal(0x0A000001u, pack.HostAddress);
            Assert.Equal("UCSB", pack.ActiveModuleType);
            Assert.Equal(10u, pack.ManifestSize);
            Assert.Equal(12u, pack.ConfigMajorRev);
            Assert.Equal(16u, pack.ParamSize);
            Assert.Equal("UCSC", pack.Platforms[0].ModuleType);
            IRevInfo file = pack.Platforms[0].Files[0];
            Assert.Equal((FileType)1, file.Type);
            Assert.Equal("app.bin", file.Name);
            Assert.Equal(1234, file.Size);

            AcfgConfigInfoRply rev1 = Got(SdiMsgType.GetAcfgConfig, delegate(IBinaryWriter w)
            {
                // The 1.0 reply has no manifest revision field, so MasterManifestRev stays 0 and
                // the pack data starts right after the version.
                Revs(w);
                Packs(w);
            }, delegate(SdiHeader h) { return new AcfgConfigInfoRply(h); });
            Assert.Equal(0u, rev1.MasterManifestRev);
            Assert.Equal(500u, rev1.MasterManifestSize);
            Assert.Equal("päram.zip", rev1.Packs[0].Platforms[0].Files[1].Name);
            Assert.Equal(56, rev1.Packs[0].Platforms[0].Files[1].Size);
        }

        [Fact]
        public void AcfgLoadsAndCleanUp()
        {
            AcfgLoadStartRqst start = new AcfgLoadStartRqst();
            start.DownloadingCommonFiles = true;
            start.HostNameParamOnly.Add("gw-1");
            start.HostNameCfgAndParam.Add("gw-ä");
            Sends(start, SdiMsgType.AcfgLoadStart, delegate(IBinaryWriter w)
            {
                Revs(w);
                // Three 4-byte 1s cover the common-files flag and the two host list counts, so the
                // test does not pin their order. The names follow, param-only list first.
                w.Write(1);
                w.Write(1);
                w.Write(1);
                w.WriteLpString("gw-1");
                w.WriteLpString("gw-ä");
            });
            Got(SdiMsgType.AcfgLoadStart, Revs, delegate(SdiHeader h) { return new AcfgLoadStartRply(h); });
            AcfgLoadCmptRqst cmpt = new AcfgLoadCmptRqst();
            cmpt.DownloadedFileType = (DownloadedFileType)2;
            cmpt.HostNames.Add("gw-ä");
            Sends(cmpt, SdiMsgType.AcgfLoadCmpt, delegate(IBinaryWriter w)
            {
                Revs(w);
                // Payload: the version, a 4-byte file type 2, a 4-byte host count, then the names.
                w.Write(2);
                w.Write(1);
                w.WriteLpString("gw-ä");
            });
            Got(SdiMsgType.AcgfLoadCmpt, Revs, delegate(SdiHeader h) { return new AcfgLoadCmptRply(h); });

            Sends(new AcfgLoadExecRqst(), SdiMsgType.AcfgLoadExec, Revs);
            // The exec reply is the version plus a 2-byte status, and 0 reads as success.
            // AcfgStatusCodes shows that -1 does not.
            Assert.True(Got(SdiMsgType.AcfgLoadExec, delegate(IBinaryWriter w) { Revs(w); w.Write((short)0); },
                delegate(SdiHeader h) { return new AcfgLoadExecRply(h); }).DoesAcfgDownloadSuccessfull);
            Sends(new AcfgFileCleanUpRqst(), SdiMsgType.AcfgFileCleanUp, Revs);
            Got(SdiMsgType.AcfgFileCleanUp, Revs, delegate(SdiHeader h) { return new AcfgFileCleanUpRply(h); });
            Sends(new AcfgGetCleanUpStatusRqst(), SdiMsgType.AcfgGetCleanupStatus, Revs);
            // The cleanup status is a 4-byte value after the version. 1 gives Completed, while 2
            // does not.
            Assert.True(Got(SdiMsgType.AcfgGetCleanupStatus, delegate(IBinaryWriter w) { Revs(w); w.Write(1); },
                delegate(SdiHeader h) { return new AcfgGetCleanUpStatusRply(h); }).Completed);
        }

        [Fact]
        public void FlashInfo()
        {
            Sends(new FlashInfoRqst(), SdiMsgType.GetFlashInfo, Revs);
            // Free and total space as doubles, a 4-byte disk count, then per disk a 4-byte storage
            // type and used space as a double.
            FlashInfoRply flash = Got(SdiMsgType.GetFlashInfo, delegate(IBinaryWriter w)
            {
                Revs(w);
                w.Write(1.5e6);
                w.Write(4.0e6);
                w.Write(2);
                w.Write(1);
                w.Write(2.0e6);
                w.Write(3);
                w.Write(0.5e6);
            }, delegate(SdiHeader h) { return new FlashInfoRply(h); });
            Assert.Equal(1.5e6, flash.FreeSpace);
            Assert.Equal(4.0e6, flash.TotalSpace);
            IDiskInfo second = flash.DiskInfo[1];
            Assert.Equal((StorageType)3, second.StorageType);
            Assert.Equal(0.5e6, second.UsedSpace);
        }

        [Fact]
        public void OnlineIncrementalAndDeviceBackupLoads()
        {
            SdiOnlineLoadExecInitFlags flags = (SdiOnlineLoadExecInitFlags)0x85;
            byte[] sent = Sends(new OnlineIncrementalLoadExecRqst { InitFlags = flags }, SdiMsgType.OnlineIncrementalLoadExec,
                delegate(IBinaryWriter w) { w.Write((byte)0x85); });
            Assert.Equal(flags, Read(sent, delegate(SdiHeader h) { return new OnlineIncrementalLoadExecRqst(h); }).InitFlags);
            Assert.Equal(-1, Got(SdiMsgType.OnlineIncrementalLoadExec, delegate(IBinaryWriter w) { w.Write(-1); },
                delegate(SdiHeader h) { return new OnlineIncrementalLoadExecRply(h); }).OnlineLoadStatus);
            // The backup request is only a version, but its reply is a bare 4-byte status with no
            // version prefix.
            Sends(new DeviceBackupLoadExecRqst(), SdiMsgType.DeviceBackupLoadExec, Revs);
            Assert.Equal(4, Got(SdiMsgType.DeviceBackupLoadExec, delegate(IBinaryWriter w) { w.Write(4); },
                delegate(SdiHeader h) { return new DeviceBackupLoadExecRply(h); }).LoadStatus);
        }

        [Fact]
        public void DataLengthsComeFromMsgSize()
        {
            // With nothing after the 20-byte head, Data is an empty array.
            Assert.Empty(Got(SdiMsgType.UploadCbuf, UploadHead,
                delegate(SdiHeader h) { return new UploadCbufRply(h); }).Data);
            Assert.Throws<InvalidDataException>(delegate
            {
                // A MsgSize one byte short cuts into the head itself, and Read rejects it as
                // InvalidDataException.
                Read(Frame(SdiMsgType.UploadCbuf, -1, UploadHead), delegate(SdiHeader h) { return new UploadCbufRply(h); });
            });
            Assert.Throws<EndOfStreamException>(delegate
            {
                // A MsgSize one byte long makes Read expect a data byte that isn't there, so the
                // stream runs out.
                Read(Frame(SdiMsgType.UploadCbuf, 1, UploadHead), delegate(SdiHeader h) { return new UploadCbufRply(h); });
            });

            // statistics records run to the end of the data, whatever the count says
            GetSEDisagreeActiveRply none = Got(SdiMsgType.GetSEDisagreeActive, delegate(IBinaryWriter w)
            {
                // 27 bytes is one short of a 28-byte record, so no record is read, while Count
                // keeps the 3.
                w.Write((ushort)3);
                w.Write(new byte[27]);
            }, delegate(SdiHeader h) { return new GetSEDisagreeActiveRply(h); });
            Assert.Equal(3, none.Count);
            Assert.Empty(none.SEDisagreementActiveList);
            Assert.Throws<InvalidDataException>(delegate
            {
                // A size one byte under the header plus the 2-byte count leaves no room for the
                // count, and Read rejects it.
                Read(Frame(SdiMsgType.GetSEDisagreeActive, -1, delegate(IBinaryWriter w) { w.Write((ushort)0); }),
                    delegate(SdiHeader h) { return new GetSEDisagreeActiveRply(h); });
            });
        }

        [Fact]
        public void AcfgStatusCodes()
        {
            // A status of -1 reads as a failed download, and a cleanup status of 2 reads as not
            // completed.
            Assert.False(Got(SdiMsgType.AcfgLoadExec, delegate(IBinaryWriter w) { Revs(w); w.Write((short)-1); },
                delegate(SdiHeader h) { return new AcfgLoadExecRply(h); }).DoesAcfgDownloadSuccessfull);
            Assert.False(Got(SdiMsgType.AcfgGetCleanupStatus, delegate(IBinaryWriter w) { Revs(w); w.Write(2); },
                delegate(SdiHeader h) { return new AcfgGetCleanUpStatusRply(h); }).Completed);
        }
    }
}
