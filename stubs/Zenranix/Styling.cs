// Stand-in for the theming of the Zenranix modeler libraries, which can't be had. MprTool draws
// with plain Windows Forms, so there is nothing to set up.
namespace Zenranix.Modeler.Theming
{
  public static class Styling
  {
    public static bool UseLegacyStyles { get; set; }

    public static void Init()
    {
    }
  }
}

namespace Zenranix.Modeler.Theming.Windows
{
  public static class Styling
  {
    public static void Init()
    {
    }
  }
}

namespace Zenranix.Modeler.UIFramework
{
  public static class Styling
  {
    public static void Init()
    {
    }
  }
}

namespace Zenranix.Modeler.UIFramework.Windows
{
  public static class Styling
  {
    public static void Init()
    {
    }
  }
}
