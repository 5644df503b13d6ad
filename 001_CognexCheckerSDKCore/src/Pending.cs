namespace Cognex.Checker.SDK.Core
{
  // Temporary: the full interface is in CommManager.cs, not yet in the build.
  internal interface ICheckerCommServices : System.IDisposable { }
}
