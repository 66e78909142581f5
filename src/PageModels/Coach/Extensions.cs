using System.Collections.Generic;
using System.Linq;
using RalriVio.Models.APIModel;

namespace RalriVio.PageModels.Coach
{
    internal static class Extensions
    {
        // Creates a new list of type T. Each item of the
        // cloned list will be a clone of the corresponding
        // list of the list it was cloned from. Note that T
        // is constrained to IListCloneable, so you know that every
        // item in the list will have a Clone method.
        public static List<T> Clone<T>(this List<T> listToClone) where T : IListCloneable<T>
        {
            // How deep each copy goes depends on each item's Clone. A null list makes Select
            // throw, and a null item throws when Clone is called on it.
            return listToClone.Select(item => item.Clone()).ToList();
        }
    }
}
