/*
 * Defines how GFFP errors are reported and the interface for a GFFP channel. The channel is
 * started against a checker and later stopped, raises error and refresh events, and exposes bits
 * read by position.
 */
using System;

using Cognex.Checker.SDK.Utilities;
using Cognex.Checker.SDK.Core.RPC;

namespace Cognex.Checker.SDK.Core
{
  #region internals
  enum GFFPErrorReason
  {
    WResend,		// host protocol violation while resending
    EDeviceNotResponding,
    /// <summary>
    /// resetting and failed are aliases with the same values as WResend (0) and
    /// EDeviceNotResponding (1), so a switch cannot list both names of a pair.
    /// </summary>
    resetting = WResend,
    failed = EDeviceNotResponding
  }

  static class GFFPError
  {
    internal const GFFPErrorReason Resend = GFFPErrorReason.WResend;
  }

  internal class GFFPErrorEventArgs : EventArgs
  {
    internal GFFPErrorEventArgs(string checkerName, GFFPErrorReason reason)
    {
      CheckerName = checkerName;
      ErrorReason = reason;
    }

    internal string CheckerName { get; private set; }
    internal GFFPErrorReason ErrorReason { get; private set; }
  }

  interface IGFFP : IDisposable
  {
    event EventHandler<GFFPErrorEventArgs> GFFPErrorOccured;
    event DataRefresh DataRefreshed;
    void Start(IChecker checker);
    void Stop();

    /// <summary>
    /// Read-only indexer; bits are looked up by position and cannot be written through it.
    /// </summary>
    ByteBit this[ByteBitPos idx] { get; }
  }
  #endregion internals
}
