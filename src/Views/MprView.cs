/*
 * Turns the flat unit dictionary of an MprInfo into a tree. Units are wrapped and sorted by ID,
 * and the unit that contains itself is taken as the root. TreeifyUnit then attaches children
 * recursively by ContainerID and removes each placed unit from a shared working list. The units
 * left in that list afterwards are kept as Orphans, meaning units that cannot be reached from the
 * root.
 */
using System.Collections.Generic;
using System.Linq;
using Zenranix.Modeler.Storage.Mpr;

namespace Zenranix.MprTool.Views
{
    public class MprView
    {
        private MprView(MprInfo mprInfo, MprUnitView root, List<MprUnitView> orphans)
        {
            MprInfo = mprInfo;
            Root = root;
            Orphans = orphans;
        }

        public MprInfo MprInfo { get; private set; }
        public MprUnitView Root { get; private set; }
        public List<MprUnitView> Orphans { get; private set; }

        public static MprView FromMprInfo(MprInfo mprInfo)
        {
            var unitViews = mprInfo
                .Units
                .Values
                .OrderBy(u => u.UnitID) // necessary for consistency between loads
                .Select(u => new MprUnitView(u))
                .ToList();

            // The root is the unit whose ContainerID equals its own UnitID; Find returns the first
            // such unit in ID order.
            var root = unitViews.Find(u => u.Unit.UnitID == u.Unit.ContainerID);

            TreeifyUnit(root, unitViews);
            return new MprView(mprInfo, root, unitViews);
        }

        // Orphans unit are unit with broken referentials
        // (if a parent unit is broken, the child unit is orphan)
        private static void TreeifyUnit(MprUnitView unitView, List<MprUnitView> unitViews)
        {
            // Removing the unit before the child lookup keeps the self-contained root from listing
            // itself as a child. Removing each placed unit is also what leaves only the
            // unreachable units behind as orphans.
            unitViews.Remove(unitView);
            var childUnits = unitViews.FindAll(u => u.Unit.ContainerID == unitView.Unit.UnitID);
            // Children are ordered before the recursion, and this order is the one the tree shows.
            unitView.ChildUnits = MprUnitViewOrder.Order(unitView, childUnits).ToList();
            foreach (var childUnit in unitView.ChildUnits)
            {
                TreeifyUnit(childUnit, unitViews);
            }
        }
    }
}
