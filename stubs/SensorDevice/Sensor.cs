// Stand-in for the sensor device: its XML calls go to the stand-in engine of stubs/DriverInterface
// (which keeps the job, network and IP configuration, personality, I/O mode, job slots and boot
// job); this file adds what a device keeps beside it: files on flash (Save and SaveAs store the
// current job there), password, firmware version, discovery answers, chatter (input states every
// 2 s) and acquired images computed from a frame counter on each trigger or while live (Bayer BGGR
// on a colour sensor). It runs no inspection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using CheckerDevice;
using DriverInterface;

namespace SensorDevice
{
    class Sensor
    {
        const int FlashSize = 4 << 20, ImageEvent = -1004, InputStatesEvent = -3;
        readonly Engine engine_;
        readonly object lock_ = new object();
        readonly SortedDictionary<string, Tuple<int, long, string>> flash_ = new SortedDictionary<string, Tuple<int, long, string>>(StringComparer.Ordinal);
        readonly List<NetworkStream> clients_ = new List<NetworkStream>();
        readonly bool colour_;
        string firmware_;
        /// <summary>The current job's name on flash (Save stores under it), once SaveAs has given one.</summary>
        string job_;
        int frame_, live_;
        DateTime lastImage_, lastChatter_;
        readonly DateTime started_ = DateTime.UtcNow;
        /// <summary>For how long after start (power-up) a password reset is accepted.</summary>
        public int ResetSeconds = 30;

        /// <summary>The discovery answer's key=value lines (format in stubs/Cnx/CnxCogNamerListener.cs).</summary>
        public readonly Dictionary<string, string> Discovery = new Dictionary<string, string>();

        /// <summary>A colour sensor has the personalities 4G7 and 4G7C, 4G7C set; ioMode: it can change between I/O mode and encoder.</summary>
        public Sensor(string name, int productId, string firmware, string password, bool colour, bool ioMode)
        {
            engine_ = new Engine(productId);
            firmware_ = firmware;
            colour_ = colour;
            if (colour)
                foreach (string m in new[] { "SetPersonalities", "SetValidPersonalities", "SetPersonality" })
                    Get(m, new XElement("value", m == "SetPersonality" ? (object)"4G7C" : new[] { E("element", "4G7"), E("element", "4G7C") }));
            Get("SetChangeBetweenIOModeAndEncoder", new XElement("value", ioMode));
            Get("SetCheckerName", new XElement("value", name));
            XElement nc = Get("GetNetworkConfiguration");
            nc.SetElementValue("passwordUsageEnabled", password != null);
            nc.SetElementValue("userName", "admin");
            nc.SetElementValue("password", password ?? "");
            Get("SetNetworkConfiguration", new XElement("networkConfig", nc.Nodes()));
            foreach (var kv in new[] { "serial=SN-" + name, "model=Sensor " + productId, "ip=127.0.0.1", "type=" + 0x600, "dhcp=0",
                "subnet=255.0.0.0", "gateway=0.0.0.0", "dns=0.0.0.0", "domain=" })
                Discovery[kv.Split('=')[0]] = kv.Split('=')[1];
        }

        static string R(params object[] c) { return new XElement("r", c, "").ToString(SaveOptions.DisableFormatting); }
        static XElement E(string n, object v) { return new XElement(n, v); }

        /// <summary>An engine call; its reply element.</summary>
        XElement Get(string method, params XElement[] p)
        {
            return XElement.Parse(engine_.Call(new XElement(method, p).ToString(SaveOptions.DisableFormatting)));
        }

        public void Open(NetworkStream s) { lock (lock_) clients_.Add(s); }
        public void Close(NetworkStream s) { lock (lock_) clients_.Remove(s); }

        /// <summary>ID 3: an XML call; 5-8: a firmware or boot loader upload (reply 1: programmed); others: empty reply.</summary>
        public byte[] Message(int id, byte[] body)
        {
            if (id == 3)
            {
                string r;
                try { r = Call(Encoding.UTF8.GetString(body)); }
                catch (Exception) { r = "<Fault>0</Fault>"; }
                return Encoding.UTF8.GetBytes(r);
            }
            return id >= 5 && id <= 8 ? new[] { Flash(id, body) } : new byte[0];
        }

