// Stand-in for the assembly resolver of the Zenranix modeler utility library, which can't be had.
using System;
using System.IO;
using System.Reflection;

namespace Zenranix.Modeler.Utility
{
  public static class AssemblyResolver
  {
    /// <summary>
    /// An assembly that fails to load is looked for in the program's own folder.
    /// </summary>
    public static void RegisterAssemblyResolveHandler()
    {
      AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
      {
        var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, new AssemblyName(args.Name).Name + ".dll");
        return File.Exists(path) ? Assembly.LoadFrom(path) : null;
      };
    }
  }
}
