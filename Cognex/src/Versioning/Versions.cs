namespace Cognex.Versioning
{
  public class Versions
  {
    /// <summary>
    /// Callers compile these const values into themselves, so changes need callers rebuilt.
    /// </summary>
    public const string PCApplication = "4.1.320.0";
    public const string FullyCompatibleFirmware = "8.1.320.0";
    public const string CopyrightYearInterval = "2004 - 2015";
    public const string PostFix = "SR1";
  }
}
