using System.Collections.Generic;
using System.Reflection;
using telrara.Objects;
using welravo.Objects;
using Xunit;

namespace WelraVo.Tests.Objects
{
    /// <summary>
    /// Место подложки карты среди объектов своего родителя
    /// </summary>
    public class MapTerritoryManagerTests
    {
        private class Node : CObject
        {
            public override string getDefaultName() => "Node";
        }

        // initialize() строит свойства с типами WPF: под Mono объекту дается только список детей
        private static T Bare<T>(T obj) where T : CObject
        {
            // Sets the private _childs field by name; the field name has to match CObject.
            typeof(CObject).GetField("_childs", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(obj, new List<IObject>());
            return obj;
        }

        [Fact]
        public void MapTerritoryManagerStandsFirstAmongItsSiblings()
        {
            var parent = Bare(new Node());
            var sibling = Bare(new Node());
            sibling.setParent(parent);
            var manager = Bare(new CMapTerritoryManager());

            // The manager joins after the sibling yet must end up first in the child list.
            manager.setParent(parent);

            Assert.Equal(new IObject[] { manager, sibling }, parent.getChildsCast<IObject>());
        }
    }
}
