// Stand-in for netDxf.Collections: the entity, group and layer collections of a DXF document.
using System;
using System.Collections;
using System.Collections.Generic;
using netDxf.Entities;
using netDxf.Objects;
using netDxf.Tables;

namespace netDxf.Collections
{
	/// <summary>The entities of a document, in the order added (each entity once).</summary>
	public class EntityObjectCollection : IEnumerable<EntityObject>
	{
		private readonly List<EntityObject> _items = new List<EntityObject>();
		private readonly HashSet<EntityObject> _set = new HashSet<EntityObject>();

		public void Add(EntityObject entity)
		{
			if (entity == null)
				throw new ArgumentNullException(nameof(entity));
			if (_set.Add(entity))
				_items.Add(entity);
		}

		public void Add(IEnumerable<EntityObject> entities)
		{
			if (entities == null)
				throw new ArgumentNullException(nameof(entities));
			foreach (var entity in entities)
				Add(entity);
		}

		public IEnumerator<EntityObject> GetEnumerator() => _items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>The groups of a document.</summary>
	public class GroupCollection : IEnumerable<Group>
	{
		private readonly List<Group> _items = new List<Group>();
		private readonly EntityObjectCollection _entities;

		internal GroupCollection(EntityObjectCollection entities)
		{
			_entities = entities;
		}

		/// <summary>Adds the group and its entities to the document.</summary>
		public void Add(Group group)
		{
			if (group == null)
				throw new ArgumentNullException(nameof(group));
			if (_items.Contains(group))
				return;
			_items.Add(group);
			foreach (var entity in group.Entities)
				_entities.Add(entity);
		}

		public IEnumerator<Group> GetEnumerator() => _items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>The layers of a document; layer "0" is always there.</summary>
	public class LayerCollection : IEnumerable<Layer>
	{
		private readonly List<Layer> _items = new List<Layer>();

		internal LayerCollection()
		{
			_items.Add(new Layer(Layer.DefaultName));
		}

		/// <summary>Adds a layer; a layer whose name is already there (case-insensitive, as in DXF) is not added twice.</summary>
		public Layer Add(Layer layer)
		{
			if (layer == null)
				throw new ArgumentNullException(nameof(layer));
			var existing = Find(layer.Name);
			if (existing != null)
				return existing;
			_items.Add(layer);
			return layer;
		}

		internal Layer Find(string name)
		{
			foreach (var item in _items)
				if (string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase))
					return item;
			return null;
		}

		public IEnumerator<Layer> GetEnumerator() => _items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
