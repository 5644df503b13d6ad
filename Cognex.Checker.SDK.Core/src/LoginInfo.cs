/*
 * Event argument objects for login and session stealing, handed to handlers that fill them in.
 */
using System;

namespace Cognex.Checker.SDK.Core
{
	public sealed class LoginInfo : EventArgs
	{
		private String user_ = "";
		internal String password_ = "";
    /// <summary>
    /// Cancel starts as true, so a handler that leaves an internally created LoginInfo untouched
    /// cancels the login.
    /// </summary>
    private Boolean cancel_ = true; // default no dialogue 

    /// <summary>
    /// The public constructor clears Cancel, because supplying credentials means the login goes
    /// ahead.
    /// </summary>
    public LoginInfo(String userName, String password)
		{
		  this.user_ = userName;
		  this.password_ = password;
      this.cancel_ = false;
		}

    internal LoginInfo()
		{}

    public String User
		{
		  get {return this.user_;}
      set {this.user_ = value;}
		}
    public Boolean Cancel
		{
		  get {return this.cancel_;}
      set {this.cancel_ = value;}
		}

    /// <summary>
    /// Write-only for callers; the value is readable only inside the assembly through password_.
    /// </summary>
    public String Password
		{
		  set {this.password_ = value;}
		}
	}

  public sealed class StealingInfo : EventArgs
  {
    internal StealingInfo() { }

    public Boolean Steal
    {
      get { return this.stealing; }
      set { this.stealing = value; }
    }

    /// <summary>
    /// Defaults to false, so stealing happens only if a handler sets Steal.
    /// </summary>
    private Boolean stealing;
  }
}
