using System;

namespace Zenranix.MprTool
{
  /// <summary>
  /// A place in the trees: a unit, an object in it and, for a property node, the property's name.
  /// </summary>
  public class Location
  {
    public Guid UnitID { get; set; }
    public Guid ObjectID { get; set; }
    public string PropertyName { get; set; } = "";
  }
}
