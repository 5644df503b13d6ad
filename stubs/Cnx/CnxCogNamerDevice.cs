// Stand-in for the maker's discovery library: one device as a discovery answer describes it
// (the key=value lines written down in CnxCogNamerListener.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;

namespace Cognex.Cnx.Net.Implementation
{
    public class CnxCogNamerDevice
    {
        private readonly Dictionary<string, string> values_;

        public CnxCogNamerDevice(Dictionary<string, string> values)
        {
            values_ = values;
        }

        internal string Get(string key)
        {
            string v;
            return values_.TryGetValue(key, out v) ? v : "";
        }

        public string HostName { get { return Get("host"); } }
        public string SerialNumber { get { return Get("serial"); } }
        public string ModelNumber { get { return Get("model"); } }
        private IPAddress Address(string key, IPAddress missing)
        {
            IPAddress a;
            return IPAddress.TryParse(Get(key), out a) ? a : missing;
        }

        public IPAddress IPAddress { get { return Address("ip", IPAddress.None); } }
        public IPAddress SubnetMask { get { return Address("subnet", IPAddress.Any); } }
        public IPAddress DefaultGateway { get { return Address("gateway", IPAddress.Any); } }
        public IPAddress DnsServer { get { return Address("dns", IPAddress.Any); } }
        public string DomainName { get { return Get("domain"); } }
        public bool IsDhcpEnabled { get { return Get("dhcp") == "1"; } }
        public string MacAddress { get { return Get("mac"); } }

        public long MacAddressLong
        {
            get
            {
                long v;
                return long.TryParse(MacAddress.Replace(":", "").Replace("-", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
        }

        public CnxNetworkDeviceType Type
        {
            get
            {
                try { return (CnxNetworkDeviceType)Enum.Parse(typeof(CnxNetworkDeviceType), Get("type"), true); }
                catch (ArgumentException) { return CnxNetworkDeviceType.Unknown; }
            }
        }

        /// <summary>The same device (same MAC address).</summary>
        public bool Matches(CnxCogNamerDevice other)
        {
            return other != null && other.MacAddressLong == MacAddressLong;
        }

        /// <summary>The port of a service ("port.NAME" line), -1 when the device names none.</summary>
        public int GetServicePort(string service)
        {
            int port;
            return int.TryParse(Get("port." + service), out port) ? port : -1;
        }

        public override string ToString()
        {
            return HostName;
        }
    }
}
