/*
 * Writes a throwaway SQLite .mpr with a one-row Metadata table and a Unit table that holds one row
 * per tuple from Units(). Each row stores the unit and container Guids as byte arrays and the
 * unit's MprObject serialized with ToBson. Every ID comes from Id(n), so the facts can name units
 * by number. The assembly attribute turns off xUnit's parallel runs for the whole test assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using Zenranix.Modeler.Storage.Mpr;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenranix.MprTool.Tests
{
  /// <summary>
  /// A small .mpr: a project with a settings unit, an app-store module and two of our own; the
  /// module Zeta holds a domain model, module security, folders and pages; one page is an orphan.
  /// </summary>
  static class TestProject
  {
    /// <summary>
    /// Within Zeta, both the IDs and the insertion order run opposite to the expected display order
    /// (DomainModel, ModuleSecurity, Folder 'A', Folder 'B', Page 'Zed'), so a passing sort check
    /// can't lean on either.
    /// </summary>
    public static readonly Guid Project = Id(1), Alpha = Id(2), Zeta = Id(3), Store = Id(4), Settings = Id(5);
    public static readonly Guid PageZed = Id(6), FolderB = Id(7), Security = Id(8), FolderA = Id(9), DomainModel = Id(10), PageHome = Id(11), Orphan = Id(12);
    public static readonly Guid Customer = Id(100);

    public static Guid Id(int n)
    {
      // Puts n in the Guid's first field and zeroes the rest, so Id(1) and Id(2) differ only in
      // that field.
      return new Guid(n, 0, 0, new byte[8]);
    }

    public static string WriteMpr()
    {
      // The new Guid name means the file doesn't exist yet, so the CREATE TABLE statements can't
      // clash with an earlier file.
      var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mpr");
      using (var connection = new SqliteConnection("Data Source=" + path))
      {
        connection.Open();
        new SqliteCommand("CREATE TABLE Metadata (ProductVersion TEXT, BuildVersion TEXT, SchemaHash TEXT);" +
          "INSERT INTO Metadata VALUES ('9.24.0', '9.24.0.1234', 'hash');" +
          "CREATE TABLE Unit (UnitID BLOB, ContainerID BLOB, ContainmentName TEXT, TreeConflict INTEGER, ContentsHash TEXT, ContentsConflicts TEXT, Contents BLOB)", connection).ExecuteNonQuery();
        foreach (var unit in Units())
        {
          var command = new SqliteCommand("INSERT INTO Unit VALUES (@id, @container, 'Documents', 0, 'h', @conflicts, @contents)", connection);
          command.Parameters.AddWithValue("@id", unit.Item1.ToByteArray());
          command.Parameters.AddWithValue("@container", unit.Item2.ToByteArray());
          // Only the project row gets a ContentsConflicts entry, which names Customer; every other
          // row stores an empty string.
          command.Parameters.AddWithValue("@conflicts", unit.Item1 == Project ? "[{\"ID\":\"" + Customer + "\",\"HeadModification\":2,\"MineModification\":3}]" : "");
          command.Parameters.AddWithValue("@contents", unit.Item3.ToBson());
          command.ExecuteNonQuery();
        }
      }
      return path;
    }

    /// <summary>
    /// Each tuple holds the unit ID, the container ID and the unit's contents.
    /// </summary>
    private static IEnumerable<Tuple<Guid, Guid, MprObject>> Units()
    {
      var customer = Object(Customer, "DomainModels$Entity", "Customer");
      customer.AddProperty("Attributes", false, new List<MprObject>() { Object(Id(101), "DomainModels$Attribute", "Name") });
      var domainModel = Object(DomainModel, "DomainModels$DomainModel", null);
      domainModel.AddProperty("Documentation", false, "Customers");
      domainModel.AddProperty("Entities", false, new List<MprObject>() { customer });

      yield return Tuple.Create(Project, Project, Object(Project, "Projects$Project", null));
      // Alpha's NewSortIndex of 1.0 is above Zeta's 0.5, so Zeta is listed first among the
      // project's own modules. Store comes from the app store and is listed before both, despite
      // its index of 2.0.
      yield return Tuple.Create(Alpha, Project, Module(Alpha, "Alpha", false, 1.0));
      yield return Tuple.Create(Zeta, Project, Module(Zeta, "Zeta", false, 0.5));
      yield return Tuple.Create(Store, Project, Module(Store, "Store", true, 2.0));
      yield return Tuple.Create(Settings, Project, Object(Settings, "Settings$ProjectSettings", null));
      yield return Tuple.Create(PageZed, Zeta, Object(PageZed, "Pages$Page", "Zed"));
      yield return Tuple.Create(FolderB, Zeta, Object(FolderB, "Projects$Folder", "B"));
      yield return Tuple.Create(Security, Zeta, Object(Security, "Security$ModuleSecurity", null));
      yield return Tuple.Create(FolderA, Zeta, Object(FolderA, "Projects$Folder", "A"));
      yield return Tuple.Create(DomainModel, Zeta, domainModel);
      yield return Tuple.Create(PageHome, FolderA, Object(PageHome, "Pages$Page", "Home"));
      // Id(99) belongs to no unit, which leaves this page without a parent.
      yield return Tuple.Create(Orphan, Id(99), Object(Orphan, "Pages$Page", "Lost"));
    }

    private static MprObject Module(Guid id, string name, bool fromAppStore, double newSortIndex)
    {
      var module = Object(id, "Projects$ModuleImpl", name);
      module.AddProperty("FromAppStore", false, fromAppStore);
      module.AddProperty("NewSortIndex", false, newSortIndex);
      return module;
    }

    private static MprObject Object(Guid id, string type, string name)
    {
      var mprObject = new MprObject(id, type);
      // Units given no name get no Name property and show in the trees by type alone, as
      // "DomainModel" does.
      if (name != null)
        mprObject.AddProperty("Name", false, name);
      return mprObject;
    }
  }
}
