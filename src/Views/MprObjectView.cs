/*
 * Builds a display view of an MprObject with a caption, its object-valued properties and a flat
 * list of primitive properties. Each object-valued property is wrapped in an
 * MprObjectPropertyView, which constructs MprObjectView children in turn, so the whole object
 * subtree is built when the view is created.
 */
using System.Collections.Generic;
using System.Linq;
using Zenranix.Common;
using Zenranix.Modeler.Storage.Mpr;

namespace Zenranix.MprTool.Views
{
    public class MprObjectView
    {
        public MprObjectView(MprObject mprObject, IEnumerable<MprProperty> extraProps = null)
        {
            Object = mprObject;
            Caption = GetCaption(mprObject);
            ObjectProperties = mprObject.Properties.FindAll(p => !p.IsPrimitive).ConvertAll(p => new MprObjectPropertyView(this, p));
            PrimitiveProperties = new List<MprProperty>();
            // The synthetic $ID and $Type entries come first, then the object's own primitive
            // properties, then any extra properties supplied by the caller.
            PrimitiveProperties.Add(new MprProperty("$ID", false, mprObject.ID));
            PrimitiveProperties.Add(new MprProperty("$Type", false, mprObject.Type));
            PrimitiveProperties.AddRange(mprObject.Properties.FindAll(p => p.IsPrimitive));

            if (extraProps != null)
            {
                PrimitiveProperties.AddRange(extraProps);
            }
        }

        public MprObject Object { get; private set; }

        [UsedImplicitly]
        public string Caption { get; private set; }

        public List<MprObjectPropertyView> ObjectProperties { get; private set; }
        public List<MprProperty> PrimitiveProperties { get; private set; }

        private static string GetCaption(MprObject mprObject)
        {
            // For example, type "Projects$Folder" named "Utils" gives "Folder 'Utils'". A type
            // without '$' gives an empty type part, and a null or empty name drops the quoted
            // part.
            var type = mprObject.Type.Contains('$') ? mprObject.Type.Split('$')[1] : "";
            var name = mprObject["Name"] == null ? "" : (string) mprObject["Name"];
            return type + (name == "" ? "" : " '" + name + "'");
        }
    }
}
