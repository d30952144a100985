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
        private const uint Ctx = 0x11223344;

        /// <summary>The request as sent, its header checked; the reader stands at its payload.</summary>
        private static IBinaryReader Sent(SdiMessage msg, SdiMsgType type, out SdiHeader hdr)
        {
            msg.Hdr.UserContext = Ctx;
            byte[] bytes = Wire.Bytes(msg);
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            Assert.Equal(type, hdr.MsgType);
            Assert.Equal(Ctx, hdr.UserContext);
            Assert.Equal((uint)bytes.Length, hdr.MsgSize);
            return reader;
        }

        /// <summary>Every byte the header claims has been read, no more.</summary>
        private static void End(IBinaryReader reader, SdiHeader hdr)
        {
            Assert.Equal((long)hdr.MsgSize, reader.BytesRead);
        }

        /// <summary>A request whose payload is message revision 1.0.</summary>
        private static void SentRevOne(SdiMessage msg, SdiMsgType type)
        {
            SdiHeader hdr;
            IBinaryReader reader = Sent(msg, type, out hdr);
            Assert.Equal(1, reader.ReadUInt16());
            Assert.Equal(0, reader.ReadUInt16());
            End(reader, hdr);
        }

        /// <summary>The request as the controller reads it.</summary>
        private static T Received<T>(SdiMessage msg, SdiMsgType type, Func<SdiHeader, T> make) where T : SdiMessage
        {
            SdiHeader hdr;
            IBinaryReader reader = Sent(msg, type, out hdr);
            T seen = make(hdr);
            seen.Read(reader);
            End(reader, hdr);
            return seen;
        }

        /// <summary>A reply the controller sends, its MsgSize off by misclaim bytes, read as a caller does.</summary>
        private static T Got<T>(SdiMsgType type, int misclaim, Action<IBinaryWriter> payload, Func<SdiHeader, T> make)
            where T : SdiMessage
        {
            byte[] body = Wire.Build(payload);
            byte[] bytes = Wire.Build(delegate(IBinaryWriter w)
            {
                w.Write((int)type);
                w.Write((uint)(SdiHeader.SizeOf + body.Length + misclaim));
                w.Write(Ctx);
                w.Write(body);
            });
            SdiHeader hdr;
            IBinaryReader reader = Wire.Open(bytes, out hdr);
            T reply = make(hdr);
            reply.Read(reader);
            End(reader, hdr);
            return reply;
        }

        private static T Got<T>(SdiMsgType type, Action<IBinaryWriter> payload, Func<SdiHeader, T> make)
            where T : SdiMessage
        {
            return Got(type, 0, payload, make);
        }

        private static void Revs(IBinaryWriter w)
        {
            w.Write((ushort)1);
            w.Write((ushort)0);
        }

        private static void Var(IBinaryWriter w, uint token, string name, string desc, string units)
        {
            w.Write(token);
            w.WriteLpString(name);
            w.WriteLpString(desc);
            w.WriteLpString(units);
        }

        private static void UploadHead(IBinaryWriter w)
        {
            w.Write(3u);
            w.Write(4u);
            w.Write(250u);
            w.Write(1709212455u);
            w.Write(250000000);
        }

        private static void Record(IBinaryWriter w, uint seconds, uint token, double value, double median)
        {
            w.Write(seconds);
            w.Write(250000000);
            w.Write(token);
            w.Write(value);
            w.Write(median);
        }

        /// <summary>Two records, then a record cut off after its token.</summary>
        private static void Records(IBinaryWriter w)
        {
            w.Write((ushort)2);
            Record(w, 1709212455u, 0x0A000010u, 1.5, 1.25);
            Record(w, 1709212456u, 0x0A000011u, -3.0, 2.0);
            w.Write(1709212457u);
            w.Write(0);
            w.Write(0x0A000012u);
        }

        private static void AssertRecords(ushort count, SdiDisagreementInfo[] list)
        {
            Assert.Equal(2, count);
            Assert.Equal(2, list.Length);
            Assert.Equal(new DateTime(2024, 2, 29, 13, 14, 15, 250, DateTimeKind.Utc), list[0].TimeStamp);
            Assert.Equal(DateTimeKind.Utc, list[1].TimeStamp.Kind);
            Assert.Equal(0x0A000011u, list[1].Token);
            Assert.Equal(-3.0, list[1].Value);
            Assert.Equal(2.0, list[1].Median);
        }

        private static void Packs(IBinaryWriter w)
        {
            w.Write(500u);
            w.Write(1u);
            w.WriteLpString("gw-1");
            w.Write(0x0A000001u);
            w.WriteLpString("UCSB");
            for (uint i = 10; i <= 16; i++)
            {
                w.Write(i);
            }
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
            SdiHeader hdr;
            End(Sent(new GetCbufListRqst(), SdiMsgType.GetCbufList, out hdr), hdr);
            GetCbufListRply list = Got(SdiMsgType.GetCbufList, delegate(IBinaryWriter w)
            {
                w.Write(2u);
                w.WriteLpString("Trip");
                w.WriteLpString("Lüfter");
            }, delegate(SdiHeader h) { return new GetCbufListRply(h); });
            Assert.Equal(new object[] { "Trip", "Lüfter" }, list.CapBufNames.ToArray());

            GetCbufCfgRqst cfgRqst = new GetCbufCfgRqst();
            cfgRqst.CapBufName = "Lüfter";
            Assert.Equal("Lüfter", Received(cfgRqst, SdiMsgType.GetCbufCfg,
                delegate(SdiHeader h) { return new GetCbufCfgRqst(h); }).CapBufName);
            SdiCapBufCfg cfg = Got(SdiMsgType.GetCbufCfg, delegate(IBinaryWriter w)
            {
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
                Var(w, 0x01000003u, "Trip", "Trip flag", "-");
                w.WriteLpString("trip.cbf");
                w.WriteLpString("Trip capture");
            }, delegate(SdiHeader h) { return new GetCbufCfgRply(h); }).CapBufCfg;
            Assert.Equal(3u, cfg.MajorRev);
            Assert.Equal(4u, cfg.MinorRev);
            Assert.Equal((SdiCBuffControl)5, cfg.BufferControl);
            Assert.Equal(2, cfg.SampleSize);
            Assert.Equal(0.25f, cfg.SamplePeriod);
            Assert.True(cfg.HasTimestamp);
            Assert.Equal(1.5, cfg.TriggerValue);
            Assert.Equal((SdiCbuffTriggerCondition)6, cfg.TriggerCondition);
            Assert.Equal((SdiCbuffTriggerType)7, cfg.TriggerType);
            Assert.Equal(100u, cfg.TriggerPreSamples);
            Assert.Equal(2, cfg.NumVars);
            ISdiCBufVarInfo speed = (ISdiCBufVarInfo)cfg.Vars[0];
            Assert.Equal("Shaft speed", speed.Description);
            Assert.Equal("rpm", speed.Units);
            Assert.Equal(DataType.Types.FP_32, speed.DataType.TypeEnum);
            Assert.True(((ISdiCBufVarInfo)cfg.Vars[1]).DataType == DataType.UNDEFINED);
            Assert.Equal(0x01000003u, cfg.TriggerVar.Token);
            Assert.Equal("Trip flag", cfg.TriggerVar.Description);
            Assert.Equal(DataType.Types.BOOL, cfg.TriggerVar.DataType.TypeEnum);
            Assert.Equal("trip.cbf", cfg.FileName);
            Assert.Equal("Trip capture", cfg.Description);

            GetCbufStatusRqst status = new GetCbufStatusRqst();
            status.CapBufName = "Trip";
            Assert.Equal("Trip", Received(status, SdiMsgType.GetCbufStatus,
                delegate(SdiHeader h) { return new GetCbufStatusRqst(h); }).CapBufName);
            Assert.Equal((SdiCBufStatus)2, Got(SdiMsgType.GetCbufStatus, delegate(IBinaryWriter w) { w.Write(2u); },
                delegate(SdiHeader h) { return new GetCbufStatusRply(h); }).Status);
            LockCbufRqst lockRqst = new LockCbufRqst();
            lockRqst.CapBufName = "Trip";
            Assert.Equal("Trip", Received(lockRqst, SdiMsgType.LockCbuf,
                delegate(SdiHeader h) { return new LockCbufRqst(h); }).CapBufName);
            Got(SdiMsgType.LockCbuf, delegate(IBinaryWriter w) { }, delegate(SdiHeader h) { return new LockCbufRply(h); });
            UnlockCbufRqst unlock = new UnlockCbufRqst();
            unlock.CapBufName = "Trip";
            Assert.Equal("Trip", Received(unlock, SdiMsgType.UnlockCbuf,
                delegate(SdiHeader h) { return new UnlockCbufRqst(h); }).CapBufName);
            Got(SdiMsgType.UnlockCbuf, delegate(IBinaryWriter w) { }, delegate(SdiHeader h) { return new UnlockCbufRply(h); });

            UploadCbufRply up = Got(SdiMsgType.UploadCbuf, delegate(IBinaryWriter w)
            {
                UploadHead(w);
                w.Write(new byte[] { 9, 8, 7 });
            }, delegate(SdiHeader h) { return new UploadCbufRply(h); });
            Assert.Equal(3u, up.MajorRev);
            Assert.Equal(4u, up.MinorRev);
            Assert.Equal(250u, up.TriggerSample);
            Assert.Equal(new DateTime(2024, 2, 29, 13, 14, 15, 250, DateTimeKind.Utc), up.TriggerTime.ToUTCDateTime());
            Assert.Equal(new byte[] { 9, 8, 7 }, up.Data);
        }

        [Fact]
        public void DdrBlockUpdate()
        {
            SdiHeader hdr;
            End(Sent(new DdrLoadExecRqst(), SdiMsgType.DdrLoadExec, out hdr), hdr);
            Assert.Equal(-3, Got(SdiMsgType.DdrLoadExec, delegate(IBinaryWriter w) { w.Write(-3); },
                delegate(SdiHeader h) { return new DdrLoadExecRply(h); }).Status);
            End(Sent(new GetDdrRevRqst(), SdiMsgType.GetDdrRev, out hdr), hdr);
            GetDdrRevRply rev = Got(SdiMsgType.GetDdrRev, delegate(IBinaryWriter w)
            {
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
            SdiHeader hdr;
            End(Sent(new GetSEDisagreeHistoryRqst(), SdiMsgType.GetSEDisagreeHistory, out hdr), hdr);
            End(Sent(new GetSEDisagreeActiveRqst(), SdiMsgType.GetSEDisagreeActive, out hdr), hdr);
            End(Sent(new GetOutputDisagreeHistoryRqst(), SdiMsgType.GetOutputDisagreeHistory, out hdr), hdr);
            End(Sent(new GetOutputDisagreeActiveRqst(), SdiMsgType.GetOutputDisagreeActive, out hdr), hdr);

            GetSEDisagreeHistoryRply seHistory = Got(SdiMsgType.GetSEDisagreeHistory, Records,
                delegate(SdiHeader h) { return new GetSEDisagreeHistoryRply(h); });
            AssertRecords(seHistory.Count, seHistory.SEDisagreementHistoryList);
            GetSEDisagreeActiveRply seActive = Got(SdiMsgType.GetSEDisagreeActive, Records,
                delegate(SdiHeader h) { return new GetSEDisagreeActiveRply(h); });
            AssertRecords(seActive.Count, seActive.SEDisagreementActiveList);
            GetOutputDisagreeHistoryRply outHistory = Got(SdiMsgType.GetOutputDisagreeHistory, Records,
                delegate(SdiHeader h) { return new GetOutputDisagreeHistoryRply(h); });
            AssertRecords(outHistory.Count, outHistory.OutputDisagreementHistoryList);
            GetOutputDisagreeActiveRply outActive = Got(SdiMsgType.GetOutputDisagreeActive, Records,
                delegate(SdiHeader h) { return new GetOutputDisagreeActiveRply(h); });
            AssertRecords(outActive.Count, outActive.OuputDisagreementActiveList);
        }

        [Fact]
        public void AcfgConfigInfo()
        {
            SdiHeader hdr;
            IBinaryReader reader = Sent(new AcfgConfigInfoRqst(), SdiMsgType.GetAcfgConfig, out hdr);
            Assert.Equal(2, reader.ReadUInt16());
            Assert.Equal(0, reader.ReadUInt16());
            End(reader, hdr);

            AcfgConfigInfoRply rev2 = Got(SdiMsgType.GetAcfgConfig, delegate(IBinaryWriter w)
            {
                w.Write((ushort)2);
                w.Write((ushort)1);
                w.Write(77u);
                Packs(w);
            }, delegate(SdiHeader h) { return new AcfgConfigInfoRply(h); });
            Assert.Equal(2, rev2.MsgMajorRev);
            Assert.Equal(1, rev2.MsgMinorRev);
            Assert.Equal(77u, rev2.MasterManifestRev);
            Assert.Equal(500u, rev2.MasterManifestSize);
            IAcfgConfigPackInfo pack = rev2.Packs[0];
            Assert.Equal("gw-1", pack.HostName);
            Assert.Equal(0x0A000001u, pack.HostAddress);
            Assert.Equal("UCSB", pack.ActiveModuleType);
            Assert.Equal(10u, pack.ManifestSize);
            Assert.Equal(11u, pack.ConfigCompatCode);
            Assert.Equal(12u, pack.ConfigMajorRev);
            Assert.Equal(13u, pack.ConfigMinorRev);
            Assert.Equal(14u, pack.ConfigSize);
            Assert.Equal(15u, pack.ParamRev);
            Assert.Equal(16u, pack.ParamSize);
            Assert.Equal("UCSC", pack.Platforms[0].ModuleType);
            IRevInfo file = pack.Platforms[0].Files[0];
            Assert.Equal((FileType)1, file.Type);
            Assert.Equal("app.bin", file.Name);
            Assert.Equal(1234, file.Size);

            AcfgConfigInfoRply rev1 = Got(SdiMsgType.GetAcfgConfig, delegate(IBinaryWriter w)
            {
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
            start.HostNameCfgAndParam.Add("gw-3");
            SdiHeader hdr;
            IBinaryReader reader = Sent(start, SdiMsgType.AcfgLoadStart, out hdr);
            Assert.Equal(1, reader.ReadUInt16());
            Assert.Equal(0, reader.ReadUInt16());
            Assert.Equal(1, reader.ReadInt32());
            Assert.Equal(1, reader.ReadInt32());
            Assert.Equal(2, reader.ReadInt32());
            Assert.Equal("gw-1", reader.ReadLpString());
            Assert.Equal("gw-ä", reader.ReadLpString());
            Assert.Equal("gw-3", reader.ReadLpString());
            End(reader, hdr);
            Got(SdiMsgType.AcfgLoadStart, Revs, delegate(SdiHeader h) { return new AcfgLoadStartRply(h); });

            AcfgLoadCmptRqst cmpt = new AcfgLoadCmptRqst();
            cmpt.DownloadedFileType = (DownloadedFileType)2;
            cmpt.HostNames.Add("gw-ä");
            reader = Sent(cmpt, SdiMsgType.AcgfLoadCmpt, out hdr);
            Assert.Equal(1, reader.ReadUInt16());
            Assert.Equal(0, reader.ReadUInt16());
            Assert.Equal(2, reader.ReadInt32());
            Assert.Equal(1, reader.ReadInt32());
            Assert.Equal("gw-ä", reader.ReadLpString());
            End(reader, hdr);
            Got(SdiMsgType.AcgfLoadCmpt, Revs, delegate(SdiHeader h) { return new AcfgLoadCmptRply(h); });

            SentRevOne(new AcfgLoadExecRqst(), SdiMsgType.AcfgLoadExec);
            Assert.True(Got(SdiMsgType.AcfgLoadExec, delegate(IBinaryWriter w) { Revs(w); w.Write((short)0); },
                delegate(SdiHeader h) { return new AcfgLoadExecRply(h); }).DoesAcfgDownloadSuccessfull);
            SentRevOne(new AcfgFileCleanUpRqst(), SdiMsgType.AcfgFileCleanUp);
            Got(SdiMsgType.AcfgFileCleanUp, Revs, delegate(SdiHeader h) { return new AcfgFileCleanUpRply(h); });
            SentRevOne(new AcfgGetCleanUpStatusRqst(), SdiMsgType.AcfgGetCleanupStatus);
            Assert.True(Got(SdiMsgType.AcfgGetCleanupStatus, delegate(IBinaryWriter w) { Revs(w); w.Write(1); },
                delegate(SdiHeader h) { return new AcfgGetCleanUpStatusRply(h); }).Completed);
        }

        [Fact]
        public void FlashInfo()
        {
            SentRevOne(new FlashInfoRqst(), SdiMsgType.GetFlashInfo);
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
            Assert.Equal(2, flash.DiskInfo.Length);
            IDiskInfo second = flash.DiskInfo[1];
            Assert.Equal((StorageType)3, second.StorageType);
            Assert.Equal(0.5e6, second.UsedSpace);
        }

        [Fact]
        public void OnlineIncrementalAndDeviceBackupLoads()
        {
            OnlineIncrementalLoadExecRqst online = new OnlineIncrementalLoadExecRqst();
            online.InitFlags = (SdiOnlineLoadExecInitFlags)0x85;
            Assert.Equal((SdiOnlineLoadExecInitFlags)0x85, Received(online, SdiMsgType.OnlineIncrementalLoadExec,
                delegate(SdiHeader h) { return new OnlineIncrementalLoadExecRqst(h); }).InitFlags);
            Assert.Equal(-1, Got(SdiMsgType.OnlineIncrementalLoadExec, delegate(IBinaryWriter w) { w.Write(-1); },
                delegate(SdiHeader h) { return new OnlineIncrementalLoadExecRply(h); }).OnlineLoadStatus);
            SentRevOne(new DeviceBackupLoadExecRqst(), SdiMsgType.DeviceBackupLoadExec);
            Assert.Equal(4, Got(SdiMsgType.DeviceBackupLoadExec, delegate(IBinaryWriter w) { w.Write(4); },
                delegate(SdiHeader h) { return new DeviceBackupLoadExecRply(h); }).LoadStatus);
        }

        [Fact]
        public void RetryResendsTheBytesOfTheFirstSend()
        {
            GetCbufCfgRqst cfg = new GetCbufCfgRqst();
            cfg.CapBufName = "Trip";
            GetCbufStatusRqst status = new GetCbufStatusRqst();
            status.CapBufName = "Trip";
            LockCbufRqst lockRqst = new LockCbufRqst();
            lockRqst.CapBufName = "Trip";
            UnlockCbufRqst unlock = new UnlockCbufRqst();
            unlock.CapBufName = "Trip";
            AcfgLoadStartRqst start = new AcfgLoadStartRqst();
            start.HostNameParamOnly.Add("gw-1");
            start.HostNameCfgAndParam.Add("gw-2");
            AcfgLoadCmptRqst cmpt = new AcfgLoadCmptRqst();
            cmpt.HostNames.Add("gw-1");
            SdiMessage[] requests = new SdiMessage[]
            {
                cfg, status, lockRqst, unlock, start, cmpt, new AcfgLoadExecRqst(), new AcfgFileCleanUpRqst(),
                new AcfgGetCleanUpStatusRqst(), new AcfgConfigInfoRqst(), new FlashInfoRqst(),
                new DeviceBackupLoadExecRqst(), new OnlineIncrementalLoadExecRqst()
            };
            foreach (SdiMessage rqst in requests)
            {
                byte[] first = Wire.Bytes(rqst);
                MemoryStream stream = new MemoryStream();
                rqst.Write(new StreamBinaryWriter(stream), true);
                Assert.Equal(rqst.GetType().Name + ": " + BitConverter.ToString(first),
                    rqst.GetType().Name + ": " + BitConverter.ToString(stream.ToArray()));
            }
        }

        [Fact]
        public void UploadDataIsWhatMsgSizeClaimsPastTheFixedPart()
        {
            Assert.Empty(Got(SdiMsgType.UploadCbuf, UploadHead,
                delegate(SdiHeader h) { return new UploadCbufRply(h); }).Data);
            Assert.Throws<InvalidDataException>(delegate
            {
                Got(SdiMsgType.UploadCbuf, -1, UploadHead, delegate(SdiHeader h) { return new UploadCbufRply(h); });
            });
            Assert.Throws<EndOfStreamException>(delegate
            {
                Got(SdiMsgType.UploadCbuf, 1, UploadHead, delegate(SdiHeader h) { return new UploadCbufRply(h); });
            });
        }

        [Fact]
        public void DisagreementRecordsFollowTheBytesNotTheCount()
        {
            GetSEDisagreeActiveRply none = Got(SdiMsgType.GetSEDisagreeActive, delegate(IBinaryWriter w)
            {
                w.Write((ushort)3);
                w.Write(new byte[27]);
            }, delegate(SdiHeader h) { return new GetSEDisagreeActiveRply(h); });
            Assert.Equal(3, none.Count);
            Assert.Empty(none.SEDisagreementActiveList);
            Assert.Throws<InvalidDataException>(delegate
            {
                Got(SdiMsgType.GetSEDisagreeActive, -1, delegate(IBinaryWriter w) { w.Write((ushort)0); },
                    delegate(SdiHeader h) { return new GetSEDisagreeActiveRply(h); });
            });
        }

        [Fact]
        public void AcfgStatusCodes()
        {
            Assert.False(Got(SdiMsgType.AcfgLoadExec, delegate(IBinaryWriter w) { Revs(w); w.Write((short)-1); },
                delegate(SdiHeader h) { return new AcfgLoadExecRply(h); }).DoesAcfgDownloadSuccessfull);
            Assert.False(Got(SdiMsgType.AcfgGetCleanupStatus, delegate(IBinaryWriter w) { Revs(w); w.Write(2); },
                delegate(SdiHeader h) { return new AcfgGetCleanUpStatusRply(h); }).Completed);
        }
    }
}
