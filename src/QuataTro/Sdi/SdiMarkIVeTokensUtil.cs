using System;
using QuataTro.Automation;

namespace QuataTro.Sdi
{
    /// <summary>
    /// Reads what a controller's variable token tells.
    /// </summary>
    public static class SdiMarkIVeTokensUtil
    {
        /// <summary>
        /// The token's top byte is the code of its data type; a code that is not defined gives UNDEFINED.
        /// </summary>
        public static DataType DataTypeFromPrefixToken(uint token)
        {
            int code = (int)(token >> 24);
            if (!Enum.IsDefined(typeof(DataType.Types), code))
            {
                return DataType.UNDEFINED;
            }
            return (DataType)code;
        }
    }
}
