// Stand-in for the logging of the Zenranix modeler utility library, which can't be had: hands on
// to NLog.
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Zenranix.Modeler.Utility.Logging
{
  public interface ILogger
  {
    void ErrorException(string message, Exception exception);
  }

  public static class LogManager
  {
    /// <summary>
    /// Returns a logger named after the class that calls this method.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ILogger GetCurrentClassLogger()
    {
      return new Logger(NLog.LogManager.GetLogger(new StackFrame(1).GetMethod().DeclaringType.FullName));
    }

    private class Logger : ILogger
    {
      private readonly NLog.Logger logger;

      public Logger(NLog.Logger logger)
      {
        this.logger = logger;
      }

      public void ErrorException(string message, Exception exception)
      {
        logger.Error(exception, message);
      }
    }
  }
}
