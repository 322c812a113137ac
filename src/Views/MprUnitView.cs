/*
 * Wraps an MprUnit for the unit tree. It holds a caption read from the unit's raw JSON contents, a
 * ChildUnits list that MprView fills in, and a ContentsView that is built on first access. The
 * contents view appends unit-level metadata as extra primitive properties, so that metadata shows
 * beside the object's own properties.
 */
using System;
using System.Collections.Generic;
using Zenranix.Common;
using Zenranix.Modeler.Storage.Mpr;
using Newtonsoft.Json.Linq;

namespace Zenranix.MprTool.Views
{
    public class MprUnitView
    {
        public MprUnitView(MprUnit unit)
        {
            Unit = unit;
            ChildUnits = new List<MprUnitView>();
            Caption = GetCaption(unit);
        }

        public MprUnit Unit { get; private set; }
        public List<MprUnitView> ChildUnits { get; set; }
        [UsedImplicitly] public string Caption { get; private set; }

        private MprObjectView _contentsView;

        private static string GetCaption(MprUnit unit)
        {
            // Reads $Type and Name straight from the raw JSON, and a null token becomes an empty
            // string. Only a type with exactly one '$' yields a type part: "Projects$Folder" gives
            // "Folder", and "A$B$C" gives an empty string.
            var typeValue = ((JValue)unit.RawContents["$Type"])?.Value;
            var fullType = typeValue == null ? "" : Convert.ToString(typeValue);
            var split = fullType.Split('$');
            var type = split.Length == 2 ? split[1] : "";
            var nameValue = ((JValue)unit.RawContents["Name"])?.Value;
            var name = nameValue == null ? "" : Convert.ToString(nameValue);
            return type + (name == "" ? "" : " '" + name + "'");
        }

        public MprObjectView ContentsView
        {
            get
            {
                // The view is built once and cached, so the repeated type and property lookups in
                // MprUnitViewOrder reuse the same view instead of rebuilding it.
                if (this._contentsView == null)
                {
                    var extraProps = new List<MprProperty>();
                    // Unit-level fields are exposed under '$'-prefixed names and are placed after
                    // the contents' own primitive properties.
                    extraProps.Add(new MprProperty("$UnitID", false, Unit.UnitID));
                    extraProps.Add(new MprProperty("$TreeConflict", false, Unit.TreeConflict));
                    extraProps.Add(new MprProperty("$ContentsConflicts", false, Unit.ContentsConflicts));
                    extraProps.Add(new MprProperty("$ContentsHash", false, Unit.ContentsHash));
                    extraProps.Add(new MprProperty("$ContainmentName", false, Unit.ContainmentName));

                    this._contentsView = new MprObjectView(this.Unit.Contents, extraProps);
                }

                return this._contentsView;
            }
        }
    }
}