        /// <summary>Takes the firmware version from the upload's 241 record (name, version); a secure upload (7, 8) starts with the MD5 of the rest.</summary>
        byte Flash(int id, byte[] b)
        {
            string[] f = Framing.FlashFirmware(id, b);
            if (f == null)
                return 0;
            if ((id == 5 || id == 7) && f.Length > 1 && f[0] == Engine.FirmwareName)
                lock (lock_)
                    firmware_ = f[1].Replace(',', '.');
            return 1;
        }

        /// <summary>Stores a file on flash: 0, or 1 when it does not fit.</summary>
        int Store(string name, string attributes, string modTime, string contents)
        {
            if (flash_.Where(kv => kv.Key != name).Sum(kv => kv.Value.Item3.Length) + contents.Length > FlashSize)
                return 1;
            flash_[name] = Tuple.Create(int.Parse(attributes), long.Parse(modTime), contents);
            return 0;
        }

        string Call(string xml)
        {
            XElement c = XElement.Parse(xml);
            XElement[] p = c.Elements().ToArray();
            Tuple<int, long, string> f;
            lock (lock_)
                switch (c.Name.LocalName)
                {
                    case "GetFirmwareVersion":
                        return R(firmware_);
                    case "AuthenticationRequired":
                        return R(Get("GetNetworkConfiguration").Element("passwordUsageEnabled").Value);
                    case "Authenticate":
                    case "AuthenticateEx":
                        XElement nc = Get("GetNetworkConfiguration");
                        string a = p[0].Value == "viewer" ? "AuthViewerOK" : nc.Element("passwordUsageEnabled").Value != "true" ? "AuthOK"
                            : p[0].Value == nc.Element("userName").Value && p[1].Value == nc.Element("password").Value ? "AuthAdminOK"
                            : p[1].Value != "" && p[1].Value == (string)nc.Element("userPassword") ? "AuthUserOK" : "AuthBadPassword";
                        return R(c.Name == "Authenticate" ? (object)(a != "AuthBadPassword") : a);
                    case "ResetPassword":
                        if ((DateTime.UtcNow - started_).TotalSeconds >= ResetSeconds)
                            return R(false);
                        XElement cleared = Get("GetNetworkConfiguration");
                        cleared.SetElementValue("passwordUsageEnabled", false);
                        cleared.SetElementValue("password", "");
                        Get("SetNetworkConfiguration", new XElement("networkConfig", cleared.Nodes()));
                        return R(true);
                    case "FlashStore":
                        return R(Store(p[0].Value, p[1].Value, p[2].Value, p[3].Value));
                    case "SaveAs":
                        // The current job (what UploadJob gives) under the name given, which becomes the job's name.
                        job_ = p[0].Value;
                        return R(Store(job_, p[1].Value, p[2].Value, Get("UploadJob").Value));
                    case "Save":
                        if (job_ == null)
                            return "<Fault>2</Fault>";
                        return R(Store(job_, p[0].Value, p[1].Value, Get("UploadJob").Value));
                    case "FlashLoad":
                        if (!flash_.TryGetValue(p[0].Value, out f))
                            return "<Fault>2</Fault>";
                        return R(E("Attributes", f.Item1), E("ModTime", f.Item2), E("FileContents", f.Item3));
                    case "FlashDirectory":
                    case "FlashDirectoryAll":
                        return R(flash_.Select(kv => E("element", new[] { E("Length", kv.Value.Item3.Length), E("Attributes", kv.Value.Item1),
                            E("ModTime", kv.Value.Item2), E("Name", kv.Key) })));
                    case "FlashRename":
                        if (!flash_.TryGetValue(p[0].Value, out f) || flash_.ContainsKey(p[3].Value))
                            return R(false);
                        flash_.Remove(p[0].Value);
                        flash_[p[3].Value] = Tuple.Create(int.Parse(p[1].Value), long.Parse(p[2].Value), f.Item3);
                        return R(true);
                    case "FlashDelete":
                        flash_.Remove(p[0].Value);
                        return R();
                    case "FlashFormat":
                        flash_.Clear();
                        return R(true);
                    case "FlashCapacity":
                        int used = flash_.Sum(kv => kv.Value.Item3.Length);
                        return R(E("Total", FlashSize), E("Free", FlashSize - used), E("Used", used), E("Bad", 0));
                    case "GetAllJobsCompatibility":
                        var all = new List<XElement>();
                        foreach (var kv in flash_)
                            try
                            {
                                XElement s = Get("GetJobCompatibility", E("fileContents", kv.Value.Item3), p[3]);
                                s.SetElementValue("filename", kv.Key);
                                all.Add(new XElement("element", s.Nodes()));
                            }
                            catch (Exception) { }
                        return R(all);
                    case "SendExternalTrigger":
                        Image(2);
                        return R();
                    case "StreamImagesMode":
                        live_ = int.Parse(p[0].Value);
                        return R();
                    case "StandByMode":
                    case "StandByModeEx":
                        live_ = 0;
                        break;
                }
            return engine_.Call(xml);
        }

