/*
 * Wraps an ENetCheckerTalk to serve the checker comm-services interface: it re-raises the talk's
 * checker events, sends byte payloads and opens sessions through it, and exposes a GFFP object
 * built from the device's IP address and host name. With a null talk every member is inert: send
 * returns an empty array, NewSession returns null and GFFP is null. Dispose disposes both held
 * objects once, under a lock, then nulls them, after which members behave as with a null talk.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Cognex.Checker.SDK;
using Cognex.Checker.SDK.Core.RPC;

namespace Cognex.Checker.SDK.Core
{
internal sealed class ENetCommService : ICheckerCommServices, IDisposable
{
    private ENetCheckerTalk checkerTalk_;
    private IGFFP gffp_;

    public ENetCommService(ENetCheckerTalk checkerTalk)
    {
        // A null talk skips both the event subscription and GFFP creation, so both fields stay
        // null.
        if (checkerTalk == null)
            return;

        checkerTalk_ = checkerTalk;
        checkerTalk_.CheckerEvent += new EventHandler<CheckerEventArgs>(this.OnCheckerEvent);
        gffp_ = new EnetGFFP(checkerTalk_.Device.IPAddress,checkerTalk_.Device.HostName);
    }

    public event EventHandler<CheckerEventArgs> CheckerEvent;

    private void OnCheckerEvent(object sender, CheckerEventArgs args)
    {
        if (CheckerEvent != null)
        {
            CheckerEvent(sender, args);
        }
    }

    #region ICheckerCommServices Members

    public byte[] send(byte[] data)
    {
        if (checkerTalk_ == null)
            return new byte[0];

        return checkerTalk_.SendAndReceive(9, data);
    }

    public SessionInfo NewSession(String userName)
    {
        if (checkerTalk_ == null)
            return null;

        return checkerTalk_.NewSession(userName);
    }

    public IGFFP GFFP
    {
        get { return gffp_; }
    }

    #endregion ICheckerCommServices Members

    #region IDisposable Members
    private bool disposed = false;

    private object disposeLock = new Object();

    /// <summary>
    /// Only Dispose() calls this, so disposing is always true here; the lock makes concurrent
    /// Dispose calls release each object once.
    /// </summary>
    private void Dispose(bool disposing)
    {
        lock (disposeLock)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (checkerTalk_ != null)
                    {
                        checkerTalk_.Dispose();
                    }
                    if (gffp_ != null)
                    {
                        gffp_.Dispose();
                    }
                }

                checkerTalk_ = null;
                gffp_ = null;
                disposed = true;
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
}
