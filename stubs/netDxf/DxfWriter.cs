// Stand-in for netDxf (the DXF writer behind DxfDocument.Save): writes an ASCII DXF file in the
// AutoCAD 2000 (AC1015) format with the sections HEADER, CLASSES, TABLES (VPORT, LTYPE, LAYER, STYLE,
// VIEW, UCS, APPID, DIMSTYLE, BLOCK_RECORD), BLOCKS (model and paper space), ENTITIES and OBJECTS
// (the group dictionary and GROUP objects). Entities: LINE, 3DFACE, LWPOLYLINE (with bulges), POLYLINE
// 3D with VERTEX/SEQEND, polyface POLYLINE for a mesh, HATCH. The file is in the code page $DWGCODEPAGE
// names (ANSI_1251, for the Russian names of layers and groups); other characters are written as \U+XXXX
// in text and as '_' in names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using netDxf.Entities;
using netDxf.Objects;
using netDxf.Tables;

namespace netDxf
{
	/// <summary>
	/// Only LINE, 3DFACE, LWPOLYLINE, 3D POLYLINE, polyface POLYLINE and HATCH records are
	/// produced, with fixed LTYPE, STYLE, VPORT, APPID and DIMSTYLE tables. netDxf, unlike this
	/// stub, also writes the linetypes, text styles and dimension styles a document holds, and many
	/// more entity kinds.
	/// </summary>
	internal sealed class DxfWriter
	{
		private const string NewLine = "\r\n";

		/// <summary>Code page of the file (ANSI_1251 in $DWGCODEPAGE).</summary>
		internal static readonly Encoding FileEncoding = Encoding.GetEncoding(1251);

		/// <summary>Vertex and face counts of a polyface mesh are 16-bit: larger meshes are split.</summary>
		private const int MaxPolyfaceCount = short.MaxValue;

		private readonly DxfDocument _doc;
		private readonly StringBuilder _out = new StringBuilder();
		private int _nextHandle = 1;

		// handles fixed before the sections are written (owners and reactors point at them)
		private readonly string _rootDictionary;
		private readonly string _groupDictionary;
		private readonly string _blockRecordTable;
		private readonly string _modelSpaceRecord;
		private readonly string _paperSpaceRecord;

		private readonly List<EntityObject> _entities;
		private readonly List<Layer> _layers = new List<Layer>();
		private readonly List<(Group Group, string Name, string Handle)> _groups = new List<(Group, string, string)>();
		private readonly Dictionary<EntityObject, List<string>> _reactors = new Dictionary<EntityObject, List<string>>();
		private readonly Dictionary<EntityObject, List<string>> _written = new Dictionary<EntityObject, List<string>>();

		private double _minX = double.MaxValue, _minY = double.MaxValue, _minZ = double.MaxValue;
		private double _maxX = double.MinValue, _maxY = double.MinValue, _maxZ = double.MinValue;

		public DxfWriter(DxfDocument doc)
		{
			_doc = doc;
			_rootDictionary = NewHandle();
			_groupDictionary = NewHandle();
			_blockRecordTable = NewHandle();
			_modelSpaceRecord = NewHandle();
			_paperSpaceRecord = NewHandle();

			_entities = doc.Entities.ToList();

			// layers: the document's, then those only the entities name
			foreach (var layer in doc.Layers)
				AddLayer(layer);
			foreach (var entity in _entities)
				AddLayer(entity.Layer);

			// groups with unique names; their handles are needed by the members' reactors
			var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (var group in doc.Groups)
			{
				var name = SafeName(group.Name, "GROUP");
				var unique = name;
				for (int i = 2; !names.Add(unique); i++)
					unique = name + "_" + i.ToString(CultureInfo.InvariantCulture);
				var handle = NewHandle();
				_groups.Add((group, unique, handle));
				foreach (var entity in group.Entities)
				{
					if (!_reactors.TryGetValue(entity, out var list))
						_reactors.Add(entity, list = new List<string>());
					if (!list.Contains(handle))
						list.Add(handle);
				}
			}

			foreach (var entity in _entities)
				AddToExtents(entity);
		}

