// Stand-in for netDxf.DxfDocument: a drawing that collects layers, entities and groups and saves them
// as an ASCII DXF file in code page 1251 (see DxfWriter).
using System;
using System.IO;
using netDxf.Collections;
using netDxf.Header;

namespace netDxf
{
	/// <summary>A DXF drawing.</summary>
	public class DxfDocument
	{
		public DxfDocument()
		{
			Entities = new EntityObjectCollection();
			Groups = new GroupCollection(Entities);
			Layers = new LayerCollection();
		}

		public HeaderVariables DrawingVariables { get; } = new HeaderVariables();

		public EntityObjectCollection Entities { get; }

		/// <summary>Groups; adding one adds its entities to <see cref="Entities"/>.</summary>
		public GroupCollection Groups { get; }

		public LayerCollection Layers { get; }

		/// <summary>
		/// Writes the drawing to <paramref name="file"/> (ASCII DXF, AutoCAD 2000 format) and returns true.
		/// An I/O error is thrown to the caller, so that a failed export is not taken for a written file.
		/// </summary>
		public bool Save(string file)
		{
			if (string.IsNullOrEmpty(file))
				throw new ArgumentNullException(nameof(file));
			// Always AC1015 here; netDxf writes the version DrawingVariables.AcadVer names.
			var text = new DxfWriter(this).Write();
			File.WriteAllText(file, text, DxfWriter.FileEncoding);
			return true;
		}
	}
}
