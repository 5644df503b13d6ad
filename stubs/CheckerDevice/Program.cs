// Stand-in for the device: a console program that answers discovery, the TCP command channel and
// the UDP bit channel on 127.0.0.1 only.
// Usage: CheckerDevice PORT NAME JOBDIR [-model "Checker 4G7X"] [-password PW] [-discovery 50022] [-bits 7733]
//        [-firmwarename Checker4G]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CheckerDevice
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: CheckerDevice PORT NAME JOBDIR [-model M] [-password PW] [-discovery PORT] [-bits PORT] [-firmwarename NAME]");
                Environment.Exit(2);
            }
            int port = int.Parse(args[0]);
            string name = args[1];
            Device d = new Device(name, args[2], Framing.Opt(args, "-model", "Checker 4G7X"), Framing.Opt(args, "-password", null),
                Framing.Opt(args, "-firmwarename", "Checker4G"));
            TcpListener tcp = new TcpListener(IPAddress.Loopback, port);
            tcp.Start();
            UdpClient disc = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(Framing.Opt(args, "-discovery", "50022"))));
            UdpClient bits = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(Framing.Opt(args, "-bits", "7733"))));
            Framing.Loop(() =>
            {
                IPEndPoint from = null;
                if (Encoding.ASCII.GetString(disc.Receive(ref from)).Trim() != "cognamer?")
                    return;
                // The MAC is built from the port rather than read from hardware as on a real
                // checker: port 50023 (0xC367) gives C3 and 67 as its last two bytes, so instances
                // on different ports get different MACs, which is how the discovery side tells
                // devices apart.
                byte[] a = Encoding.UTF8.GetBytes("host=" + name + "\nserial=" + d.Serial + "\nmodel=" + d.Model + "\nip=127.0.0.1\nmac=00:00:7F:00:"
                    + (port >> 8).ToString("X2") + ":" + (port & 255).ToString("X2") + "\ntype=CheckerBase\nport.Checker=" + port + "\n");
                disc.Send(a, a.Length, from);
            });
            Framing.Loop(() =>
            {
                IPEndPoint from = null;
                byte[] a = d.Bits(bits.Receive(ref from));
                if (a != null)
                    bits.Send(a, a.Length, from);
            });
            Console.WriteLine("checker " + name + " on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient c = tcp.AcceptTcpClient();
                new Thread(() => Serve(d, c)) { IsBackground = true }.Start();
            }
        }

        static void Serve(Device d, TcpClient c)
        {
            NetworkStream s = c.GetStream();
            try
            {
                while (true)
                {
                    int id, seq;
                    byte[] body = Framing.Read(s, out id, out seq), reply = new byte[0];
                    if (id == 9)
                    {
                        string r;
                        try { r = d.Call(Encoding.UTF8.GetString(body), s); }
                        catch (Exception) { r = "<Fault>0</Fault>"; }
                        reply = Encoding.UTF8.GetBytes(r);
                    }
                    else if (id >= 5 && id <= 8)
                        reply = new[] { d.Flash(id, body) };
                    Framing.Write(s, seq, 0, reply);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
            finally
            {
                d.Closed(s);
                c.Close();
            }
        }
    }
}
