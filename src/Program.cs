using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Zenranix.Modeler.Storage.Mpr;
using Zenranix.Modeler.UIFramework;
using Zenranix.Modeler.UIFramework.Windows;
using Zenranix.Modeler.Utility;
using Zenranix.Modeler.Utility.DIContainer;
using Zenranix.Modeler.Utility.Gui.DIContainer;
using Zenranix.Modeler.Utility.Logging;
using NLog.Config;

namespace Zenranix.MprTool
{
  static class Program
  {
    /// <summary>
    /// Logger class for logging
    /// </summary>
    private static ILogger logger;

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      // Any exception from startup or the message loop is logged here, after which Main returns
      // and the process ends.
      try
      {
        // Init logger
        InitLogger();

        // Init eto forms
        InitEtoForms();

        // Init the theming and styling
        InitStyling();

        // First call this!
        AssemblyResolver.RegisterAssemblyResolveHandler();

        // Call this after AssemblyResolver.RegisterAssemblyResolveHandler()
        InitContainer();

        // We need the raw data.
        MprObject.UseTypeCache = false;

        // Start running application
        System.Windows.Forms.Application.EnableVisualStyles();
        // Windows Forms requires this call before the first window is created, so MainForm is
        // constructed only afterwards.
        System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

        var form = new MainForm();

        // Initialize global dialog class
        Dialogs.Init(form);

        System.Windows.Forms.Application.Run(form);
      }
      catch (Exception ex)
      {
        logger.ErrorException("An error occurred while running the MprTool.", ex);

        // Add the inner load info in the log file
        if (ex is ReflectionTypeLoadException)
        {
          // The exception's own message lacks the loader details, so the first loader exception is
          // logged as well.
          var typeLoadException = (ReflectionTypeLoadException)ex;
          var loaderException = typeLoadException.LoaderExceptions.FirstOrDefault();
          logger.ErrorException("A typeload error occurred while running the MprTool.", loaderException);
        }
      }
    }

    private static void InitLogger()
    {
      // Registers NLog extensions defined in this assembly before any logger is created, so
      // configuration that names them can resolve them.
      ConfigurationItemFactory.Default.RegisterItemsFromAssembly(Assembly.GetExecutingAssembly());
      logger = LogManager.GetCurrentClassLogger();
    }

    private static void InitEtoForms()
    {
      // Attach hooks Eto onto a message loop run elsewhere, here the Windows Forms Application.Run
      // in Main.
      new Eto.Forms.Application().Attach(null);
      DialogHandlersUtil.RegisterDialogHandlers();
    }

    private static void InitStyling()
    {
      // The legacy flag is set before any of the Init calls below.
      Zenranix.Modeler.Theming.Styling.UseLegacyStyles = true;
      Zenranix.Modeler.Theming.Styling.Init();
      Zenranix.Modeler.UIFramework.Styling.Init();
      Zenranix.Modeler.UIFramework.Windows.Styling.Init();
      Zenranix.Modeler.Theming.Windows.Styling.Init();
    }

    private static void InitContainer()
    {
      ServiceLocator.Initialize(new ContainerFactory(new AssemblyTypesProvider(new GuiAssemblySource())).CreateContainer());
    }
  }
}
