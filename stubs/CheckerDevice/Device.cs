// Stand-in for the device: its state, the XML calls of the command channel, the UDP bit channel
// and the events a trigger sends. It runs no inspection: the image is a computed pattern and the
// results are the job's tool regions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Xml.Linq;

namespace CheckerDevice
{
    class Device
    {
        public const int Width = 640, Height = 480, Head = 2;
        readonly object lock_ = new object();
        readonly string dir_, password_, name_;
        readonly Dictionary<string, string> state_ = new Dictionary<string, string>();
        string[] jobs_ = new string[0];
        int current_ = -1, jobChanges_, triggers_, passes_;
        NetworkStream holder_;
        string session_ = Session("", -1, 0);
        Queue<string> backup_;
        readonly byte[] in_ = new byte[436];
        byte[] out_ = new byte[10];

        public Device(string name, string dir, string model, string password, string firmwareName)
        {
            dir_ = dir;
            name_ = name;
            password_ = password;
            Model = model;
            state_["CheckerName"] = X(name);
            state_["FirmwareName"] = X(firmwareName);
            state_["FirmwareVersion"] = "5.4.0";
            state_["SDKSupported"] = "true";
            state_["ChatterEnable"] = "false";
            state_["JobRunTimeRecordMode"] = "MostRecent";
            state_["NetworkConfiguration"] = string.Concat(E("factoryFloorProtocol", "Disabled"), E("controllerFactoryFloorProtocol", "GenericFFP"),
                E("telnetPort", 23), E("passwordUsageEnabled", password != null ? "true" : "false"), E("userName", "admin"));
            state_["SystemConfiguration"] = string.Concat(E("SerialNumber", Serial), E("FirmwareVersion", "5.4.0"),
                new XElement("AcquiredImageSize", E("x", Width), E("y", Height)), E("Capabilities", 0));
            state_["WhiteBalance"] = string.Concat(E("valuesAreCustom", "true"), E("sum1", 8000000), E("sum2", 12000000), E("sum3", 12000000), E("sum4", 9000000));
            foreach (string c in "JobRunTimeDisplayCoil JobRunTimeRecordCoil JobRunTimeFreezeOnCoil LiveRunTimeDisplayCoil FtpCoil".Split(' '))
                state_[c] = string.Concat(E("type", "OutputCoilNull"), E("name", "None"));
            foreach (string t in "JobChange Retrain FreezeOn RunTimeImage Stats IOStatus Encoder".Split(' '))
                state_["ChatterStateByTypeChatterType" + t] = "false";
            LoadJobs();
            Load(0);
        }

        public string Model { get; }
        public string Serial { get { return "SN-" + name_; } }

        static string X(string s) { return new XText(s ?? "").ToString(); }
        static XElement E(string n, object v) { return new XElement(n, v ?? ""); }
        static string R(params object[] c) { return new XElement("r", c, "").ToString(SaveOptions.DisableFormatting); }
        static string Session(string user, int addr, int port) { return string.Concat(E("username", user), E("hostAddr", addr), E("hostPort", port)); }

        void LoadJobs()
        {
            jobs_ = Directory.GetFiles(dir_, "*.job").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            if (current_ >= jobs_.Length)
                current_ = -1;
        }

        /// <summary>Tool lines of a job file: "tool TYPE CX CY W H" (other lines are ignored).</summary>
        int[][] Tools(int slot)
        {
            return File.ReadAllLines(Path.Combine(dir_, jobs_[slot] + ".job")).Select(l => l.Split(' '))
                .Where(w => w[0] == "tool" && w.Length >= 6).Select(w => w.Skip(1).Take(5).Select(int.Parse).ToArray()).ToArray();
        }

        bool Load(int slot)
        {
            if (slot >= jobs_.Length)
                return false;
            current_ = slot;
            jobChanges_++;
            return true;
        }

