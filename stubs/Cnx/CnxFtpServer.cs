// Replacement for the maker's FTP server class: hands on to the NuGet package FubarDev.FtpServer
// (files from FubarDev.FtpServer.FileSystem.DotNet under the root folder), one user, 127.0.0.1 only.
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;

namespace Cognex.Cnx.Net.Implementation
{
    /// <summary>
    /// Start builds the package's services into provider_, then on a pool thread creates the root
    /// folder, starts the host and polls every 20 ms, at most 500 times (ten seconds), until the
    /// listener reports it started or the server stops. A failure goes to Fail, which stops the
    /// host, then shows the message and raises "IsRunning" on ErrorDispatcher's thread, or without
    /// a dispatcher only raises the event. Stop clears provider_, so a repeat call does nothing.
    /// </summary>
    public class CnxFtpServer : INotifyPropertyChanged
    {
        /// <summary>Where a failure of the server is reported (the message box and PropertyChanged run on its thread).</summary>
        public static ISynchronizeInvoke ErrorDispatcher;
        public static IWin32Window ErrorOwner;

        private readonly string root_, user_, password_;
        private readonly int port_;
        private ServiceProvider provider_;

        public CnxFtpServer(string root, string user, string password, int port)
        {
            root_ = root;
            user_ = user;
            password_ = password;
            port_ = port;
        }

        /// <summary>Port 21 instead of the given one.</summary>
        public bool UseStandardPorts { get; set; }

        public int Port { get { return UseStandardPorts ? 21 : port_; } }

        /// <summary>Raised ("IsRunning") when the server stops by itself.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void Start(bool wait)
        {
            ServiceCollection services = new ServiceCollection();
            services.Configure<DotNetFileSystemOptions>(o => o.RootPath = root_);
            services.Configure<FtpServerOptions>(o => { o.ServerAddress = "127.0.0.1"; o.Port = Port; });
            services.AddFtpServer(b => b.UseDotNetFileSystem());
            services.AddSingleton<IMembershipProvider>(new Membership(user_, password_));
            provider_ = services.BuildServiceProvider();
            IFtpServerHost host = provider_.GetRequiredService<IFtpServerHost>();
            IFtpServer server = provider_.GetRequiredService<IFtpServer>();
            bool listening = false;
            server.ListenerStarted += (s, e) => listening = true;
            // The package starts listening after StartAsync returns and stops quietly when the port is taken.
            Task t = Task.Run(async () =>
            {
                Directory.CreateDirectory(root_);
                await host.StartAsync(CancellationToken.None);
                for (int i = 0; i < 500 && !listening && server.Status != FtpServiceStatus.Stopped; i++)
                    await Task.Delay(20);
                if (!listening)
                    throw new IOException("The FTP server cannot listen on port " + Port + ".");
            }).ContinueWith(r => { if (r.IsFaulted) Fail(r.Exception.GetBaseException()); });
            if (wait)
                t.Wait();
        }

        public void Stop(string reason, bool wait)
        {
            ServiceProvider p = provider_;
            provider_ = null;
            if (p == null)
                return;
            // The provider is left undisposed: its dispose can race the package's closing connections.
            Task t = p.GetRequiredService<IFtpServerHost>().StopAsync(CancellationToken.None);
            if (wait)
                t.Wait();
        }

        private void Fail(Exception e)
        {
            Stop(null, false);
            Action report = () =>
            {
                MessageBox.Show(ErrorOwner, e.Message, "FTP", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsRunning"));
            };
            if (ErrorDispatcher != null)
                ErrorDispatcher.BeginInvoke(report, null);
            else if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("IsRunning"));
        }

        private class Membership : IMembershipProvider
        {
            private readonly string user_, password_;

            public Membership(string user, string password)
            {
                user_ = user;
                password_ = password;
            }

            public Task<MemberValidationResult> ValidateUserAsync(string username, string password)
            {
                if (username != user_ || password != password_)
                    return Task.FromResult(new MemberValidationResult(MemberValidationStatus.InvalidLogin));
                ClaimsIdentity id = new ClaimsIdentity(new[] { new Claim(ClaimsIdentity.DefaultNameClaimType, username) }, "ftp");
                return Task.FromResult(new MemberValidationResult(MemberValidationStatus.AuthenticatedUser, new ClaimsPrincipal(id)));
            }
        }
    }
}
