/*
 * Plain holder for job names and an explicit boot job setting.
 */
namespace Cognex.VS03
{
  public class SelectableJobs
  {
    public string[] jobs_;
    public string explicitBootJobName_;
    public bool explicitBootJobEnabled_;
  }
}
