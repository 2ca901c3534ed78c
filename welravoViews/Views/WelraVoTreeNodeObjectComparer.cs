/*
 * Orders tree items by their linked objects using WelraVoObjectComparer, with null items placed
 * first.
 */
using telrara.Objects;
using telrara.Utils.Tree;
using welravo.BaseClasses;
using System.Collections.Generic;

namespace welravo.Views
{
    public class WelraVoTreeNodeObjectComparer : IComparer<CTreeItem>
    {
        private readonly WelraVoObjectComparer objectComparer = new WelraVoObjectComparer();
        public int Compare(CTreeItem? x, CTreeItem? y)
        {
            // The same reference, including both items being null, counts as equal. A LinkedObject
            // that is not an IObject reaches the object comparer as null.
            if (x == y) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            return objectComparer.Compare(x.LinkedObject as IObject, y.LinkedObject as IObject);
        }
    }
}
