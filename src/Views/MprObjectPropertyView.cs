/*
 * Wraps one non-primitive property of an MprObject as a list of child object views, so list-valued
 * and single-valued properties are browsed the same way.
 */
using System.Collections.Generic;

using Zenranix.Common;
using Zenranix.Modeler.Storage.Mpr;

namespace Zenranix.MprTool.Views
{
    public class MprObjectPropertyView
    {
        public MprObjectPropertyView(MprObjectView container, MprProperty property)
        {
            Container = container;
            Property = property;
            Values = new List<MprObjectView>();

            // A list property becomes one view per element, a single value becomes one view, and a
            // null single value leaves Values empty.
            if (property.IsList)
            {
                Values.AddRange(((List<MprObject>) property.Value).ConvertAll(o => new MprObjectView(o)));
            }
            else if (property.Value != null)
            {
                Values.Add(new MprObjectView((MprObject) property.Value));
            }
        }

        public MprObjectView Container { get; private set; }
        public MprProperty Property { get; private set; }

        [UsedImplicitly]
        public string Caption => Property.Name;

        public List<MprObjectView> Values { get; private set; }
    }
}
