using System.Net;

namespace QuataTro.Util
{
    /// <summary>
    /// An IPv4 address held as a number.
    /// </summary>
    public class IPAddressEx
    {
        protected IPAddress m_Address;

        public IPAddressEx(long address)
        {
            m_Address = new IPAddress(address);
        }

        /// <summary>
        /// The dotted IPv4 text.
        /// </summary>
        public override string ToString()
        {
            return m_Address.ToString();
        }
    }
}
