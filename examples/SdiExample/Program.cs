using System;
using System.Globalization;
using System.IO;
using QuataTro.Automation;
using QuataTro.Sdi;
using QuataTro.Sdi.Classic;
using QuataTro.Sdi.Workstation;
using QuataTro.Util;

namespace QuataTro.Sdi.Example
{
    /// <summary>
    /// Sends and receives a classic and a workstation exchange the way a caller does.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // 1. The client's request, as it goes on the wire.
            DiskSizeRqst diskRqst = new DiskSizeRqst();
            diskRqst.Hdr.UserContext = 0x1234;
            Console.WriteLine("DiskSizeRqst: " + BitConverter.ToString(Send(diskRqst)).Replace("-", " "));

            // 2. The device's reply, read back by the client.
            SdiHeader hdr;
            IBinaryReader reader = Receive(Send(new DiskSizeRply(0x1234, 0, 1048576, 4194304)), out hdr);
            DiskSizeRply diskRply = new DiskSizeRply();
            diskRply.Read(reader);
            Console.WriteLine("{0} reply: user context 0x{1:X}, status {2}, free {3}, total {4}",
                hdr.MsgTypeClassic, hdr.UserContext, diskRply.Status, diskRply.FreeSpace, diskRply.TotalSpace);

            // 3. A workstation exchange: the server reads the request ...
            TagVarsReadRqst tagRqst = new TagVarsReadRqst();
            tagRqst.Hdr.UserContext = 0x5678;
            tagRqst.VarNames.Add("G1.Speed");
            tagRqst.VarNames.Add("G1.TripCount");
            WorkstationSdiHeader wh;
            reader = ReceiveWorkstation(Send(tagRqst), out wh);
            TagVarsReadRqst served = new TagVarsReadRqst(wh);
            served.Read(reader);
            Console.WriteLine("{0} request: user context 0x{1:X}, names {2}, {3}",
                wh.WorkstationSdiMsgType, served.Hdr.UserContext, served.VarNames[0], served.VarNames[1]);

            // ... and answers one value a name, which the client reads.
            TagVarsReadRply answer = new TagVarsReadRply(served);
            TagListVarBinding speed = answer.AddVar((DataType)DataType.Types.FP_32, 1, false);
            TagListVarBinding trips = answer.AddVar((DataType)DataType.Types.INT_32, 1, false);
            answer.AllocateDataBuffer();
            answer.GetVar(speed.DataType, speed.ArrayLength, speed.Offset).SetValue(3600.5f);
            answer.GetVar(trips.DataType, trips.ArrayLength, trips.Offset).SetValue(3);
            reader = ReceiveWorkstation(Send(answer), out wh);
            TagVarsReadRply tagRply = new TagVarsReadRply(wh);
            tagRply.Read(reader);
            Console.WriteLine("{0} reply: user context 0x{1:X}", wh.WorkstationSdiMsgType, tagRply.Hdr.UserContext);
            for (int i = 0; i < tagRply.NumVars; i++)
            {
                TagListVarBinding binding = tagRply.GetVarBinding(i);
                object value = tagRply.GetVar(binding.DataType, binding.ArrayLength, binding.Offset).GetValue();
                Console.WriteLine("  {0} ({1}) = {2}", tagRqst.VarNames[i], binding.DataType,
                    Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The bytes the message writes.
        /// </summary>
        private static byte[] Send(SdiMessage msg)
        {
            MemoryStream stream = new MemoryStream();
            msg.Write(new StreamBinaryWriter(stream), false);
            return stream.ToArray();
        }

        /// <summary>
        /// A reader over the received bytes, with the SDI header read.
        /// </summary>
        private static IBinaryReader Receive(byte[] bytes, out SdiHeader hdr)
        {
            IBinaryReader reader = new StreamBinaryReader(new MemoryStream(bytes));
            hdr = new SdiHeader();
            hdr.Read(reader);
            return reader;
        }

        /// <summary>
        /// A reader over the received bytes, with the SDI and the workstation headers read.
        /// </summary>
        private static IBinaryReader ReceiveWorkstation(byte[] bytes, out WorkstationSdiHeader wh)
        {
            SdiHeader hdr;
            IBinaryReader reader = Receive(bytes, out hdr);
            wh = new WorkstationSdiHeader(hdr, WorkstationSdiMsgType.NotAMessageDoNotUse);
            wh.Read(reader);
            return reader;
        }
    }
}