		public string Write()
		{
			// everything after the header first: $HANDSEED must be the handle after the last one used
			WriteClasses();
			WriteTables();
			WriteBlocks();
			WriteEntities();
			WriteObjects();
			Code(0, "EOF");
			var body = _out.ToString();

			_out.Clear();
			WriteHeader();
			return _out.ToString() + body;
		}

		#region Sections

		private void WriteHeader()
		{
			BeginSection("HEADER");
			Variable("$ACADVER");
			Code(1, "AC1015");
			Variable("$DWGCODEPAGE");
			Code(3, "ANSI_1251");
			Variable("$INSBASE");
			Point(10, 0, 0, 0);
			GetExtents(out var min, out var max);
			Variable("$EXTMIN");
			Point(10, min[0], min[1], min[2]);
			Variable("$EXTMAX");
			Point(10, max[0], max[1], max[2]);
			Variable("$MEASUREMENT");
			Code(70, 1);
			Variable("$INSUNITS");
			Code(70, (int)_doc.DrawingVariables.InsUnits);
			Variable("$HANDSEED");
			Code(5, _nextHandle.ToString("X", CultureInfo.InvariantCulture));
			EndSection();
		}

		private void WriteClasses()
		{
			BeginSection("CLASSES");
			EndSection();
		}

		private void WriteTables()
		{
			BeginSection("TABLES");

			// VPORT: the active viewport shows the whole drawing
			var table = BeginTable("VPORT", 1);
			GetExtents(out var min, out var max);
			var width = Math.Max(max[0] - min[0], 1e-6);
			var height = Math.Max(max[1] - min[1], 1e-6);
			BeginRecord("VPORT", table, "AcDbViewportTableRecord");
			Code(2, "*Active");
			Code(70, 0);
			Code(10, 0.0); Code(20, 0.0);
			Code(11, 1.0); Code(21, 1.0);
			Code(12, (min[0] + max[0]) / 2); Code(22, (min[1] + max[1]) / 2);
			Code(13, 0.0); Code(23, 0.0);
			Code(14, 1.0); Code(24, 1.0);
			Code(15, 1.0); Code(25, 1.0);
			Code(16, 0.0); Code(26, 0.0); Code(36, 1.0);
			Code(17, 0.0); Code(27, 0.0); Code(37, 0.0);
			Code(40, Math.Max(height, width / 1.5) * 1.1);
			Code(41, 1.5);
			Code(42, 50.0);
			Code(43, 0.0); Code(44, 0.0);
			Code(50, 0.0); Code(51, 0.0);
			Code(71, 0); Code(72, 100); Code(73, 1); Code(74, 3);
			Code(75, 0); Code(76, 0); Code(77, 0); Code(78, 0);
			EndTable();

			table = BeginTable("LTYPE", 3);
			foreach (var (name, description) in new[] { ("ByBlock", ""), ("ByLayer", ""), ("Continuous", "Solid line") })
			{
				BeginRecord("LTYPE", table, "AcDbLinetypeTableRecord");
				Code(2, name);
				Code(70, 0);
				Code(3, description);
				Code(72, 65);
				Code(73, 0);
				Code(40, 0.0);
			}
			EndTable();

			table = BeginTable("LAYER", _layers.Count);
			foreach (var layer in _layers)
			{
				BeginRecord("LAYER", table, "AcDbLayerTableRecord");
				Code(2, SafeName(layer.Name, Layer.DefaultName));
				Code(70, 0);
				// Every layer record gets colour 7, linetype Continuous and the default lineweight
				// (-3) here, whatever the Layer holds. netDxf writes each layer's own colour,
				// linetype and lineweight.
				Code(62, 7);
				Code(6, "Continuous");
				Code(370, -3);
			}
			EndTable();

			table = BeginTable("STYLE", 1);
			BeginRecord("STYLE", table, "AcDbTextStyleTableRecord");
			Code(2, "Standard");
			Code(70, 0);
			Code(40, 0.0);
			Code(41, 1.0);
			Code(50, 0.0);
			Code(71, 0);
			Code(42, 2.5);
			Code(3, "txt");
			Code(4, "");
			EndTable();

			BeginTable("VIEW", 0);
			EndTable();
			BeginTable("UCS", 0);
			EndTable();

			table = BeginTable("APPID", 1);
			BeginRecord("APPID", table, "AcDbRegAppTableRecord");
			Code(2, "ACAD");
			Code(70, 0);
			EndTable();

			// DIMSTYLE: the table carries a subclass of its own, the record its handle in code 105
			table = NewHandle();
			Code(0, "TABLE");
			Code(2, "DIMSTYLE");
			Code(5, table);
			Code(330, "0");
			Code(100, "AcDbSymbolTable");
			Code(70, 1);
			Code(100, "AcDbDimStyleTable");
			Code(71, 0);
			Code(0, "DIMSTYLE");
			Code(105, NewHandle());
			Code(330, table);
			Code(100, "AcDbSymbolTableRecord");
			Code(100, "AcDbDimStyleTableRecord");
			Code(2, "Standard");
			Code(70, 0);
			EndTable();

			Code(0, "TABLE");
			Code(2, "BLOCK_RECORD");
			Code(5, _blockRecordTable);
			Code(330, "0");
			Code(100, "AcDbSymbolTable");
			Code(70, 2);
			foreach (var (handle, name) in new[] { (_modelSpaceRecord, "*Model_Space"), (_paperSpaceRecord, "*Paper_Space") })
			{
				Code(0, "BLOCK_RECORD");
				Code(5, handle);
				Code(330, _blockRecordTable);
				Code(100, "AcDbSymbolTableRecord");
				Code(100, "AcDbBlockTableRecord");
				Code(2, name);
			}
			EndTable();

			EndSection();
		}

