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
    readonly Process process_;
    readonly ENetSensorConnectionManager manager_ = new ENetSensorConnectionManager();
    public readonly Sensor Sensor;

    public StandInSensor(string nameAndOptions)
    {
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        using (UdpClient u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            CnxCogNamerListener.QueryPort = ((IPEndPoint)u.Client.LocalEndPoint).Port;
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SensorDevice.exe");
        process_ = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " " + nameAndOptions + " -discovery "
            + CnxCogNamerListener.QueryPort) { UseShellExecute = false, RedirectStandardOutput = true });
        Assert.True(process_.StandardOutput.ReadLineAsync().Wait(10000));
        Sensor = Program.Connect(manager_, null);
    }

    public void Dispose()
    {
        if (Sensor != null)
            ((IDisposable)Sensor.ISensor).Dispose();
        manager_.Dispose();
        process_.Kill();
    }
}
