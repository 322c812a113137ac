// Stand-in for the Zenranix.Common library, which can't be had: only the members MprTool uses.
using System;

namespace Zenranix.Common
{
  /// <summary>
  /// Marks a member that is used only through reflection, such as a tree node's caption.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public sealed class UsedImplicitlyAttribute : Attribute
  {
  }

  /// <summary>
  /// Runs work on the thread that owns the user interface.
  /// </summary>
  public interface IDispatcher
  {
    bool InvokeRequired();
    void BeginInvoke(Action action);
  }
}