		private void WriteBlocks()
		{
			BeginSection("BLOCKS");
			foreach (var (record, name, paper) in new[] { (_modelSpaceRecord, "*Model_Space", false), (_paperSpaceRecord, "*Paper_Space", true) })
			{
				Code(0, "BLOCK");
				Code(5, NewHandle());
				Code(330, record);
				Code(100, "AcDbEntity");
				if (paper)
					Code(67, 1);
				Code(8, Layer.DefaultName);
				Code(100, "AcDbBlockBegin");
				Code(2, name);
				Code(70, 0);
				Point(10, 0, 0, 0);
				Code(3, name);
				Code(1, "");
				Code(0, "ENDBLK");
				Code(5, NewHandle());
				Code(330, record);
				Code(100, "AcDbEntity");
				if (paper)
					Code(67, 1);
				Code(8, Layer.DefaultName);
				Code(100, "AcDbBlockEnd");
			}
			EndSection();
		}

		private void WriteEntities()
		{
			BeginSection("ENTITIES");
			foreach (var entity in _entities)
			{
				// An entity of any type not matched below is skipped without error in this stub.
				// netDxf writes every entity type it defines.
				switch (entity)
				{
					case Line line:
						WriteLine(line);
						break;
					case Face3D face:
						WriteFace(face);
						break;
					case Polyline2D polyline:
						WritePolyline2D(polyline);
						break;
					case Polyline3D polyline:
						WritePolyline3D(polyline);
						break;
					// A Mesh goes out here as one or more polyface POLYLINE entities, split by
					// WriteMesh. netDxf writes its Mesh class as a MESH (AcDbSubDMesh) entity.
					case Mesh mesh:
						WriteMesh(mesh);
						break;
					case Hatch hatch:
						WriteHatch(hatch);
						break;
				}
			}
			EndSection();
		}

		private void WriteObjects()
		{
			BeginSection("OBJECTS");
			Code(0, "DICTIONARY");
			Code(5, _rootDictionary);
			Code(330, "0");
			Code(100, "AcDbDictionary");
			Code(281, 1);
			Code(3, "ACAD_GROUP");
			Code(350, _groupDictionary);

			Code(0, "DICTIONARY");
			Code(5, _groupDictionary);
			Code(330, _rootDictionary);
			Code(100, "AcDbDictionary");
			Code(281, 1);
			// groups none of whose entities was written (empty ones) are left out
			var groups = _groups.Where(g => g.Group.Entities.Any(e => _written.ContainsKey(e))).ToList();
			foreach (var (_, name, handle) in groups)
			{
				Code(3, name);
				Code(350, handle);
			}

			foreach (var (group, _, handle) in groups)
			{
				Code(0, "GROUP");
				Code(5, handle);
				Code(102, "{ACAD_REACTORS");
				Code(330, _groupDictionary);
				Code(102, "}");
				Code(330, _groupDictionary);
				Code(100, "AcDbGroup");
				Code(300, "");
				Code(70, 0);
				Code(71, 1);
				foreach (var entity in group.Entities)
					if (_written.TryGetValue(entity, out var handles))
						foreach (var member in handles)
							Code(340, member);
			}
			EndSection();
		}

