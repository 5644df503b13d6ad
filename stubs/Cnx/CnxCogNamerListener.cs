// Stand-in for the maker's discovery library: finds devices by asking the hosts of a setting.
//
// Wire format (UDP, ASCII/UTF-8, unicast only, never broadcast):
//   query  host -> each address in QueryHosts (appSettings "CnxDiscoveryHosts", comma separated,
//          default 127.0.0.1), port QueryPort (appSettings "CnxDiscoveryPort", default 50022):
//          the single line "cognamer?"
//   answer device -> the sender's address and port, one datagram per device, key=value lines:
//          host=NAME  serial=SERIAL  model=MODEL (e.g. "Checker 4G7X"; "Checker 4G7C" is colour)  ip=A.B.C.D
//          mac=00:D0:24:01:02:03  type=CnxNetworkDeviceType name or number (e.g. CheckerBase)
//          port.SERVICE=PORT (e.g. port.Checker=50023; missing, 0 or -1 means the default)
//          dhcp=1|0  subnet=A.B.C.D  gateway=A.B.C.D  dns=A.B.C.D  domain=NAME
//   Answers arriving within the reply timeout count; unknown keys are ignored. A device whose ip is
//   missing or unreadable (misconfigured) is kept only when DiscoverMisconfiguredDevices is set.
// SendSetNetwork: host -> the device's ip, port QueryPort: the line "setnetwork" then key=value lines
//          mac= user= password= host= dhcp=1|0 ip= subnet= gateway= dns= domain= restart=1|0
//   The device with that mac applies them and answers the sender "result=Ok", or "result=" a
//   CnxCogNamerErrorCode name: CommandLoginNotSet (a password is set and none was sent),
//   CommandNotAllowed (wrong user or password). No answer within the reply timeout: CnxCommunicationException.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Cognex.Cnx.Exceptions;
using Cognex.Cnx.Net.Implementation.Attributes;

namespace Cognex.Cnx.Net.Implementation
{
    public class CnxCogNamerListener : IDisposable
    {
        public static string[] QueryHosts = (ConfigurationManager.AppSettings["CnxDiscoveryHosts"] ?? "127.0.0.1").Split(',');
        public static int QueryPort = int.Parse(ConfigurationManager.AppSettings["CnxDiscoveryPort"] ?? "50022");
        public static int ReplyTimeoutMs = 500;

        private readonly List<CnxCogNamerDevice> hosts_ = new List<CnxCogNamerDevice>();
        private bool disposed_;

        /// <summary>The kinds of device Refresh keeps (all when null).</summary>
        public CnxNetworkDeviceType[] DeviceTypes { get; set; }

        /// <summary>Keeps devices whose address is unreadable (IPAddress.None).</summary>
        public bool DiscoverMisconfiguredDevices { get; set; }

        public event PropertyChangedEventHandler HostsChanged;

        public ICollection<CnxCogNamerDevice> Hosts
        {
            get { lock (hosts_) return hosts_.ToArray(); }
        }

        /// <summary>Asks the hosts once and raises HostsChanged when the answers differ from the last ones.</summary>
        public void Refresh()
        {
            if (disposed_)
                throw new ObjectDisposedException(GetType().Name);
            List<CnxCogNamerDevice> found = Query().FindAll(d => (DeviceTypes == null || Array.IndexOf(DeviceTypes, d.Type) >= 0)
                && (DiscoverMisconfiguredDevices || !d.IPAddress.Equals(IPAddress.None)));
            bool changed;
            lock (hosts_)
            {
                changed = Key(found) != Key(hosts_);
                if (changed)
                {
                    hosts_.Clear();
                    hosts_.AddRange(found);
                }
            }
            if (changed && HostsChanged != null)
                HostsChanged(this, new PropertyChangedEventArgs("Hosts"));
        }

        public CnxCogNamerDevice Resolve(IPAddress address)
        {
            return Find(d => d.IPAddress.Equals(address));
        }

        /// <summary>Resolves a host name or a dotted address.</summary>
        public CnxCogNamerDevice Resolve(string name)
        {
            IPAddress a;
            if (IPAddress.TryParse(name, out a))
                return Resolve(a);
            return Find(d => string.Equals(d.HostName, name, StringComparison.OrdinalIgnoreCase));
        }

        public CnxCogNamerDevice Resolve(long macAddress)
        {
            return Find(d => d.MacAddressLong == macAddress);
        }

        private CnxCogNamerDevice Find(Predicate<CnxCogNamerDevice> match)
        {
            return disposed_ ? null : Query().Find(match);
        }

        /// <summary>Sends new network settings to a device and waits for its answer.</summary>
        public void SendSetNetwork(CnxCogNamerDevice device, string user, string password, string hostName, bool dhcp,
                                   IPAddress address, IPAddress subnetMask, IPAddress gateway, IPAddress dns, string domain, bool restart)
        {
            string msg = "setnetwork\nmac=" + device.MacAddress + "\nuser=" + user + "\npassword=" + password + "\nhost=" + hostName
                + "\ndhcp=" + (dhcp ? 1 : 0) + "\nip=" + address + "\nsubnet=" + subnetMask + "\ngateway=" + gateway
                + "\ndns=" + dns + "\ndomain=" + domain + "\nrestart=" + (restart ? 1 : 0) + "\n";
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                byte[] b = Encoding.UTF8.GetBytes(msg);
                udp.Client.ReceiveTimeout = ReplyTimeoutMs * 4;
                IPEndPoint from = null;
                string result;
                try
                {
                    udp.Send(b, b.Length, new IPEndPoint(device.IPAddress, QueryPort));
                    result = Parse(Encoding.UTF8.GetString(udp.Receive(ref from))).Get("result");
                }
                catch (SocketException e)
                {
                    throw new CnxCommunicationException(e.Message);
                }
                CnxCogNamerErrorCode code;
                if (!Enum.TryParse(result, out code))
                    code = CnxCogNamerErrorCode.CommandFailed;
                if (code != CnxCogNamerErrorCode.Ok)
                    throw new CnxCogNamerException(code);
            }
        }

        private static string Key(IEnumerable<CnxCogNamerDevice> devices)
        {
            return string.Join("|", devices.Select(d => d.MacAddress + "/" + d.HostName + "/" + d.IPAddress).OrderBy(s => s));
        }

        private static List<CnxCogNamerDevice> Query()
        {
            List<CnxCogNamerDevice> found = new List<CnxCogNamerDevice>();
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                byte[] q = Encoding.ASCII.GetBytes("cognamer?\n");
                foreach (string h in QueryHosts)
                {
                    IPAddress a;
                    if (IPAddress.TryParse(h.Trim(), out a))
                        try { udp.Send(q, q.Length, new IPEndPoint(a, QueryPort)); }
                        catch (SocketException) { }
                }
                DateTime end = DateTime.UtcNow.AddMilliseconds(ReplyTimeoutMs);
                for (TimeSpan left; (left = end - DateTime.UtcNow) > TimeSpan.Zero; )
                {
                    udp.Client.ReceiveTimeout = Math.Max(1, (int)left.TotalMilliseconds);
                    IPEndPoint from = null;
                    try { found.Add(Parse(Encoding.UTF8.GetString(udp.Receive(ref from)))); }
                    catch (SocketException e)
                    {
                        if (e.SocketErrorCode == SocketError.TimedOut)
                            break;
                    }
                }
            }
            return found;
        }

        private static CnxCogNamerDevice Parse(string answer)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in answer.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return new CnxCogNamerDevice(values);
        }

        public void Dispose()
        {
            disposed_ = true;
        }
    }
}
