/*
 * Pairs a device token with its CheckerTalk; both properties can be reassigned after construction.
 */
namespace Cognex.Checker.SDK.Core
{
  class TokenTalkPair
  {
    internal TokenTalkPair()
    {
      Token = null;
      Talk = null;
    }

    internal TokenTalkPair(DeviceToken token, CheckerTalk talk)
    {
      Token = token;
      Talk = talk;
    }

    internal DeviceToken Token { get; set; }
    internal CheckerTalk Talk { get; set; }
  }
}