		#endregion

		#region Entities

		private void WriteLine(Line line)
		{
			BeginEntity("LINE", line, "AcDbLine");
			Point(10, line.StartPoint);
			Point(11, line.EndPoint);
		}

		private void WriteFace(Face3D face)
		{
			BeginEntity("3DFACE", face, "AcDbFace");
			Point(10, face.FirstVertex);
			Point(11, face.SecondVertex);
			Point(12, face.ThirdVertex);
			Point(13, face.FourthVertex);
			// The invisible-edge flags are always written as 0 here. netDxf writes the face's own
			// edge flags.
			Code(70, 0);
		}

		private void WritePolyline2D(Polyline2D polyline)
		{
			var vertexes = polyline.Vertexes.Where(v => v != null).ToList();
			if (vertexes.Count < 2)
				return;
			BeginEntity("LWPOLYLINE", polyline, "AcDbPolyline");
			Code(90, vertexes.Count);
			Code(70, polyline.IsClosed ? 1 : 0);
			Code(43, 0.0);
			foreach (var vertex in vertexes)
			{
				Code(10, vertex.Position.X);
				Code(20, vertex.Position.Y);
				if (vertex.Bulge != 0.0 && IsFinite(vertex.Bulge))
					Code(42, vertex.Bulge);
			}
		}

		private void WritePolyline3D(Polyline3D polyline)
		{
			if (polyline.Vertexes.Count < 2)
				return;
			var owner = BeginEntity("POLYLINE", polyline, "AcDb3dPolyline");
			Code(66, 1);
			Point(10, 0, 0, 0);
			Code(70, 8);
			foreach (var vertex in polyline.Vertexes)
			{
				BeginSubEntity("VERTEX", owner, polyline);
				Code(100, "AcDbVertex");
				Code(100, "AcDb3dPolylineVertex");
				Point(10, vertex);
				Code(70, 32);
			}
			WriteSeqEnd(owner, polyline);
		}

		/// <summary>
		/// A mesh as polyface meshes: faces of 3 or 4 vertices as they are, larger faces as triangle fans,
		/// faces with fewer than 3 valid vertices left out; split where the 16-bit counts would overflow.
		/// </summary>
		private void WriteMesh(Mesh mesh)
		{
			var faces = new List<int[]>();
			foreach (var face in mesh.Faces)
			{
				if (face == null)
					continue;
				var indexes = face.Where(i => i >= 0 && i < mesh.Vertexes.Count).ToArray();
				if (indexes.Length < 3)
					continue;
				if (indexes.Length <= 4)
					faces.Add(indexes);
				else
					for (int i = 1; i + 1 < indexes.Length; i++)
						faces.Add(new[] { indexes[0], indexes[i], indexes[i + 1] });
			}

			var chunkFaces = new List<int[]>();
			var chunkVertexes = new List<int>();
			var chunkMap = new Dictionary<int, int>();
			foreach (var face in faces)
			{
				int newVertexes = face.Distinct().Count(i => !chunkMap.ContainsKey(i));
				if (chunkFaces.Count + 1 > MaxPolyfaceCount || chunkVertexes.Count + newVertexes > MaxPolyfaceCount)
				{
					WritePolyface(mesh, chunkVertexes, chunkFaces);
					chunkFaces.Clear();
					chunkVertexes.Clear();
					chunkMap.Clear();
				}
				var local = new int[face.Length];
				for (int i = 0; i < face.Length; i++)
				{
					if (!chunkMap.TryGetValue(face[i], out var index))
					{
						chunkVertexes.Add(face[i]);
						index = chunkVertexes.Count; // 1-based
						chunkMap.Add(face[i], index);
					}
					local[i] = index;
				}
				chunkFaces.Add(local);
			}
			if (chunkFaces.Count > 0)
				WritePolyface(mesh, chunkVertexes, chunkFaces);
		}

