/*
 * Sorts objects in a fixed order, using one shared instance from GetInstance. Null sorts first.
 * Two territory objects sort by kind, then by name. Two sections sort by name. Ordered objects
 * come before unordered ones, and two ordered objects sort by Order, then by name.
 */
using telrara.Common;
using telrara.Objects;
using welravo.BaseClasses.Protection;
using System;
using System.Collections.Generic;

namespace welravo.BaseClasses
{
    public class WelraVoObjectComparer : IComparer<IObject>
    {
        private static readonly WelraVoObjectComparer _instance = new WelraVoObjectComparer();

        public static WelraVoObjectComparer GetInstance() => _instance;

        readonly AlphanumericStringComparer _alphanumericStringComparer = new AlphanumericStringComparer();

        public int Compare(IObject x, IObject y)
        {
            if (x == y)
                return 0;
            else if (x == null)
                return -1;
            else if (y == null)
                return 1;

            // Mixing a territory object with another kind skips this branch and is decided by the
            // ordered-object checks below.
            if (IsTerritoryObject(x) && IsTerritoryObject(y))
                return CompareTerritoryObjects(x, y);

            else if (x is ISection && y is ISection)
                return _alphanumericStringComparer.Compare(x.Name, y.Name);

            else if (x is IOrderedObject && !(y is IOrderedObject))
            {
                return -1;
            }
            else if (!(x is IOrderedObject) && y is IOrderedObject)
            {
                return 1;
            }
            else if (!(x is IOrderedObject) || !(y is IOrderedObject))
                return 0;

            if (((IOrderedObject)x).Order == ((IOrderedObject)y).Order)
                return _alphanumericStringComparer.Compare(x.Name, y.Name);

            return ((IOrderedObject)x).Order.CompareTo(((IOrderedObject)y).Order);
        }

        bool IsTerritoryObject(IObject obj) => obj is IBuilding || obj is ITank || obj is IPiller || obj is ISparkProtector;

        int CompareTerritoryObjects(IObject x, IObject y)
        {
            // Only the relative order of the codes matters. Example: a tank (1) against a building
            // (0) gives a positive result, so buildings come first.
            var xcode = x is IBuilding ? 0 : x is ITank ? 1 : x is IPiller ? 3 : 4;
            var ycode = y is IBuilding ? 0 : y is ITank ? 1 : y is IPiller ? 3 : 4;

            int diff = xcode.CompareTo(ycode);
            if (diff == 0)
                diff = _alphanumericStringComparer.Compare(x.Name, y.Name);

            return diff;
        }
    }
}
