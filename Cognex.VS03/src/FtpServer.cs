/*
 * Wraps a CnxFtpServer configured from the application settings and tracks whether it is running.
 * Start and Stop take the CritSect_ lock and test the IsRunning_ flag, so a second Start or Stop
 * in a row does nothing. Clearing the flag through IsRunning raises ServerStopped, whether Stop
 * clears it or any PropertyChanged notification from the CNX server does. The two WithNewSettings
 * methods rebuild the server from the current settings before starting it.
 */
using System;
using System.Windows.Forms;

using Cognex.Cnx.Net.Implementation;

namespace Cognex.VS03
{
  public class FtpServer
  {
    private CnxFtpServer FtpServer_;
    private object       CritSect_ = new object();
    private bool         IsRunning_;

    public FtpServer()
    {
      CreateFtpServer();
    }

    private void CreateFtpServer()
    {
      FtpServer_ = new CnxFtpServer( Properties.Settings.Default.FTPRoot, Properties.Settings.Default.FTPUser,
                                     Properties.Settings.Default.FTPPassword, (int)Properties.Settings.Default.FTPPort );
      FtpServer_.UseStandardPorts = false;
      FtpServer_.PropertyChanged += OnCNXRaisedStopEvent;
    }

    private void OnCNXRaisedStopEvent(object sender, EventArgs e)
    {
      IsRunning = false;
    }

    public void UpOnStartup()
    {      
      if ( Properties.Settings.Default.FTPUpOnStartup &&
           Properties.Settings.Default.FTPServerEnabled )
        Start();
    }
    
    public void Start()
    {
      lock( CritSect_ )
      {
        if ( ! IsRunning_ )
        {
          // Note: The argument Start(true) means "startup and do not return until complete".
          FtpServer_.Start( true );  
          // Set through the property; a true value raises no event.
          IsRunning = true;
        }
      }
    }

    public void Stop()
    {
      lock( CritSect_ )
      {
        if ( IsRunning_ )
        {
          FtpServer_.Stop( null, true );
          IsRunning = false;
        }
      }
    }

    public delegate void EventHandler( object sender, EventArgs args );
    public event EventHandler ServerStopped = delegate
      { };

    public void OnServerStopped()
    {
      if ( ServerStopped != null )
        ServerStopped( this, new EventArgs() );
    }

    public void StartWithNewSettings()
    {
      CreateFtpServer();
      Start();
    }

    public void RestartWithNewSettings()
    {
      Stop();
      // Stop runs before the rebuild so that it acts on the old instance, whose reference is
      // replaced next.
      CreateFtpServer();
      Start();
    }

    public bool IsRunning
    {
      get
      {
        return IsRunning_;
      }
      set
      {
        IsRunning_ = value;
        if ( !value )
          OnServerStopped();
      }
    }
    
    /// <summary>
    /// Exposes the same lock that Start and Stop use, so callers can hold it across several calls.
    /// </summary>
    public object CriticalSection
    {
      get
      {
        return CritSect_;
      }
    }

    // Any communication from the CNX DLL means almost certainly that the ftp server has stopped.
    // Therefore, make sure we have an error dispatcher...
    public void SetErrorHandler( Control control )
    {
      // Both members are static, so they apply to every CnxFtpServer instance.
      CnxFtpServer.ErrorDispatcher = control;
      CnxFtpServer.ErrorOwner = control;
    }
  }
}
