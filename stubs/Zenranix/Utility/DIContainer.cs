// Stand-in for the dependency container of the Zenranix modeler utility library, which can't be
// had: the plainest container, the concrete types of the program's assemblies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zenranix.Modeler.Utility.DIContainer;

namespace Zenranix.Modeler.Utility.DIContainer
{
  public interface IAssemblySource
  {
    IEnumerable<Assembly> GetAssemblies();
  }

  public class AssemblyTypesProvider
  {
    private readonly IAssemblySource assemblySource;

    public AssemblyTypesProvider(IAssemblySource assemblySource)
    {
      this.assemblySource = assemblySource;
    }

    /// <summary>
    /// Throws ReflectionTypeLoadException when a type can't be loaded.
    /// </summary>
    public IEnumerable<Type> GetTypes()
    {
      return assemblySource.GetAssemblies().SelectMany(a => a.GetTypes());
    }
  }

  public class ContainerFactory
  {
    private readonly AssemblyTypesProvider typesProvider;

    public ContainerFactory(AssemblyTypesProvider typesProvider)
    {
      this.typesProvider = typesProvider;
    }

    public Container CreateContainer()
    {
      return new Container(typesProvider.GetTypes().Where(t => t.IsClass && !t.IsAbstract));
    }
  }

  public class Container
  {
    public Container(IEnumerable<Type> types)
    {
      Types = types.ToList();
    }

    public List<Type> Types { get; private set; }
  }

  public static class ServiceLocator
  {
    public static Container Container { get; private set; }

    public static void Initialize(Container container)
    {
      Container = container;
    }
  }
}

namespace Zenranix.Modeler.Utility.Gui.DIContainer
{
  /// <summary>
  /// The program's assemblies: the one that started the process.
  /// </summary>
  public class GuiAssemblySource : IAssemblySource
  {
    public IEnumerable<Assembly> GetAssemblies()
    {
      return new[] { Assembly.GetEntryAssembly() };
    }
  }
}