        /// <summary>Answers one XML call with its reply element.</summary>
        public string Call(string xml, NetworkStream from)
        {
            XElement c = XElement.Parse(xml);
            string n = c.Name.LocalName, v;
            XElement[] p = c.Elements().ToArray();
            lock (lock_)
            {
                switch (n)
                {
                    case "GetJobs":
                        return R(jobs_.Select(j => E("element", j)));
                    case "GetApplicationState":
                        return R(E("ActiveJob", current_ < 0 ? "" : jobs_[current_]), E("ActiveJobDirty", "false"), E("JobExists", current_ < 0 ? "false" : "true"),
                            E("JobChangeCount", jobChanges_), E("LastBootCause", "NormalBoot"));
                    case "GetGadgetConfig":
                        int slot = Array.IndexOf(jobs_, p[0].Value);
                        if (slot < 0)
                            return "<Fault>2</Fault>";
                        IEnumerable<string> coils = File.ReadAllLines(Path.Combine(dir_, jobs_[slot] + ".job")).Where(l => l.StartsWith("coil ")).Select(l => l.Substring(5));
                        return R(E("ladderLogic", E("rungs", coils.Select(k => E("element", new object[] { E("coilName", k), E("comment", "") })))));
                    case "GetSessionInfo":
                        return "<r>" + session_ + "</r>";
                    case "StartSession":
                        if (holder_ != null && holder_ != from)
                            Send(holder_, -8, new byte[0]);
                        holder_ = from;
                        session_ = string.Concat(p[0].Nodes());
                        return R();
                    case "EndSession":
                        if (holder_ == from)
                            EndSession();
                        return R();
                    case "AuthenticateEx":
                        return R(p[0].Value == "admin" && p[1].Value == (password_ ?? "") ? "AuthAdminOK" : "AuthBadPassword");
                    case "SetLiveRunTimeDisplayCoil":
                        if (int.Parse(p[1].Value) != jobChanges_)
                            return R("false");
                        state_["LiveRunTimeDisplayCoil"] = string.Concat(p[0].Nodes());
                        return R("true");
                    case "StartBackup":
                        backup_ = new Queue<string>(Directory.GetFiles(dir_));
                        return R();
                    case "NextBackupFile":
                        if (backup_ == null)
                            return "<Fault>3</Fault>";
                        string f = backup_.Count > 0 ? backup_.Dequeue() : null;
                        return R(E("element", f == null ? "" : Path.GetFileName(f)), E("element", f == null ? "" : File.ReadAllText(f)));
                    case "FinishBackup":
                        backup_ = null;
                        return R();
                    case "StartRestore":
                    case "FinishRestore":
                        LoadJobs();
                        return R();
                    case "SaveNextRestoreFile":
                        File.WriteAllText(Path.Combine(dir_, Path.GetFileName(p[0].Elements().First().Value)), p[0].Elements().Last().Value);
                        return R();
                    // Reboot only answers with an empty reply here and changes no state, while a
                    // real checker restarts.
                    case "Reboot":
                        return R();
                }
                // The other calls set or get one stored value; a setter's leading parameters (a type) are part of its key.
                if (n.StartsWith("Set") || n == "StreamImagesMode" || n == "EnableResultStream" || n == "StandByModeEx")
                {
                    string key = (n.StartsWith("Set") ? n.Substring(3) : n) + string.Concat(p.Take(p.Length - 1).Select(e => e.Value));
                    state_[key] = p.Length > 0 ? string.Concat(p.Last().Nodes()) : "";
                    return R();
                }
                if (n.StartsWith("Get") && state_.TryGetValue(n.Substring(3) + string.Concat(p.Select(e => e.Value)), out v))
                    return "<r>" + v + "</r>";
                return "<Fault>1</Fault>";
            }
        }

        /// <summary>
        /// A flash upload (IDs 5-8, as on the sensor stand-in): firmware (5, 7) of this device's firmware
        /// name sets the firmware version; 1: programmed, 0: bad MD5.
        /// </summary>
        public byte Flash(int id, byte[] body)
        {
            string[] f = Framing.FlashFirmware(id, body);
            if (f == null)
                return 0;
            lock (lock_)
                if ((id == 5 || id == 7) && f.Length > 1 && X(f[0]) == state_["FirmwareName"])
                {
                    string v = f[1].Replace(',', '.');
                    XElement sc = XElement.Parse("<s>" + state_["SystemConfiguration"] + "</s>");
                    sc.SetElementValue("FirmwareVersion", v);
                    state_["SystemConfiguration"] = string.Concat(sc.Nodes());
                    state_["FirmwareVersion"] = v;
                }
            // Any upload that passes the MD5 check is reported as programmed, even one with
            // another firmware name or on ID 6 or 8, and nothing is written to flash here; at most
            // the version strings change, unlike a real checker, which programs the upload.
            return 1;
        }

