using System;

using Cognex.Checker.SDK.Utilities;
using Cognex.Checker.SDK.Core.RPC;

namespace Cognex.Checker.SDK.Core
{
  #region internals
  enum GFFPErrorReason
  {
    WResend,		// host protocol violation while resending
    EDeviceNotResponding
  }

  interface IGFFP : IDisposable
  {
    event EventHandler<GFFPErrorEventArgs> GFFPErrorOccured;
    event DataRefresh DataRefreshed;
    void Start(IChecker checker);
    void Stop();

    ByteBit this[ByteBitPos idx] { get; }
  }
  #endregion internals
}