		private void WritePolyface(Mesh mesh, List<int> vertexes, List<int[]> faces)
		{
			var owner = BeginEntity("POLYLINE", mesh, "AcDbPolyFaceMesh");
			Code(66, 1);
			Point(10, 0, 0, 0);
			Code(70, 64);
			Code(71, vertexes.Count);
			Code(72, faces.Count);
			foreach (var index in vertexes)
			{
				BeginSubEntity("VERTEX", owner, mesh);
				Code(100, "AcDbVertex");
				Code(100, "AcDbPolyFaceMeshVertex");
				Point(10, mesh.Vertexes[index]);
				Code(70, 192);
			}
			foreach (var face in faces)
			{
				BeginSubEntity("VERTEX", owner, mesh);
				Code(100, "AcDbFaceRecord");
				Point(10, 0, 0, 0);
				Code(70, 128);
				for (int i = 0; i < face.Length; i++)
					Code(71 + i, face[i]);
			}
			WriteSeqEnd(owner, mesh);
		}

		/// <summary>A hatch with polyline loops (one per outline of each boundary path), the pattern written scaled and rotated.</summary>
		private void WriteHatch(Hatch hatch)
		{
			var loops = new List<List<Polyline2DVertex>>();
			foreach (var path in hatch.BoundaryPaths)
			{
				if (path == null)
					continue;
				foreach (var edge in path.Edges)
				{
					List<Polyline2DVertex> loop;
					switch (edge)
					{
						case Polyline2D polyline:
							loop = polyline.Vertexes.Where(v => v != null).ToList();
							break;
						case Line line:
							loop = new List<Polyline2DVertex>
							{
								new Polyline2DVertex(line.StartPoint.X, line.StartPoint.Y),
								new Polyline2DVertex(line.EndPoint.X, line.EndPoint.Y),
							};
							break;
						default:
							continue;
					}
					// a loop is closed by itself: a repeated first vertex at the end is dropped
					if (loop.Count > 2 && SamePoint(loop[0].Position, loop[loop.Count - 1].Position))
						loop.RemoveAt(loop.Count - 1);
					if (loop.Count >= 2)
						loops.Add(loop);
				}
			}
			if (loops.Count == 0)
				return;

			var pattern = hatch.Pattern;
			BeginEntity("HATCH", hatch, "AcDbHatch");
			Point(10, 0, 0, 0);
			Point(210, 0, 0, 1);
			Code(2, SafeText(pattern.Name));
			Code(70, 0);
			Code(71, 0);
			Code(91, loops.Count);
			foreach (var loop in loops)
			{
				bool hasBulge = loop.Any(v => v.Bulge != 0.0 && IsFinite(v.Bulge));
				Code(92, 2);
				Code(72, hasBulge ? 1 : 0);
				Code(73, 1);
				Code(93, loop.Count);
				foreach (var vertex in loop)
				{
					Code(10, vertex.Position.X);
					Code(20, vertex.Position.Y);
					if (hasBulge)
						Code(42, IsFinite(vertex.Bulge) ? vertex.Bulge : 0.0);
				}
				Code(97, 0);
			}
			Code(75, 0);
			Code(76, 1);
			Code(52, pattern.Angle);
			Code(41, pattern.Scale);
			Code(77, 0);
			Code(78, pattern.LineDefinitions.Count);
			var patternAngle = pattern.Angle * Math.PI / 180.0;
			foreach (var definition in pattern.LineDefinitions)
			{
				var angle = definition.Angle + pattern.Angle;
				var lineAngle = angle * Math.PI / 180.0;
				Rotate(definition.Origin.X, definition.Origin.Y, patternAngle, out var baseX, out var baseY);
				Rotate(definition.Delta.X, definition.Delta.Y, lineAngle, out var offsetX, out var offsetY);
				Code(53, angle);
				Code(43, baseX * pattern.Scale);
				Code(44, baseY * pattern.Scale);
				Code(45, offsetX * pattern.Scale);
				Code(46, offsetY * pattern.Scale);
				Code(79, definition.DashPattern.Count);
				foreach (var dash in definition.DashPattern)
					Code(49, dash * pattern.Scale);
			}
			Code(98, 1);
			Code(10, loops[0][0].Position.X);
			Code(20, loops[0][0].Position.Y);
		}

