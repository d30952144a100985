using System;

namespace QuataTro.Util
{
    /// <summary>
    /// Reads the values of an SDI message from the wire (little-endian).
    /// </summary>
    public interface IBinaryReader
    {
        /// <summary>
        /// A boolean takes one byte on the wire, as the var list data in the tests counts it.
        /// </summary>
        bool ReadBoolean();
        byte ReadByte();
        sbyte ReadSByte();
        short ReadInt16();
        ushort ReadUInt16();
        int ReadInt32();
        uint ReadUInt32();
        long ReadInt64();
        ulong ReadUInt64();
        /// <summary>
        /// Four bytes; ReadDouble takes eight.
        /// </summary>
        float ReadSingle();
        double ReadDouble();

        /// <summary>
        /// Reads exactly count bytes.
        /// </summary>
        byte[] ReadByteArray(int count);

        /// <summary>
        /// Reads a uint16 byte count, then that many UTF-8 bytes.
        /// </summary>
        string ReadLpString();

        /// <summary>
        /// Reads length bytes and returns the text before the first zero.
        /// </summary>
        string ReadZString(int length);

        /// <summary>
        /// Bytes this reader has consumed since it was made, header included.
        /// </summary>
        long BytesRead { get; }
    }
}
