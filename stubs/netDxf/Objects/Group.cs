// Stand-in for netDxf.Objects.Group: a named group of entities (DXF GROUP object).
using System;
using System.Collections.Generic;
using netDxf.Entities;

namespace netDxf.Objects
{
	/// <summary>A named group of entities. Adding it to a document adds its entities too.</summary>
	public class Group
	{
		public Group(string name, IEnumerable<EntityObject> entities)
		{
			Name = name ?? throw new ArgumentNullException(nameof(name));
			Entities = new List<EntityObject>();
			if (entities != null)
				foreach (var entity in entities)
					if (entity != null)
						Entities.Add(entity);
		}

		public string Name { get; }

		public List<EntityObject> Entities { get; }

		public override string ToString() => Name;
	}
}
