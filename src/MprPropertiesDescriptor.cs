/*
 * A list of MprProperty is wrapped so that a PropertyGrid, which asks a CustomTypeDescriptor for
 * its properties, shows one read-only row per property in the list's order. Each row's descriptor
 * keeps its property and returns that property's value for whatever component the grid passes in.
 * Both GetProperties overloads return the same collection, so attribute filters are ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Zenranix.Modeler.Storage.Mpr;

namespace Zenranix.MprTool
{
  /// <summary>
  /// Shows each property in a PropertyGrid as a read-only entry with its name and value.
  /// </summary>
  public class MprPropertiesDescriptor : CustomTypeDescriptor
  {
    private readonly PropertyDescriptorCollection properties;

    public MprPropertiesDescriptor(List<MprProperty> properties)
    {
      // The collection is built once and marked read-only by the true argument.
      this.properties = new PropertyDescriptorCollection(properties.Select(p => new MprPropertyDescriptor(p)).ToArray<PropertyDescriptor>(), true);
    }

    public override PropertyDescriptorCollection GetProperties()
    {
      return properties;
    }

    public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
      return properties;
    }

    private class MprPropertyDescriptor : PropertyDescriptor
    {
      private readonly MprProperty property;

      public MprPropertyDescriptor(MprProperty property) : base(property.Name, null)
      {
        this.property = property;
      }

      public override Type ComponentType => typeof(MprPropertiesDescriptor);
      public override bool IsReadOnly => true;
      /// <summary>
      /// A null value is reported as object, because calling GetType on null would throw.
      /// </summary>
      public override Type PropertyType => property.Value == null ? typeof(object) : property.Value.GetType();

      public override object GetValue(object component) => property.Value;
      public override bool CanResetValue(object component) => false;
      /// <summary>
      /// Reset and set do nothing; IsReadOnly and CanResetValue tell the grid not to offer them.
      /// </summary>
      public override void ResetValue(object component) { }
      public override void SetValue(object component, object value) { }
      /// <summary>
      /// Returning false keeps every value in regular rather than bold type, since the grid shows a
      /// value in bold when it should be serialised.
      /// </summary>
      public override bool ShouldSerializeValue(object component) => false;
    }
  }
}
