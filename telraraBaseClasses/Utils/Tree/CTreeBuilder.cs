/*
 * Turns a flat list of objects into a forest of CTreeItem nodes in two passes: first wrap each
 * non-null visible object in an item, then attach each item under its parent's item, or make it a
 * root when that parent is null, hidden or not in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace telrara.Utils.Tree
{
	public class CTreeBuilder
	{
		public virtual List<CTreeItem> createTree(List<Objects.IObject> objects)
		{
			List<CTreeItem> lResult = new List<CTreeItem>();
			if (objects == null || objects.Count == 0)
			{
				return lResult;
			}
			Dictionary<Objects.IObject, CTreeItem> lItems = new Dictionary<Objects.IObject, CTreeItem>(objects.Count);
			//add all items to dictionary
			for (int i = 0; i < objects.Count; i++)
			{
				Objects.IObject o = objects[i];
				if (o == null || !o.isVisible())
				{
					continue;
				}
				var item = new CTreeItem(o.ObviousName, o);
				// A duplicate object in the list makes Add throw, since the object is the key.
				lItems.Add(o, item);
			}
			//build tree
			for (int i = 0; i < objects.Count; i++)
			{
				Objects.IObject o = objects[i];
				if (o == null || !o.isVisible() || !lItems.TryGetValue(o, out CTreeItem item))
				{
					continue;
				}
				Objects.IObject parentObject = o.getParent();
				if (parentObject == null || !lItems.TryGetValue(parentObject, out CTreeItem parentItem))
				{
					lResult.Add(item); // no parent item -> this item is on top level
				}
				else
				{
					parentItem.addItem(item);
				}
			}

			return lResult;
		}
	}
}
