/*
 * Launches SensorDevice.exe under mono as its own process on a free loopback TCP port. Discovery
 * is answered on a free UDP port, and the static CnxCogNamerListener.QueryPort is set to that
 * port. The program is then connected to it through an ENetSensorConnectionManager. Restart kills
 * the running process and relaunches it on the same ports. Dispose releases the connection, the
 * manager and the process, in that order.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Cognex.Cnx.Net.Implementation;
using Cognex.VS03;
using Xunit;

// Starts the stand-in sensor (stubs/SensorDevice) on free loopback ports and connects the program to it.
sealed class StandInSensor : IDisposable
{
    Process process_;
    readonly int port_ = FreePort(SocketType.Stream);
    readonly ENetSensorConnectionManager manager_ = new ENetSensorConnectionManager();
    public readonly Sensor Sensor;

    public StandInSensor(string nameAndOptions)
    {
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        // The port is set before the first Restart, which passes it on the command line after
        // -discovery.
        CnxCogNamerListener.QueryPort = FreePort(SocketType.Dgram);
        Restart(nameAndOptions);
        Sensor = Program.Connect(manager_, null);
    }

    /// <summary>Starts the stand-in on the same ports, the one running stopped first (a power cycle).</summary>
    public void Restart(string nameAndOptions)
    {
        if (process_ != null)
        {
            process_.Kill();
            process_.WaitForExit();
        }
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SensorDevice.exe");
        process_ = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port_ + " " + nameAndOptions + " -discovery "
            + CnxCogNamerListener.QueryPort) { UseShellExecute = false, RedirectStandardOutput = true });
        // The test waits up to ten seconds for the first line of output before anything connects,
        // and fails if none comes.
        Assert.True(process_.StandardOutput.ReadLineAsync().Wait(10000));
    }

    /// <summary>A loopback port that is free now.</summary>
    public static int FreePort(SocketType type)
    {
        using (Socket s = new Socket(AddressFamily.InterNetwork, type, type == SocketType.Dgram ? ProtocolType.Udp : ProtocolType.Tcp))
        {
            // Binding port 0 lets the operating system choose; the socket closes on return,
            // leaving just the number.
            s.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)s.LocalEndPoint).Port;
        }
    }

    public void Dispose()
    {
        if (Sensor != null)
            ((IDisposable)Sensor.ISensor).Dispose();
        manager_.Dispose();
        process_.Kill();
    }
}
