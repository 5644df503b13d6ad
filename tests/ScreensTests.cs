using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Cognex.Cnx.Net.Implementation;
using Cognex.Utilities;
using Xunit;

public class ScreensTests
{
    static FtpWebRequest Upload(int port, string user, string password)
    {
        var req = (FtpWebRequest)WebRequest.Create("ftp://127.0.0.1:" + port + "/a.job");
        req.Method = WebRequestMethods.Ftp.UploadFile;
        req.Credentials = new NetworkCredential(user, password);
        return req;
    }

    // The FTP server takes the configured user and a file into its root on a loopback port; a wrong password is refused.
    [Fact]
    public void FtpServerAcceptsLoginAndFile()
    {
        string root = Path.Combine(Path.GetTempPath(), "ftp" + Guid.NewGuid().ToString("N"));
        int port = StandInSensor.FreePort(SocketType.Stream);
        var server = new CnxFtpServer(root, "u", "pw", port);
        server.Start(true);
        try
        {
            var req = Upload(port, "u", "pw");
            using (Stream s = req.GetRequestStream())
                s.Write(new byte[] { 1, 2, 3 }, 0, 3);
            req.GetResponse().Close();
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(root, "a.job")));
            Assert.Throws<WebException>(() => Upload(port, "u", "bad").GetRequestStream());
        }
        finally
        {
            server.Stop(null, true);
            Directory.Delete(root, true);
        }
    }

    // A fixed address needs a contiguous mask, a host address, and a gateway (if any) in its subnet.
    [Fact]
    public void ValidIPConfigRefusesGatewayOutsideSubnetAndBadMask()
    {
        var ip = IPAddress.Parse("192.168.1.20");
        var mask = IPAddress.Parse("255.255.255.0");
        IPAddressUtilities.ValidIPConfig(ip, mask, IPAddress.Parse("192.168.1.1"));
        IPAddressUtilities.ValidIPConfig(ip, mask, IPAddress.Any);
        Assert.Equal("Gateway", Assert.Throws<ArgumentOutOfRangeException>(
            () => IPAddressUtilities.ValidIPConfig(ip, mask, IPAddress.Parse("192.168.2.1"))).ParamName);
        Assert.Equal(IPAddressUtilities.SubnetMask, Assert.Throws<ArgumentOutOfRangeException>(
            () => IPAddressUtilities.ValidIPConfig(ip, IPAddress.Parse("255.0.255.0"), IPAddress.Any)).ParamName);
        Assert.Equal("IP address", Assert.Throws<ArgumentOutOfRangeException>(
            () => IPAddressUtilities.ValidIPConfig(IPAddress.Parse("192.168.1.255"), mask, IPAddress.Any)).ParamName);
    }
}
