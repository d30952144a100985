/*
 * Checks the wire rules that every message rests on. Strings are written with a length prefix or
 * as fixed zero-padded fields, reads past the end of the stream fail, and the 12-byte SDI header
 * has a fixed little-endian layout. It also checks how value types are sized, how TimeSpec maps to
 * UTC, and how ObjectCopier accepts or refuses values.
 */
using System;
using System.IO;
using System.Text;
using QuataTro.Automation;
using QuataTro.Sdi;
using QuataTro.Util;
using Xunit;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// The rules every message rests on: strings, the end of the stream, the header, the value types.
    /// </summary>
    public class WireTests
    {
        [Fact]
        public void LpStringAndZStringRoundTrip()
        {
            // 2 + 7 + 2 + 4 + 5 = 20 bytes: two length-prefixed strings, then two fixed-width
            // zero-terminated fields of 4 and 5 bytes.
            byte[] bytes = Wire.Build(delegate(IBinaryWriter w)
            {
                w.WriteLpString("Grüße");
                w.WriteLpString(null);
                w.WriteZString("abcdef", 4);
                w.WriteZString("ab", 5);
            });
            // The prefix is two little-endian bytes and counts bytes, not the 5 characters: ü and
            // ß take two bytes each in UTF-8.
            Assert.Equal(new byte[] { 7, 0 }, bytes[..2]);
            Assert.Equal(2 + 7 + 2 + 4 + 5, bytes.Length);
            // Byte 11 starts the fields, after 2 + 7 for "Grüße" and 2 for the empty prefix
            // written for null. "abcdef" is cut to "abc" so the terminator still fits in 4 bytes,
            // and "ab" is padded with zeros to 5.
            Assert.Equal(new byte[] { (byte)'a', (byte)'b', (byte)'c', 0, (byte)'a', (byte)'b', 0, 0, 0 },
                bytes[11..]);

            IBinaryReader reader = new StreamBinaryReader(new MemoryStream(bytes));
            Assert.Equal("Grüße", reader.ReadLpString());
            // Null goes out as length 0 and comes back as an empty string, not null.
            Assert.Equal(string.Empty, reader.ReadLpString());
            Assert.Equal("abc", reader.ReadZString(4));
            Assert.Equal("ab", reader.ReadZString(5));
        }

        [Fact]
        public void ReadPastTheEndThrows()
        {
            IBinaryReader reader = new StreamBinaryReader(new MemoryStream(new byte[] { 1, 2, 3 }));
            // Three bytes are one short of an Int32, so the read throws instead of returning a
            // partial value.
            Assert.Throws<EndOfStreamException>(delegate { reader.ReadInt32(); });
            // A fresh reader starts again at byte 0, whatever the failed read consumed.
            reader = new StreamBinaryReader(new MemoryStream(new byte[] { 1, 2, 3 }));
            Assert.Throws<EndOfStreamException>(delegate { reader.ReadByteArray(4); });
        }

        [Fact]
        public void HeaderWriteReadAndGetBytesAgree()
        {
            SdiHeader hdr = new SdiHeader();
            hdr.MsgType = SdiMsgType.Error;
            hdr.MsgSize = 20;
            hdr.UserContext = 0xA1B2C3D4;
            // The 7u after the header lets the reader's byte count be checked past the header as
            // well.
            byte[] bytes = Wire.Build(delegate(IBinaryWriter w) { hdr.Write(w, false); w.Write(7u); });
            Assert.Equal(hdr.GetBytes(), bytes[..12]);
            // The three uint32 fields are little-endian: type 16 (Error), size 20, then the
            // context 0xA1B2C3D4 as D4 C3 B2 A1.
            Assert.Equal(new byte[] { 16, 0, 0, 0, 20, 0, 0, 0, 0xD4, 0xC3, 0xB2, 0xA1 }, hdr.GetBytes());

            SdiHeader read;
            IBinaryReader reader = Wire.Open(bytes, out read);
            // Reading the header consumes exactly its 12 bytes, and the trailing uint brings
            // BytesRead to 16.
            Assert.Equal(12, reader.BytesRead);
            Assert.Equal(SdiMsgType.Error, read.MsgType);
            Assert.Equal(20u, read.MsgSize);
            Assert.Equal(0xA1B2C3D4, read.UserContext);
            Assert.Equal(16, new SdiHeader(read).SdiMsgTypeNumber);
            reader.ReadUInt32();
            Assert.Equal(16, reader.BytesRead);
        }

        [Fact]
        public void DataTypeFromCodeAndSize()
        {
            // Casting a Types code to DataType and back gives the same type, and code 0 is
            // UNDEFINED.
            Assert.True((DataType)(int)DataType.Types.STRING == DataType.STRING);
            Assert.True((DataType)0 == DataType.UNDEFINED);
            Assert.True((DataType)DataType.Types.FP_32 != (DataType)DataType.Types.INT_32);
            // SizeOf is the byte width of one value: 0 for UNDEFINED, then 1, 2, 4 and 8 for BOOL,
            // UINT_16, FP_32 and INT_64.
            Assert.Equal(0, DataType.UNDEFINED.SizeOf());
            Assert.Equal(1, ((DataType)DataType.Types.BOOL).SizeOf());
            Assert.Equal(2, ((DataType)DataType.Types.UINT_16).SizeOf());
            Assert.Equal(4, ((DataType)DataType.Types.FP_32).SizeOf());
            Assert.Equal(8, ((DataType)DataType.Types.INT_64).SizeOf());
            Assert.Equal("FP_64", ((DataType)DataType.Types.FP_64).ToString());
        }

        [Fact]
        public void TimeSpecToAndFromUtc()
        {
            DateTime utc = new DateTime(2024, 2, 29, 13, 14, 15, 250, DateTimeKind.Utc);
            TimeSpec ts = new TimeSpec(utc);
            // 2024-02-29 13:14:15 UTC is 1709212455 seconds after the Unix epoch (1704067200 for
            // the start of 2024, plus 59 days and 47655 seconds), and 250 ms is 250000000 ns.
            Assert.Equal(1709212455u, ts.Seconds);
            Assert.Equal(250000000, ts.Nanoseconds);
            Assert.Equal(utc, ts.ToUTCDateTime());
            Assert.Equal(DateTimeKind.Utc, ts.ToUTCDateTime().Kind);
            // A local DateTime is converted to UTC first, so it gives the same Seconds.
            Assert.Equal(ts.Seconds, new TimeSpec(utc.ToLocalTime()).Seconds);

            byte[] bytes = new byte[10];
            // CopyTo and CopyFrom take an offset, so the TimeSpec can sit inside a larger buffer,
            // here from byte 2.
            ts.CopyTo(bytes, 2);
            TimeSpec copy = new TimeSpec();
            copy.CopyFrom(bytes, 2);
            Assert.Equal(utc, copy.ToUTCDateTime());
        }

        [Fact]
        public void ObjectCopierScalarArrayAndString()
        {
            byte[] data = new byte[16];
            object value = null;
            DataType int16 = (DataType)DataType.Types.INT_16;
            // A value that fits the type is stored and read back as a boxed short; the ref
            // argument receives the same value.
            Assert.True(ObjectCopier.SetVarValue(data, 2, 2, int16, 0, 0, -2));
            Assert.Equal((short)-2, ObjectCopier.GetVarValue(data, 2, 2, int16, 0, 0, ref value));
            Assert.Equal((short)-2, value);
            // 70000 lies outside the Int16 range and null has no value, so both are refused with
            // false rather than an exception.
            Assert.False(ObjectCopier.SetVarValue(data, 2, 2, int16, 0, 0, 70000));
            Assert.False(ObjectCopier.SetVarValue(data, 2, 2, int16, 0, 0, null));

            DataType fp32 = (DataType)DataType.Types.FP_32;
            // An array value round-trips element by element, here three floats.
            Assert.True(ObjectCopier.SetVarValue(data, 12, 4, fp32, 3, 0, new float[] { 1.5f, -2f, 3.25f }));
            Assert.Equal(new float[] { 1.5f, -2f, 3.25f }, ObjectCopier.GetVarValue(data, 12, 4, fp32, 3, 0, ref value));
            Assert.False(ObjectCopier.SetVarValue(data, 16, 4, fp32, 4, 0, new float[] { 1, 2, 3, 4 }));

            Assert.True(ObjectCopier.SetVarValue(data, 6, 0, DataType.STRING, 6, 0, "héj"));
            Assert.Equal("héj", ObjectCopier.GetVarValue(data, 6, 0, DataType.STRING, 6, 0, ref value));
            // Seven characters do not fit the 3 given for the string, so it is refused with false.
            Assert.False(ObjectCopier.SetVarValue(data, 3, 0, DataType.STRING, 3, 0, "toolong"));
            // UNDEFINED has no representation, so the read gives null.
            Assert.Null(ObjectCopier.GetVarValue(data, 4, 0, DataType.UNDEFINED, 0, 0, ref value));
        }
    }
}
