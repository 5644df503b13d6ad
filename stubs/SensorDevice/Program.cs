// Stand-in for the sensor device: a console program that answers discovery and the TCP command
// channel on 127.0.0.1 only.
// Usage: SensorDevice PORT NAME [-password PW] [-firmware 8.1.271.0] [-product 1024] [-discovery 50022] [-colour] [-iomode]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CheckerDevice;

namespace SensorDevice
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SensorDevice PORT NAME [-password PW] [-firmware VERSION] [-product ID] [-discovery PORT] [-colour] [-iomode]");
                Environment.Exit(2);
            }
            int port = int.Parse(args[0]);
            Sensor d = new Sensor(args[1], int.Parse(Framing.Opt(args, "-product", "1024")), Framing.Opt(args, "-firmware", DriverInterface.Engine.FirmwareVersion), Framing.Opt(args, "-password", null),
                args.Contains("-colour"), args.Contains("-iomode"));
            d.Discovery["port.Checker"] = port.ToString();
            d.Discovery["mac"] = "00:00:7F:01:" + (port >> 8).ToString("X2") + ":" + (port & 255).ToString("X2");
            TcpListener tcp = new TcpListener(IPAddress.Loopback, port);
            tcp.Start();
            UdpClient disc = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(Framing.Opt(args, "-discovery", "50022"))));
            Framing.Loop(() =>
            {
                IPEndPoint from = null;
                byte[] a = Encoding.UTF8.GetBytes(d.Namer(Encoding.UTF8.GetString(disc.Receive(ref from))) ?? "");
                if (a.Length > 0)
                    disc.Send(a, a.Length, from);
            });
            Framing.Loop(() => { Thread.Sleep(d.Tick()); });
            Console.WriteLine("sensor " + args[1] + " on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient c = tcp.AcceptTcpClient();
                new Thread(() => Serve(d, c)) { IsBackground = true }.Start();
            }
        }

        static void Serve(Sensor d, TcpClient c)
        {
            NetworkStream s = c.GetStream();
            d.Open(s);
            try
            {
                while (true)
                {
                    int id, seq;
                    byte[] body = Framing.Read(s, out id, out seq);
                    Framing.Write(s, seq, 0, d.Message(id, body));
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
            finally
            {
                d.Close(s);
                c.Close();
            }
        }
    }
}
