/*
 * Wraps a wire type code so a variable's type can be compared by value, sized and printed.
 * Instances come from an int code or a Types member through the explicit casts. Two instances with
 * the same code compare equal under ==, != and Equals, and hash alike, so the shared UNDEFINED and
 * STRING instances serve as values to test against, not as the only instances. SizeOf gives the
 * byte count of one value, which ObjectCopier uses as its stride through a message's data.
 */
namespace QuataTro.Automation
{
    /// <summary>
    /// The data type of a controller variable.
    /// </summary>
    public class DataType
    {
        /// <summary>
        /// The wire codes of the data types.
        /// </summary>
        public enum Types : int
        {
            /// <summary>
            /// UNDEFINED is 0 and each later member counts up by one, so the order of these members
            /// is the numeric code, and reordering or inserting one changes what every int code
            /// cast in means.
            /// </summary>
            UNDEFINED = 0,
            BOOL,
            INT_8,
            UINT_8,
            INT_16,
            UINT_16,
            INT_32,
            UINT_32,
            INT_64,
            UINT_64,
            FP_32,
            FP_64,
            STRING
        }

        public static readonly DataType UNDEFINED = new DataType(Types.UNDEFINED);
        public static readonly DataType STRING = new DataType(Types.STRING);

        protected Types m_Type;

        public DataType(Types type)
        {
            m_Type = type;
        }

        public Types TypeEnum
        {
            get { return m_Type; }
        }

        public Types Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Bytes of one value; a string takes one byte a character.
        /// </summary>
        public int SizeOf()
        {
            // BOOL, INT_8, UINT_8 and STRING fall to the default of 1, and so does any int cast in
            // that matches no member.
            switch (m_Type)
            {
                case Types.UNDEFINED:
                    return 0;
                case Types.INT_16:
                case Types.UINT_16:
                    return 2;
                case Types.INT_32:
                case Types.UINT_32:
                case Types.FP_32:
                    return 4;
                case Types.INT_64:
                case Types.UINT_64:
                case Types.FP_64:
                    return 8;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// There is no range check, so any int becomes a DataType, including codes that match no
        /// member.
        /// </summary>
        public static explicit operator DataType(int code)
        {
            return new DataType((Types)code);
        }

        public static explicit operator DataType(Types type)
        {
            return new DataType(type);
        }

        public static bool operator ==(DataType left, DataType right)
        {
            // Null on either side is equal only when both are null, so comparing against null
            // never dereferences.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return ReferenceEquals(left, right);
            }
            return left.m_Type == right.m_Type;
        }

        public static bool operator !=(DataType left, DataType right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is DataType && this == (DataType)obj;
        }

        public override int GetHashCode()
        {
            return (int)m_Type;
        }

        public override string ToString()
        {
            return m_Type.ToString();
        }
    }
}