        public void Closed(NetworkStream s)
        {
            lock (lock_)
                if (holder_ == s)
                    EndSession();
        }

        void EndSession()
        {
            holder_ = null;
            session_ = Session("", -1, 0);
        }

        static bool Bit(byte[] f, int b, int bit) { return (f[Head + b] >> bit & 1) != 0; }
        static void Put(byte[] f, int b, int bit, bool on) { f[Head + b] = (byte)(on ? f[Head + b] | 1 << bit : f[Head + b] & ~(1 << bit)); }

        /// <summary>Answers a host frame of output bits with the frame of input bits.</summary>
        public byte[] Bits(byte[] frame)
        {
            if (frame.Length < 10 || frame[0] != 0xAE || frame[1] != 0x01)
                return null;
            lock (lock_)
            {
                byte[] old = out_;
                out_ = frame;
                bool jobChange = Bit(frame, 0, 4);
                if (jobChange && !Bit(old, 0, 4))
                {
                    bool ok = Load(frame[Head + 4]);
                    Put(in_, 1, 5, ok);
                    Put(in_, 1, 6, !ok);
                }
                else if (!jobChange)
                {
                    Put(in_, 1, 5, false);
                    Put(in_, 1, 6, false);
                }
                bool online = current_ >= 0 && !Bit(frame, 0, 7) && !jobChange;
                Put(in_, 0, 7, online);
                in_[Head + 426] = (byte)(Bit(frame, 0, 7) ? 1 : 0);
                Put(in_, 0, 0, online && Bit(frame, 0, 0));
                Put(in_, 0, 1, Bit(frame, 0, 1) && Bit(in_, 0, 0));
                if (Bit(frame, 0, 1) && !Bit(old, 0, 1) && online && Bit(frame, 0, 0))
                    Trigger();
                in_[0] = 0xAE;
                in_[1] = 0x01;
                return (byte[])in_.Clone();
            }
        }

        /// <summary>Acquires the pattern image, reports one result per tool of the job and the production stats.</summary>
        void Trigger()
        {
            int n = ++triggers_;
            int[][] tools = Tools(current_);
            // Every trigger counts as a pass here, whatever the tools, so passes_ always equals
            // triggers_ and the failed count in the stats event is always zero; a real checker
            // decides pass or fail by inspecting.
            bool pass = true;
            passes_++;
            BitConverter.GetBytes((ushort)n).CopyTo(in_, Head + 6);
            BitConverter.GetBytes((ushort)n).CopyTo(in_, Head + 8);
            Put(in_, 1, 1, !Bit(in_, 1, 1));
            Put(in_, 2, 1, pass);
            Put(in_, 2, 2, !pass);
            if (holder_ == null)
                return;
            byte[] img = new byte[12 + Width * Height];
            BitConverter.GetBytes(Width).CopyTo(img, 0);
            BitConverter.GetBytes(Height).CopyTo(img, 4);
            BitConverter.GetBytes(3).CopyTo(img, 8);
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    img[12 + y * Width + x] = (byte)((x / 40 + y / 40 + n) % 2 == 0 ? 40 + 2 * (y % 40) : 200 - 2 * (x % 40));
            Send(holder_, -1004, img);
            byte[] res = new byte[4 + tools.Length * 48];
            BitConverter.GetBytes(tools.Length).CopyTo(res, 0);
            for (int i = 0; i < tools.Length; i++)
            {
                int[] t = tools[i];
                int[] rec = { t[0], 3, t[1], t[2], t[3], t[4], 0, t[1], t[2], t[3], t[4], 0 };
                Buffer.BlockCopy(rec, 0, res, 4 + 48 * i, 48);
            }
            Send(holder_, -1007, res);
            Send(holder_, -1, new[] { n, passes_, n - passes_, 0 }.SelectMany(BitConverter.GetBytes).ToArray());
        }

        void Send(NetworkStream s, int id, byte[] body)
        {
            try { Framing.Write(s, id, (ulong)triggers_, body); }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }
    }
}
