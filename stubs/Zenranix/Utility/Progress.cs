// Stand-in for the progress reporting of the Zenranix modeler utility library, which can't be had.
namespace Zenranix.Modeler.Utility.Progress
{
  public interface IProgressInfo
  {
    void ReportMessage(string message);
    void ReportProgress(int current, int total);
  }
}
