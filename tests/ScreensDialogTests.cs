/*
 * Saves a new FTP root, user, password and free TCP port through one FtpServerConfiguration, then
 * starts an FtpServer and lists the root over FTP with the new credentials. It then loads a second
 * configuration bound to the running server and compares its four values with the ones saved. The
 * finally block puts the first values back and saves them again, so the stored configuration ends
 * as it began.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Cognex.VS03;
using Xunit;

public class ScreensDialogTests
{
    // Settings saved by the FTP settings take effect when the server restarts with them.
    [Fact]
    public void FtpSettingsSavedAreThoseTheServerStartsWith()
    {
        var config = new FtpServerConfiguration(null);
        config.Load();
        // The loaded values are kept here so the finally block can restore them; without this, the
        // test's credentials and temporary root would stay saved.
        string root = config.rootDir_, user = config.userName_, password = config.password_;
        ushort port = config.FTPPort_;
        string newRoot = config.rootDir_ = Path.Combine(Path.GetTempPath(), "ftp" + Guid.NewGuid().ToString("N"));
        config.userName_ = "u2";
        config.password_ = "p2";
        config.FTPPort_ = (ushort)StandInSensor.FreePort(SocketType.Stream);
        config.Save();
        var server = new FtpServer();
        server.Start();
        try
        {
            var req = (FtpWebRequest)WebRequest.Create("ftp://127.0.0.1:" + config.FTPPort_ + "/");
            req.Method = WebRequestMethods.Ftp.ListDirectory;
            req.Credentials = new NetworkCredential("u2", "p2");
            // Closing the response without reading it is enough, since the request has to succeed
            // with u2/p2 for GetResponse to return.
            req.GetResponse().Close();
            var loaded = new FtpServerConfiguration(server);
            loaded.Load();
            Assert.Equal(new object[] { config.rootDir_, "u2", "p2", config.FTPPort_ }, new object[] { loaded.rootDir_, loaded.userName_, loaded.password_, loaded.FTPPort_ });
        }
        finally
        {
            server.Stop();
            config.rootDir_ = root;
            config.userName_ = user;
            config.password_ = password;
            config.FTPPort_ = port;
            config.Save();
            Directory.Delete(newRoot, true);
        }
    }
}
