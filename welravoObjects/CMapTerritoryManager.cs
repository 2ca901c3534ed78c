/*
 * Holds the map territories under the factory; it cannot be deleted by the user and its name is
 * hidden. When a child is added, a child without an order gets the next free one. After it is
 * parented, the manager sorts itself ahead of its siblings. UpdateMapTerritoryZ rebuilds every
 * graphic child.
 */
using telrara.Objects;
using welravo.BaseClasses;
using welravo.Properties;
using System;

namespace welravo.Objects;

public class CMapTerritoryManager : CObject, IMapTerritoryManager
{
    #region IObject

    public override void initialize()
    {
        base.initialize();
        setCanBeDeletedByUser(false);
        getProperty("Name").IsVisible = false;
        IsNameIndexEnabled = false;
    }

    protected override void afterAddChild(IObject child)
    {
        base.afterAddChild(child);

        // Подстраиваем порядок отображения
        int imax = -1;
        // For example, with children at orders 0, 1 and 3, imax is 3 and a new child at -1 gets 4;
        // with no ordered children it gets 0.
        foreach (IOrderedObject orderChild in GetAllChildsCast<IOrderedObject>())
            imax = Math.Max(imax, orderChild.Order);
        // А вновь добавленным ставим какой есть свободный
        if (child is IOrderedObject o && o.Order == -1) o.Order = imax + 1;
    }

    public override void afterSetParent()
    {
        base.afterSetParent();
        // The comparison places every IMapTerritoryManager before the other siblings and leaves
        // the rest in an order the comparer treats as equal.
        getParent().sortChild((x, y) =>
        {
            if (x is IMapTerritoryManager) return y is IMapTerritoryManager ? 0 : -1;
            if (y is IMapTerritoryManager) return 1;
            return 0;
        });
    }

    public void UpdateMapTerritoryZ()
    {
        GetAllChildsCast<IGraphicObject>().ForEach(o => o.UpdateEntities());
    }

    #endregion

    #region IObjectInitialize

    public override string getDefaultName()
    {
        return Resources.MapTerritory;
    }

    #endregion

    #region IImagedObject

    public string ImageName => "globus.png";

    #endregion

    #region IObject

    public override IObject castToParent(IObject obj)
    {
        return obj?.getObject<CFactory>();
    }

    /// <summary>
    /// The order is fixed at -2, and the setter ignores any value given to it.
    /// </summary>
    public int Order { get => -2; set { } }

    #endregion
}
