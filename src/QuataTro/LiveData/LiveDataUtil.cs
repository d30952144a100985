using System;
using System.Text;
using QuataTro.Automation;

namespace QuataTro.LiveData
{
    /// <summary>
    /// Helpers for live variable values.
    /// </summary>
    public static class LiveDataUtil
    {
        /// <summary>
        /// The wire bytes of a value: a STRING's UTF-8 bytes and a zero, else the bytes ObjectCopier writes.
        /// Null when the value cannot be written as that type.
        /// </summary>
        public static byte[] ValueToByteArray(object value, DataType dataType, int arrayLength)
        {
            if (value == null || dataType == DataType.UNDEFINED)
            {
                return null;
            }
            if (dataType == DataType.STRING)
            {
                byte[] text = Encoding.UTF8.GetBytes(Convert.ToString(value));
                byte[] bytes = new byte[text.Length + 1];
                text.CopyTo(bytes, 0);
                return bytes;
            }
            byte[] data = new byte[dataType.SizeOf() * (arrayLength > 1 ? arrayLength : 1)];
            if (!ObjectCopier.SetVarValue(data, data.Length, 0, dataType, arrayLength, 0, value))
            {
                return null;
            }
            return data;
        }
    }
}
