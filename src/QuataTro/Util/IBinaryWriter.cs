using System;

namespace QuataTro.Util
{
    /// <summary>
    /// Writes the values of an SDI message to the wire (little-endian).
    /// </summary>
    public interface IBinaryWriter
    {
        /// <summary>
        /// One byte, matching ReadBoolean.
        /// </summary>
        void Write(bool value);
        void Write(byte value);
        /// <summary>
        /// Literals must be cast to short or ushort to reach this two-byte overload; an uncast
        /// literal goes to Write(int) and takes four bytes.
        /// </summary>
        void Write(short value);
        void Write(ushort value);
        void Write(int value);
        void Write(uint value);
        void Write(ulong value);
        void Write(float value);
        void Write(double value);
        /// <summary>
        /// Raw bytes with no count before them, so the reader must learn the length elsewhere.
        /// </summary>
        void Write(byte[] buffer);
        void Write(byte[] buffer, int index, int count);

        /// <summary>
        /// Writes a uint16 byte count, then the UTF-8 bytes of the string (null is written as empty).
        /// </summary>
        void WriteLpString(string value);

        /// <summary>
        /// Writes exactly length bytes: the UTF-8 of the string cut to length - 1 bytes, zero padded.
        /// </summary>
        void WriteZString(string value, int length);
    }
}