        /// <summary>
        /// Sends an image computed from the frame counter (after the 001 AcquiredImageHeader: width, height, type):
        /// gray, or on a colour sensor Bayer BGGR of red, green and blue squares.
        /// </summary>
        void Image(int type)
        {
            XElement size = Get("GetJobImageSize");
            int w = (int)size.Element("x"), h = (int)size.Element("y"), n = ++frame_;
            byte[] b = new byte[12 + w * h];
            new[] { w, h, type }.SelectMany(BitConverter.GetBytes).ToArray().CopyTo(b, 0);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    b[12 + y * w + x] = (byte)(!colour_ ? (((x + 4 * n) / 48 + y / 48) % 2 == 0 ? 50 + y * 100 / h : 210 - x * 60 / w)
                        : ((x + 4 * n) / 48 + y / 48) % 3 == 2 - (x % 2 + y % 2) ? 200 : 40);
            lastImage_ = DateTime.UtcNow;
            Send(ImageEvent, b);
        }

        /// <summary>Sends the live images and, while chatter is on, the input states; returns the time to the next tick (ms).</summary>
        public int Tick()
        {
            lock (lock_)
            {
                if (live_ > 0 && (DateTime.UtcNow - lastImage_).TotalMilliseconds >= 1000 / live_)
                    Image(1);
                if (Get("GetChatterEnable").Value == "true" && (DateTime.UtcNow - lastChatter_).TotalSeconds >= 2)
                {
                    lastChatter_ = DateTime.UtcNow;
                    Send(InputStatesEvent, BitConverter.GetBytes(0));
                }
            }
            return 50;
        }

        void Send(int id, byte[] body)
        {
            foreach (NetworkStream s in clients_)
                try { Framing.Write(s, id, (ulong)frame_, body); }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
        }

        /// <summary>
        /// Answers a discovery query ("cognamer?") or applies "setnetwork" lines for this device (the
        /// address stays 127.0.0.1, where it listens); null for anything else.
        /// </summary>
        public string Namer(string msg)
        {
            string[] lines = msg.Trim().Split('\n');
            lock (lock_)
            {
                Discovery["host"] = Get("GetCheckerName").Value;
                if (lines[0] == "cognamer?")
                    return string.Concat(Discovery.Select(kv => kv.Key + "=" + kv.Value + "\n"));
                var set = lines.Skip(1).Select(l => l.Split(new[] { '=' }, 2)).Where(kv => kv.Length == 2).ToDictionary(kv => kv[0], kv => kv[1]);
                string mac;
                if (lines[0] != "setnetwork" || !set.TryGetValue("mac", out mac) || mac != Discovery["mac"])
                    return null;
                XElement nc = Get("GetNetworkConfiguration");
                if (nc.Element("passwordUsageEnabled").Value == "true")
                {
                    if (set["password"] == "")
                        return "result=CommandLoginNotSet\n";
                    if (set["user"] != nc.Element("userName").Value || set["password"] != nc.Element("password").Value)
                        return "result=CommandNotAllowed\n";
                }
                foreach (string k in new[] { "dhcp", "subnet", "gateway", "dns", "domain" })
                    if (set.ContainsKey(k))
                        Discovery[k] = set[k];
                if (set.ContainsKey("host"))
                    Get("SetCheckerName", new XElement("value", set["host"]));
                return "result=Ok\n";
            }
        }
    }
}