		/// <summary>Entity head: type, handle, group reactors, owner (model space), layer, colour, subclass. Returns the handle.</summary>
		private string BeginEntity(string type, EntityObject entity, string subclass)
		{
			var handle = NewHandle();
			if (!_written.TryGetValue(entity, out var handles))
				_written.Add(entity, handles = new List<string>());
			handles.Add(handle);

			Code(0, type);
			Code(5, handle);
			if (_reactors.TryGetValue(entity, out var groups))
			{
				Code(102, "{ACAD_REACTORS");
				foreach (var group in groups)
					Code(330, group);
				Code(102, "}");
			}
			Code(330, _modelSpaceRecord);
			Code(100, "AcDbEntity");
			Code(8, LayerName(entity));
			WriteColor(entity);
			Code(100, subclass);
			return handle;
		}

		private void BeginSubEntity(string type, string owner, EntityObject entity)
		{
			Code(0, type);
			Code(5, NewHandle());
			Code(330, owner);
			Code(100, "AcDbEntity");
			Code(8, LayerName(entity));
			WriteColor(entity);
		}

		private void WriteSeqEnd(string owner, EntityObject entity)
		{
			Code(0, "SEQEND");
			Code(5, NewHandle());
			Code(330, owner);
			Code(100, "AcDbEntity");
			Code(8, LayerName(entity));
		}

		private void WriteColor(EntityObject entity)
		{
			var index = entity.Color.Index;
			if (index != 256)
				Code(62, index);
		}

		#endregion

		#region Tables helpers

		private string BeginTable(string name, int count)
		{
			var handle = NewHandle();
			Code(0, "TABLE");
			Code(2, name);
			Code(5, handle);
			Code(330, "0");
			Code(100, "AcDbSymbolTable");
			Code(70, count);
			return handle;
		}

		private void EndTable() => Code(0, "ENDTAB");

		private void BeginRecord(string type, string table, string subclass)
		{
			Code(0, type);
			Code(5, NewHandle());
			Code(330, table);
			Code(100, "AcDbSymbolTableRecord");
			Code(100, subclass);
		}

		private void AddLayer(Layer layer)
		{
			if (layer == null)
				return;
			var name = SafeName(layer.Name, Layer.DefaultName);
			if (_layers.Any(l => string.Equals(SafeName(l.Name, Layer.DefaultName), name, StringComparison.OrdinalIgnoreCase)))
				return;
			_layers.Add(layer);
		}

		private static string LayerName(EntityObject entity) => SafeName(entity.Layer?.Name, Layer.DefaultName);

		#endregion

		#region Extents

		private void AddToExtents(EntityObject entity)
		{
			switch (entity)
			{
				case Line line:
					AddToExtents(line.StartPoint);
					AddToExtents(line.EndPoint);
					break;
				case Face3D face:
					AddToExtents(face.FirstVertex);
					AddToExtents(face.SecondVertex);
					AddToExtents(face.ThirdVertex);
					AddToExtents(face.FourthVertex);
					break;
				case Polyline2D polyline:
					foreach (var vertex in polyline.Vertexes.Where(v => v != null))
						AddToExtents(new Vector3(vertex.Position.X, vertex.Position.Y, 0));
					break;
				case Polyline3D polyline:
					foreach (var vertex in polyline.Vertexes)
						AddToExtents(vertex);
					break;
				case Mesh mesh:
					foreach (var vertex in mesh.Vertexes)
						AddToExtents(vertex);
					break;
				case Hatch hatch:
					foreach (var path in hatch.BoundaryPaths.Where(p => p != null))
						foreach (var edge in path.Edges)
							AddToExtents(edge);
					break;
			}
		}

