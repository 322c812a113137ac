/*
 * Runs the built MprTool.exe under mono as a separate process, once in the test's environment and
 * once without DISPLAY, and judges each run by whether the process keeps running and what it
 * writes to MprTool.log.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Zenranix.MprTool.Tests
{
  /// <summary>
  /// Starts the built program the way the README does.
  /// </summary>
  public class ProgramTests
  {
    private const string LogFile = "MprTool.log";

    private static Process Start(bool withDisplay)
    {
      // The log is deleted first, so a log file found afterwards comes from this run.
      File.Delete(LogFile);
      var startInfo = new ProcessStartInfo("mono", "MprTool.exe") { UseShellExecute = false };
      if (!withDisplay)
        startInfo.EnvironmentVariables.Remove("DISPLAY");
      return Process.Start(startInfo);
    }

    [Fact]
    public void StartShowsTheMainWindowUntilClosed()
    {
      using (var process = Start(true))
      {
        Thread.Sleep(5000);
        Assert.False(process.HasExited);
        Assert.False(File.Exists(LogFile));
        process.Kill();
      }
    }

    [Fact]
    public void StartThatFailsIsLogged()
    {
      using (var process = Start(false))
      {
        Assert.True(process.WaitForExit(30000));
        Assert.Contains("An error occurred while running the MprTool.", File.ReadAllText(LogFile));
      }
    }
  }
}
