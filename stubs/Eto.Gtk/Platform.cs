// Stand-in for Eto's Gtk platform (type Eto.GtkSharp.Platform in assembly Eto.Gtk), which is not
// served. Eto.Forms picks it on Linux; MprTool only attaches Eto to the Windows Forms message loop
// that it runs itself, so the application handler does nothing on Attach and supports nothing else.
using System;
using Eto.Forms;

namespace Eto.GtkSharp
{
  public class Platform : Eto.Platform
  {
    public Platform()
    {
      Add<Application.IHandler>(() => new ApplicationHandler());
    }

    public override string ID => "Gtk";
  }

  internal class ApplicationHandler : WidgetHandler<Application>, Application.IHandler
  {
    public void Attach(object context)
    {
    }

    public void Run() => throw new NotSupportedException();
    public void Quit() => throw new NotSupportedException();
    public bool QuitIsSupported => false;
    public Keys CommonModifier => Keys.Control;
    public Keys AlternateModifier => Keys.Alt;
    public void Open(string url) => throw new NotSupportedException();
    public void Invoke(Action action) => throw new NotSupportedException();
    public void AsyncInvoke(Action action) => throw new NotSupportedException();
    public string BadgeLabel { get; set; }
    public void OnMainFormChanged() => throw new NotSupportedException();
    public void Restart() => throw new NotSupportedException();
    public void RunIteration() => throw new NotSupportedException();
    public bool IsActive => false;
    public Theme Theme { get; set; }
  }
}
