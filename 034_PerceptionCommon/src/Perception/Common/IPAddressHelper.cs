namespace Perception.Common
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    public static class IPAddressHelper
    {
        /// <summary>
        /// True when the address and the subnet mask are IPv4, the mask's one bits are contiguous, and the
        /// address's host part is neither all zeros (the network) nor all ones (the broadcast address).
        /// </summary>
        public static bool CheckValidIPRange(string ipAddress, string subnetMask)
        {
            if (!TryParseIPv4(ipAddress, out uint address) || !TryParseIPv4(subnetMask, out uint mask))
                return false;

            uint host = ~mask;
            if (mask == 0 || (host & (host + 1)) != 0)
                return false;

            uint hostPart = address & host;
            return hostPart != 0 && hostPart != host;
        }

        private static bool TryParseIPv4(string text, out uint value)
        {
            value = 0;
            if (!IPAddress.TryParse(text ?? string.Empty, out IPAddress address) || address.AddressFamily != AddressFamily.InterNetwork)
                return false;

            byte[] bytes = address.GetAddressBytes();
            value = (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
            return true;
        }
    }
}
