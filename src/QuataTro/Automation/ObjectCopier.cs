/*
 * Maps between a flat byte buffer and typed values, using DataType.SizeOf as the stride.
 * GetVarValue and SetVarValue share one layout: a non-string element at index starts at offset +
 * index * size, an array takes arrayLength consecutive elements from there, and a STRING takes a
 * fixed slot of numBytes bytes per index. Scalars go through BitConverter, so the byte order is
 * the machine's own. Both methods report bad input by returning null or false.
 */
using System;
using System.Text;

namespace QuataTro.Automation
{
    /// <summary>
    /// Turns the raw bytes of a variable's value in a message into its value, and back.
    /// </summary>
    public static class ObjectCopier
    {
        /// <summary>
        /// Decodes the value at offset + index * size: a scalar, an array of arrayLength elements
        /// (arrayLength greater than 1), or the text of a STRING's numBytes bytes up to the first zero.
        /// Stores the result in value and returns it; null when the type is UNDEFINED or the bytes are out of range.
        /// </summary>
        public static object GetVarValue(byte[] data, int numBytes, int offset, DataType dataType, int arrayLength, int index, ref object value)
        {
            // value is cleared first, so every early return also leaves it null.
            value = null;
            int size = dataType.SizeOf();
            // SizeOf gives at least 1 for every code but UNDEFINED, so this rejects that type and
            // a missing buffer.
            if (data == null || size <= 0)
            {
                return null;
            }
            // This compares by type code through the == operator, so any STRING instance takes
            // this path, not only the shared one.
            if (dataType == DataType.STRING)
            {
                // Strings stride by numBytes rather than by SizeOf; for example, numBytes 16 and
                // index 2 start at offset + 32.
                int start = offset + index * numBytes;
                if (start < 0 || start + numBytes > data.Length)
                {
                    return null;
                }
                // The text ends at the first zero inside the slot; when there is no zero, all
                // numBytes bytes are decoded.
                int end = Array.IndexOf(data, (byte)0, start, numBytes);
                value = Encoding.UTF8.GetString(data, start, (end < 0 ? start + numBytes : end) - start);
                return value;
            }
            // Any arrayLength up to 1 counts as one element, so arrayLength 0 reads a scalar too.
            int count = arrayLength > 1 ? arrayLength : 1;
            // Example: INT_32 at offset 8, index 1 and arrayLength 3 gives first 12, and bytes 12
            // to 23 must lie within data.
            int first = offset + index * size;
            if (first < 0 || first + count * size > data.Length)
            {
                return null;
            }
            if (arrayLength <= 1)
            {
                value = GetScalar(data, first, dataType.TypeEnum);
                return value;
            }
            // The array's element type comes from decoding the first element, so FP_32 yields a
            // float[].
            Array values = Array.CreateInstance(GetScalar(data, first, dataType.TypeEnum).GetType(), count);
            for (int i = 0; i < count; i++)
            {
                values.SetValue(GetScalar(data, first + i * size, dataType.TypeEnum), i);
            }
            value = values;
            return value;
        }

