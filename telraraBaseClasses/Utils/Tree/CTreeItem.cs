/*
 * A tree node holding a header, a linked object and an ordered child list; addItem ignores null,
 * the node itself and repeats, while getItems returns the live list, not a copy, so callers can
 * change children directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace telrara.Utils.Tree
{
	public class CTreeItem
	{
		private readonly List<CTreeItem> _childItems = new List<CTreeItem>();

		private string _header;
		private object _linkedObject;

		public CTreeItem()
		{
		}

		public CTreeItem(string header, object linkedObject)
		{
			_header = header;
			_linkedObject = linkedObject;
		}

		public void addItem(CTreeItem item)
		{
			if (item == null)
			{
				return;
			}
			if (item == this)
			{
				return;
			}
			if (_childItems.Contains(item))
			{
				return;
			}
			_childItems.Add(item);
		}

		public List<CTreeItem> getItems()
		{
			return _childItems;
		}

		public string Header
		{
			get { return _header; }
			set { _header = value; }
		}

		public object LinkedObject
		{
			get { return _linkedObject; }
			set { _linkedObject = value; }
		}
	}
}
