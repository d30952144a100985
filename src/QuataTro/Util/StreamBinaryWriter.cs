/*
 * Writes the typed values of SDI messages to a stream, the counterpart of StreamBinaryReader:
 * numbers go out as their BitConverter bytes, booleans as one byte of 1 or 0, and strings either
 * length-prefixed or in fixed-width zero-padded fields.
 */
using System;
using System.IO;
using System.Text;

namespace QuataTro.Util
{
    /// <summary>
    /// Writes SDI message values to a stream in BitConverter's byte order (little-endian here).
    /// </summary>
    public class StreamBinaryWriter : IBinaryWriter
    {
        protected Stream m_Stream;

        public StreamBinaryWriter(Stream stream)
        {
            GEException.CheckForNullArgument(stream, "stream");
            m_Stream = stream;
        }

        public void Write(bool value)
        {
            m_Stream.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void Write(byte value)
        {
            m_Stream.WriteByte(value);
        }

        public void Write(short value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Write(ushort value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Write(int value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Write(uint value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Write(ulong value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Write(float value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Write(double value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Write(byte[] buffer)
        {
            m_Stream.Write(buffer, 0, buffer.Length);
        }

        public void Write(byte[] buffer, int index, int count)
        {
            m_Stream.Write(buffer, index, count);
        }

        public void WriteLpString(string value)
        {
            // A null string goes out as empty, so the reader gets a zero length and no bytes.
            byte[] bytes = Encoding.UTF8.GetBytes(value == null ? string.Empty : value);
            Write((ushort)bytes.Length);
            Write(bytes);
        }

        public void WriteZString(string value, int length)
        {
            // With a null value or a zero length, the field stays all zero bytes.
            byte[] field = new byte[length];
            if (value != null && length > 0)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                // At most length - 1 bytes are copied, so for a length of 1 or more the field ends
                // with a zero byte that ReadZString stops at; "hello" in a 4-byte field becomes h,
                // e, l and a zero.
                Array.Copy(bytes, field, Math.Min(bytes.Length, length - 1));
            }
            Write(field);
        }
    }
}
