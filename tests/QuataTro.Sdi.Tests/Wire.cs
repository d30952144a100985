using System;
using System.IO;
using QuataTro.Sdi;
using QuataTro.Sdi.Workstation;
using QuataTro.Util;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// Sends and receives messages as a caller does (design.md, "Receiving and sending").
    /// </summary>
    internal static class Wire
    {
        /// <summary>The bytes the message writes.</summary>
        public static byte[] Bytes(SdiMessage msg)
        {
            MemoryStream stream = new MemoryStream();
            msg.Write(new StreamBinaryWriter(stream), false);
            return stream.ToArray();
        }

        /// <summary>Bytes laid out by the test, as a peer sends them.</summary>
        public static byte[] Build(Action<IBinaryWriter> write)
        {
            MemoryStream stream = new MemoryStream();
            write(new StreamBinaryWriter(stream));
            return stream.ToArray();
        }

        /// <summary>A reader over the bytes, with the SDI header already read.</summary>
        public static IBinaryReader Open(byte[] bytes, out SdiHeader hdr)
        {
            IBinaryReader reader = new StreamBinaryReader(new MemoryStream(bytes));
            hdr = new SdiHeader();
            hdr.Read(reader);
            return reader;
        }

        /// <summary>A reader over the bytes, with the SDI and the workstation headers already read.</summary>
        public static IBinaryReader OpenWorkstation(byte[] bytes, out WorkstationSdiHeader wh)
        {
            SdiHeader hdr;
            IBinaryReader reader = Open(bytes, out hdr);
            wh = new WorkstationSdiHeader(hdr, WorkstationSdiMsgType.NotAMessageDoNotUse);
            wh.Read(reader);
            return reader;
        }
    }
}
