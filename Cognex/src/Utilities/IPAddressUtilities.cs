using System;
using System.Net;

namespace Cognex.Utilities
{
    /// <summary>
    /// Checks a fixed IPv4 configuration. Each refusal is an ArgumentOutOfRangeException whose
    /// ParamName says which field is wrong.
    /// </summary>
    public static class IPAddressUtilities
    {
        public const string SubnetMask = "Subnet mask";

        private static uint ToUInt(IPAddress a)
        {
            byte[] b = a.GetAddressBytes();
            return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        /// <summary>
        /// The mask must be contiguous ones (not empty or full); the address must be a unicast host
        /// address that is neither the subnet's own nor its broadcast address; a gateway other than
        /// 0.0.0.0 (none) must be such a host address in the same subnet, other than the address.
        /// </summary>
        public static void ValidIPConfig(IPAddress address, IPAddress subnetMask, IPAddress gateway)
        {
            uint mask = ToUInt(subnetMask), ip = ToUInt(address), gw = ToUInt(gateway);
            if (mask == 0 || mask == uint.MaxValue || (~mask & (~mask + 1)) != 0)
                throw new ArgumentOutOfRangeException(SubnetMask, subnetMask, "The subnet mask is not valid.");
            if (!IsHost(ip, mask))
                throw new ArgumentOutOfRangeException("IP address", address, "The IP address is not a valid host address for this subnet mask.");
            if (gw != 0 && (!IsHost(gw, mask) || (gw & mask) != (ip & mask) || gw == ip))
                throw new ArgumentOutOfRangeException("Gateway", gateway, "The gateway must be another host address in the subnet of the IP address.");
        }

        private static bool IsHost(uint ip, uint mask)
        {
            uint top = ip >> 24;
            return top != 0 && top != 127 && top < 224 && (ip & ~mask) != 0 && (ip & ~mask) != ~mask;
        }
    }
}
