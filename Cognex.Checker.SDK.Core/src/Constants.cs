using System;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Cognex.Checker.SDK.Core
{
  static class Constants
  {
    /// <summary>The first firmware each model shipped with (ours: the older models, and the X, S and colour ones).</summary>
    internal static class Models
    {
      internal static class OldModel
      {
        internal static readonly Version baseFirmwareVersion_ = new Version(4, 0, 0, 0);
      }

      internal static class NewModel
      {
        internal static readonly Version baseFirmwareVersion_ = new Version(5, 0, 0, 0);
      }

      internal static Version ModelBaseFirmwareVersion(ModelEnum model)
      {
        return model >= ModelEnum.Checker4G7X && model <= ModelEnum.Checker4G7C ?
          NewModel.baseFirmwareVersion_ : OldModel.baseFirmwareVersion_;
      }
    }
  }

  static class DeviceModels
  {
    /// <summary>The model the SDK does not drive.</summary>
    internal const ModelEnum XACTV = ModelEnum.XACTV;
  }

  /// <summary>The kind of peer a session is opened by (sent by SetPeerType).</summary>
  enum SessionPeer
  {
    Keyboard = 1
  }
}