        /// <summary>
        /// Encodes value where GetVarValue reads it. False when the value is null, does not convert or does not fit.
        /// </summary>
        public static bool SetVarValue(byte[] data, int numBytes, int offset, DataType dataType, int arrayLength, int index, object value)
        {
            int size = dataType.SizeOf();
            if (data == null || value == null || size <= 0)
            {
                return false;
            }
            // Convert throws on values that do not convert or that overflow the target type, such
            // as 300 for UINT_8, and the catch turns those into false.
            try
            {
                if (dataType == DataType.STRING)
                {
                    byte[] text = Encoding.UTF8.GetBytes(Convert.ToString(value));
                    int start = offset + index * numBytes;
                    // The encoded text must fit the slot. Equal length is allowed and leaves no
                    // zero, and GetVarValue then decodes the whole slot.
                    if (start < 0 || text.Length > numBytes || start + numBytes > data.Length)
                    {
                        return false;
                    }
                    // The slot is zeroed before the copy, so bytes left from an older, longer
                    // string cannot follow the new text.
                    Array.Clear(data, start, numBytes);
                    text.CopyTo(data, start);
                    return true;
                }
                // There is no up-front bound check for the whole array; SetScalar checks each
                // element, so elements before one that does not fit are already written when false
                // returns.
                int first = offset + index * size;
                if (arrayLength <= 1)
                {
                    return SetScalar(data, first, dataType.TypeEnum, value);
                }
                Array values = value as Array;
                // A shorter array is accepted and writes only its own elements, leaving the
                // remaining elements as they were.
                if (values == null || values.Length > arrayLength)
                {
                    return false;
                }
                for (int i = 0; i < values.Length; i++)
                {
                    if (!SetScalar(data, first + i * size, dataType.TypeEnum, values.GetValue(i)))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static object GetScalar(byte[] data, int offset, DataType.Types type)
        {
            switch (type)
            {
                case DataType.Types.BOOL:
                    // Any nonzero byte reads as true.
                    return data[offset] != 0;
                case DataType.Types.INT_8:
                    return (sbyte)data[offset];
                case DataType.Types.UINT_8:
                    return data[offset];
                case DataType.Types.INT_16:
                    return BitConverter.ToInt16(data, offset);
                case DataType.Types.UINT_16:
                    return BitConverter.ToUInt16(data, offset);
                case DataType.Types.INT_32:
                    return BitConverter.ToInt32(data, offset);
                case DataType.Types.UINT_32:
                    return BitConverter.ToUInt32(data, offset);
                case DataType.Types.INT_64:
                    return BitConverter.ToInt64(data, offset);
                case DataType.Types.UINT_64:
                    return BitConverter.ToUInt64(data, offset);
                case DataType.Types.FP_32:
                    return BitConverter.ToSingle(data, offset);
                // The default covers FP_64, and any other code reaching here is also read as an
                // 8-byte double.
                default:
                    return BitConverter.ToDouble(data, offset);
            }
        }

        private static bool SetScalar(byte[] data, int offset, DataType.Types type, object value)
        {
            byte[] bytes;
            switch (type)
            {
                case DataType.Types.BOOL:
                    // BitConverter writes a bool as one byte, 1 or 0.
                    bytes = BitConverter.GetBytes(Convert.ToBoolean(value));
                    break;
                case DataType.Types.INT_8:
                    // Convert.ToSByte enforces the range -128 to 127, and the cast then stores the
                    // value as its two's-complement byte.
                    bytes = new byte[] { (byte)Convert.ToSByte(value) };
                    break;
                case DataType.Types.UINT_8:
                    bytes = new byte[] { Convert.ToByte(value) };
                    break;
                case DataType.Types.INT_16:
                    bytes = BitConverter.GetBytes(Convert.ToInt16(value));
                    break;
                case DataType.Types.UINT_16:
                    bytes = BitConverter.GetBytes(Convert.ToUInt16(value));
                    break;
                case DataType.Types.INT_32:
                    bytes = BitConverter.GetBytes(Convert.ToInt32(value));
                    break;
                case DataType.Types.UINT_32:
                    bytes = BitConverter.GetBytes(Convert.ToUInt32(value));
                    break;
                case DataType.Types.INT_64:
                    bytes = BitConverter.GetBytes(Convert.ToInt64(value));
                    break;
                case DataType.Types.UINT_64:
                    bytes = BitConverter.GetBytes(Convert.ToUInt64(value));
                    break;
                case DataType.Types.FP_32:
                    bytes = BitConverter.GetBytes(Convert.ToSingle(value));
                    break;
                default:
                    bytes = BitConverter.GetBytes(Convert.ToDouble(value));
                    break;
            }
            // The range check comes after the conversion, so a value that fails to convert throws
            // to the caller's catch before this check is reached.
            if (offset < 0 || offset + bytes.Length > data.Length)
            {
                return false;
            }
            bytes.CopyTo(data, offset);
            return true;
        }
    }
}
