/*
 * Bundles a device token, its CheckerTalk and a flag for SDK support, all fixed at construction.
 */
namespace Cognex.Checker.SDK.Core
{
  class CheckerDataObjects
  {
    /// <summary>
    /// The default leaves token and talk null but still reports SDK support as true.
    /// </summary>
    internal CheckerDataObjects()
    {
      Token = null;
      Talk = null;
      SupportsSDK = true;
    }

    internal CheckerDataObjects(DeviceToken token, CheckerTalk talk, bool supportsSDK)
    {
      Token = token;
      Talk = talk;
      SupportsSDK = supportsSDK;
    }

    internal DeviceToken Token { get; private set; }
    internal CheckerTalk Talk { get; private set; }
    internal bool SupportsSDK { get; private set; }
  }
}
