/*
 * Builds a new list whose items are each element's Clone() result.
 */
using System.Collections.Generic;
using System.Linq;

namespace welravo
{
    public static class ListExtension
    {
        public static List<T> CloneListContent<T>(this List<T> list) where T : class, System.ICloneable
            => list.Select(item => (T)item.Clone()).ToList();
    }
}