		private void AddToExtents(Vector3 p)
		{
			if (!IsFinite(p.X) || !IsFinite(p.Y) || !IsFinite(p.Z))
				return;
			_minX = Math.Min(_minX, p.X); _maxX = Math.Max(_maxX, p.X);
			_minY = Math.Min(_minY, p.Y); _maxY = Math.Max(_maxY, p.Y);
			_minZ = Math.Min(_minZ, p.Z); _maxZ = Math.Max(_maxZ, p.Z);
		}

		private void GetExtents(out double[] min, out double[] max)
		{
			if (_minX > _maxX)
			{
				min = new[] { 0.0, 0.0, 0.0 };
				max = new[] { 0.0, 0.0, 0.0 };
				return;
			}
			min = new[] { _minX, _minY, _minZ };
			max = new[] { _maxX, _maxY, _maxZ };
		}

		#endregion

		#region Low level

		private string NewHandle() => (_nextHandle++).ToString("X", CultureInfo.InvariantCulture);

		private void BeginSection(string name)
		{
			Code(0, "SECTION");
			Code(2, name);
		}

		private void EndSection() => Code(0, "ENDSEC");

		private void Variable(string name) => Code(9, name);

		private void Code(int code, string value)
		{
			_out.Append(code.ToString(CultureInfo.InvariantCulture).PadLeft(3)).Append(NewLine);
			_out.Append(SafeText(value)).Append(NewLine);
		}

		private void Code(int code, int value) => Code(code, value.ToString(CultureInfo.InvariantCulture));

		private void Code(int code, double value) => Code(code, Number(value));

		private void Point(int code, Vector3 p) => Point(code, p.X, p.Y, p.Z);

		private void Point(int code, double x, double y, double z)
		{
			Code(code, x);
			Code(code + 10, y);
			Code(code + 20, z);
		}

		private static string Number(double value)
		{
			if (!IsFinite(value))
				value = 0.0;
			return value.ToString("0.0##############", CultureInfo.InvariantCulture);
		}

		private static bool IsFinite(double value) => !double.IsNaN(value) && !double.IsInfinity(value);

		private static bool SamePoint(Vector2 a, Vector2 b) => Math.Abs(a.X - b.X) < 1e-9 && Math.Abs(a.Y - b.Y) < 1e-9;

		private static void Rotate(double x, double y, double angle, out double rx, out double ry)
		{
			var cos = Math.Cos(angle);
			var sin = Math.Sin(angle);
			rx = x * cos - y * sin;
			ry = x * sin + y * cos;
		}

		/// <summary>Text on one line; characters outside the file's code page as \U+XXXX (as AutoCAD writes them).</summary>
		private static string SafeText(string text)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;
			var sb = new StringBuilder(text.Length);
			foreach (var c in text)
			{
				if (c == '\r' || c == '\n' || c == '\t')
					sb.Append(' ');
				else if (c < 32 || char.IsSurrogate(c))
					sb.Append('_');
				else if (c < 127 || IsInCodePage(c))
					sb.Append(c);
				else
					sb.Append("\\U+").Append(((int)c).ToString("X4", CultureInfo.InvariantCulture));
			}
			return sb.ToString();
		}

		/// <summary>A valid table or dictionary name: characters DXF forbids in names, and those outside the code page, become '_'.</summary>
		private static string SafeName(string name, string fallback)
		{
			if (string.IsNullOrWhiteSpace(name))
				return fallback;
			var sb = new StringBuilder(name.Length);
			foreach (var c in name.Trim())
				sb.Append("<>/\\\":;?*|=`,".IndexOf(c) >= 0 || c < 32 || char.IsSurrogate(c) || (c >= 127 && !IsInCodePage(c)) ? '_' : c);
			return sb.ToString();
		}

		private static readonly Dictionary<char, bool> CodePageChars = new Dictionary<char, bool>();

		private static bool IsInCodePage(char c)
		{
			lock (CodePageChars)
			{
				if (!CodePageChars.TryGetValue(c, out var result))
				{
					var s = c.ToString();
					result = FileEncoding.GetString(FileEncoding.GetBytes(s)) == s;
					CodePageChars.Add(c, result);
				}
				return result;
			}
		}

		#endregion
	}
}
