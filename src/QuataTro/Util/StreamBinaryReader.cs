/*
 * Turns a stream into the typed values that SDI messages are made of. Every read goes through
 * ReadByteArray, which loops until it has the exact count and adds to the running total in
 * BytesRead. Strings come in two forms: prefixed with a 16-bit byte count, or fixed-width fields
 * cut at the first zero byte.
 */
using System;
using System.IO;
using System.Text;

namespace QuataTro.Util
{
    /// <summary>
    /// Reads SDI message values from a stream in BitConverter's byte order (little-endian here).
    /// A read past the end of the stream throws EndOfStreamException.
    /// </summary>
    public class StreamBinaryReader : IBinaryReader
    {
        protected Stream m_Stream;
        /// <summary>
        /// Counts only completed reads; a read that throws adds nothing, even for the bytes it got
        /// before failing.
        /// </summary>
        protected long m_BytesRead;

        public StreamBinaryReader(Stream stream)
        {
            GEException.CheckForNullArgument(stream, "stream");
            m_Stream = stream;
        }

        public long BytesRead
        {
            get { return m_BytesRead; }
        }

        public bool ReadBoolean()
        {
            return ReadByte() != 0;
        }

        public byte ReadByte()
        {
            return ReadByteArray(1)[0];
        }

        public sbyte ReadSByte()
        {
            return (sbyte)ReadByte();
        }

        public short ReadInt16()
        {
            return BitConverter.ToInt16(ReadByteArray(2), 0);
        }

        public ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(ReadByteArray(2), 0);
        }

        public int ReadInt32()
        {
            return BitConverter.ToInt32(ReadByteArray(4), 0);
        }

        public uint ReadUInt32()
        {
            return BitConverter.ToUInt32(ReadByteArray(4), 0);
        }

        public long ReadInt64()
        {
            return BitConverter.ToInt64(ReadByteArray(8), 0);
        }

        public ulong ReadUInt64()
        {
            return BitConverter.ToUInt64(ReadByteArray(8), 0);
        }

        public float ReadSingle()
        {
            return BitConverter.ToSingle(ReadByteArray(4), 0);
        }

        public double ReadDouble()
        {
            return BitConverter.ToDouble(ReadByteArray(8), 0);
        }

        public byte[] ReadByteArray(int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            // Stream.Read may return fewer bytes than asked, so the loop keeps reading, and a zero
            // return means the stream ended early; a count of zero skips the loop and returns an
            // empty array.
            while (done < count)
            {
                int cnt = m_Stream.Read(buffer, done, count - done);
                if (cnt <= 0)
                {
                    throw new EndOfStreamException();
                }
                done += cnt;
            }
            m_BytesRead += count;
            return buffer;
        }

        public string ReadLpString()
        {
            // The prefix is an unsigned 16-bit count, so the string holds at most 65535 UTF-8
            // bytes, as WriteLpString writes it.
            int length = ReadUInt16();
            return Encoding.UTF8.GetString(ReadByteArray(length));
        }

        public string ReadZString(int length)
        {
            byte[] field = ReadByteArray(length);
            // A 6-byte field holding a, b and four zero bytes yields "ab"; a field with no zero
            // byte is decoded whole.
            int end = Array.IndexOf(field, (byte)0);
            return Encoding.UTF8.GetString(field, 0, end < 0 ? length : end);
        }
    }
}
