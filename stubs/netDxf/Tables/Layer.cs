// Stand-in for netDxf.Tables.Layer: a named layer of the LAYER table.
using System;

namespace netDxf.Tables
{
	/// <summary>A layer.</summary>
	public class Layer
	{
		public const string DefaultName = "0";

		public Layer(string name)
		{
			// Only null or empty names are rejected here; netDxf also rejects names that contain
			// invalid characters.
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException(nameof(name));
			Name = name;
		}

		public string Name { get; }

		public override string ToString() => Name;
	}
}
