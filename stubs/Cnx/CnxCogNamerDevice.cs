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

        private string Get(string key)
        {
            string v;
            return values_.TryGetValue(key, out v) ? v : "";
        }

        public string HostName { get { return Get("host"); } }
        public string SerialNumber { get { return Get("serial"); } }
        public string ModelNumber { get { return Get("model"); } }
        public IPAddress IPAddress { get { IPAddress a; return IPAddress.TryParse(Get("ip"), out a) ? a : IPAddress.None; } }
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
