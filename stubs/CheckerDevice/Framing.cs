// Stand-in for the device: TCP framing of the command channel, and the helpers both stand-in programs share.
// Host to device: int32 message ID, sequence number, body length, header length (16), then the body.
// Device to host: int32 sequence number, uint32 cycle count low, high, int32 body length, then the body;
// header and body go out in one write. Integers are little-endian.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace CheckerDevice
{
    static class Framing
    {
        public const int MaxBody = 1 << 20;

        /// <summary>The value after option k on the command line, or d.</summary>
        public static string Opt(string[] a, string k, string d)
        {
            int i = Array.IndexOf(a, k);
            return i >= 0 && i + 1 < a.Length ? a[i + 1] : d;
        }

        /// <summary>Runs a on a background thread again and again, reporting its failures.</summary>
        public static void Loop(Action a)
        {
            new Thread(() => { while (true) try { a(); } catch (Exception e) { Console.Error.WriteLine(e.Message); } }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The fields of a flash upload's 241 record (firmware name, version as "8,1,271,0"); an upload on ID 7 or 8
        /// starts with the MD5 of the rest. Empty without that record, null when the MD5 does not match.
        /// </summary>
        public static string[] FlashFirmware(int id, byte[] b)
        {
            int pos = id >= 7 ? 16 : 0;
            if (id >= 7 && !MD5.Create().ComputeHash(b, 16, b.Length - 16).SequenceEqual(b.Take(16)))
                return null;
            string[] f = new string[0];
            for (; pos + 4 <= b.Length; pos += b[pos] + 4)
                if (b[pos + 3] == 241)
                    f = Encoding.ASCII.GetString(b, pos + 4, b[pos]).Split('\0');
            return f;
        }

        static byte[] ReadFully(Stream s, int n)
        {
            byte[] b = new byte[n];
            for (int got = 0, r; got < n; got += r)
                if ((r = s.Read(b, got, n - got)) <= 0)
                    throw new EndOfStreamException();
            return b;
        }

        /// <summary>Reads one host message; returns its body.</summary>
        public static byte[] Read(Stream s, out int id, out int seq)
        {
            byte[] h = ReadFully(s, 16);
            id = BitConverter.ToInt32(h, 0);
            seq = BitConverter.ToInt32(h, 4);
            int len = BitConverter.ToInt32(h, 8), hl = BitConverter.ToInt32(h, 12);
            if (len < 0 || len > MaxBody || hl < 16)
                throw new InvalidDataException("bad header");
            ReadFully(s, hl - 16);
            return ReadFully(s, len);
        }

        /// <summary>Writes one device message (a reply, or an event with a negative ID).</summary>
        public static void Write(Stream s, int seq, ulong cycle, byte[] body)
        {
            if (body.Length > MaxBody)
                throw new ArgumentException("body over 1 MiB");
            byte[] m = new byte[16 + body.Length];
            BitConverter.GetBytes(seq).CopyTo(m, 0);
            BitConverter.GetBytes(cycle).CopyTo(m, 4);
            BitConverter.GetBytes(body.Length).CopyTo(m, 12);
            body.CopyTo(m, 16);
            lock (s)
                s.Write(m, 0, m.Length);
        }
    }
}
