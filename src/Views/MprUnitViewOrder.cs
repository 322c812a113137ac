/*
 * Orders a unit's children according to the contents type of the parent. Under a project,
 * non-module children keep their incoming order and come first, followed by App Store modules by
 * name and then other modules by NewSortIndex. Under a module, domain models come first, then
 * module security, then the remaining units in folder order. Under a folder, subfolders are listed
 * by name before the other units, which are also listed by name. Children of any other parent pass
 * through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

namespace Zenranix.MprTool.Views
{
    public static class MprUnitViewOrder
    {
        private const string PROJECT = "Projects$Project";
        private const string MODULE = "Projects$ModuleImpl";
        private const string FOLDER = "Projects$Folder";
        private const string DOMAIN_MODEL = "DomainModels$DomainModel";
        private const string MODULE_SECURITY = "Security$ModuleSecurity";

        public static IEnumerable<MprUnitView> Order(MprUnitView parent, IEnumerable<MprUnitView> children)
        {
            switch (parent.ObjectType())
            {
                case PROJECT: return OrderProjectChildren(children);
                case MODULE: return OrderModuleChildren(children);
                case FOLDER: return OrderFolder(children);
                default: return children;
            }
        }

        private static IEnumerable<MprUnitView> OrderProjectChildren(IEnumerable<MprUnitView> children)
        {
            // MoreLinq's Partition returns the matching elements first and the non-matching
            // elements second.
            var (modules, rest) = children.Partition(child => child.ObjectType() == MODULE);
            // Only an explicit true counts as an App Store module; a missing property or a null
            // value puts the module with the others.
            var (appStoreModules, ourModules) = modules.Partition(child => child.PrimitiveProperty<bool?>("FromAppStore") == true);
            return rest.Concat(OrderByName(appStoreModules)).Concat(OrderByNewSortIndex(ourModules));
        }

        private static IEnumerable<MprUnitView> OrderModuleChildren(IEnumerable<MprUnitView> children)
        {
            var (domainModels, rest1) = children.Partition(child => child.ObjectType() == DOMAIN_MODEL);
            var (moduleSecurity, rest2) = rest1.Partition(child => child.ObjectType() == MODULE_SECURITY);
            // For example, [Folder B, Page X, DomainModel, Folder A] becomes DomainModel, Folder
            // A, Folder B, Page X.
            return domainModels.Concat(moduleSecurity).Concat(OrderFolder(rest2));
        }

        private static IEnumerable<MprUnitView> OrderFolder(IEnumerable<MprUnitView> children)
        {
            var (folders, rest) = children.Partition(child => child.ObjectType() == FOLDER);
            return OrderByName(folders).Concat(OrderByName(rest));
        }

        private static IEnumerable<MprUnitView> OrderByName(IEnumerable<MprUnitView> children)
        {
            // OrderBy is stable and uses the default string comparer, and null names sort ahead of
            // all other names.
            return children.OrderBy(child => child.PrimitiveProperty<string>("Name"));
        }

        private static IEnumerable<MprUnitView> OrderByNewSortIndex(IEnumerable<MprUnitView> children)
        {
            return children.OrderBy(child => child.PrimitiveProperty<double>("NewSortIndex"));
        }

        private static string ObjectType(this MprUnitView view)
        {
            return view.ContentsView.Object.Type;
        }

        private static T PrimitiveProperty<T>(this MprUnitView view, string name)
        {
            // Takes the first primitive property with exactly this name and casts its value to T;
            // a missing property gives null before the cast.
            return (T) view.ContentsView.PrimitiveProperties.FirstOrDefault(p => p.Name == name)?.Value;
        }
    }
}
