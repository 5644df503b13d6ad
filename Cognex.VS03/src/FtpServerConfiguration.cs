/*
 * Keeps one editable copy of the FTP settings next to the server they configure. Load fills the
 * public fields from Properties.Settings.Default, callers edit the fields, and Save writes them
 * back and persists them. Nothing here starts or stops the server.
 */
using System;

namespace Cognex.VS03
{
    /// <summary>The FTP server's settings as the settings dialog edits them; Load and Save go through Properties.Settings.</summary>
    public class FtpServerConfiguration
    {
        public string rootDir_;
        public string userName_;
        public string password_;
        public ushort FTPPort_;
        public bool StartOnStartup;
        public bool FtpServerEnabled;

        public FtpServerConfiguration(FtpServer server)
        {
            Server = server;
        }

        public FtpServer Server { get; private set; }

        /// <summary>Raised by SummaryChanged when the settings or the server's state changed.</summary>
        public event EventHandler Changed;

        /// <summary>
        /// Overwrites every field, so any edits not yet saved are lost.
        /// </summary>
        public void Load()
        {
            Properties.Settings s = Properties.Settings.Default;
            rootDir_ = s.FTPRoot;
            userName_ = s.FTPUser;
            password_ = s.FTPPassword;
            FTPPort_ = s.FTPPort;
            StartOnStartup = s.FTPUpOnStartup;
            FtpServerEnabled = s.FTPServerEnabled;
        }

        public void Save()
        {
            Properties.Settings s = Properties.Settings.Default;
            s.FTPRoot = rootDir_;
            s.FTPUser = userName_;
            s.FTPPassword = password_;
            s.FTPPort = FTPPort_;
            s.FTPUpOnStartup = StartOnStartup;
            s.FTPServerEnabled = FtpServerEnabled;
            // Without this call, the values assigned above stay in memory only for the current
            // run.
            s.Save();
        }

        public void SummaryChanged()
        {
            // Skips raising the event when nobody has subscribed, because invoking a null delegate
            // would throw.
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }
}
