using System;
using System.IO;
using QuataTro.Sdi;
using QuataTro.Sdi.Workstation;
using QuataTro.Util;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// Sends and receives messages as a caller does.
    /// </summary>
    internal static class Wire
    {
        /// <summary>The bytes the message writes.</summary>
        public static byte[] Bytes(SdiMessage msg)
        {
            MemoryStream stream = new MemoryStream();
            // The message writes its own headers, so these bytes are the whole message as sent.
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

        /// <summary>A message as a peer sends it: the SDI header (MsgSize = the bytes), then the payload.</summary>
        public static byte[] Message(int type, uint userContext, Action<IBinaryWriter> payload)
        {
            byte[] body = Build(payload);
            return Build(delegate(IBinaryWriter w)
            {
                w.Write(type);
                // MsgSize counts the SDI header itself, so a 4-byte body gives SdiHeader.SizeOf +
                // 4.
                w.Write(SdiHeader.SizeOf + (uint)body.Length);
                w.Write(userContext);
                w.Write(body);
            });
        }

        /// <summary>A workstation message as a peer sends it: both headers, then the payload.</summary>
        public static byte[] WorkstationMessage(WorkstationSdiMsgType type, uint userContext, Action<IBinaryWriter> payload)
        {
            return Message((int)SdiMsgType.WorkstationMessage, userContext, delegate(IBinaryWriter w)
            {
                // The workstation type comes first in the SDI payload, ahead of the test's own
                // body.
                w.Write((int)type);
                payload(w);
            });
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
            // Read takes the workstation type from the bytes; Pass checks the type read against
            // the expected one.
            wh = new WorkstationSdiHeader(hdr, WorkstationSdiMsgType.NotAMessageDoNotUse);
            wh.Read(reader);
            return reader;
        }
    }
}
