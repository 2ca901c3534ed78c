/*
 * Turns a set of (x, y, value) samples into one coloured Eyeshot entity that sits flat at a fixed
 * height and shows each value as a colour from the shared Legend. Points are collected first
 * through Add or AddRange, with the value stored as Z. UpdateEntities then discards any old
 * entity, builds a new one and adds it to the model. The "CalculationFast" parameter chooses
 * between a triangulated mesh and a plain point cloud. If triangulation yields no mesh, the point
 * cloud is used instead. Legend and colour changes reach an existing entity only as flags that its
 * next Compile reads.
 */
using telrara.Buses;
using telrara.Common;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot.Entities;
using telrara.Data;

namespace welravo.BaseClasses.Graphic
{
    public class CFieldPoints : IDisposable
    {
        /// <summary>
        /// Every vertex or point is drawn at this height; the real values travel separately as
        /// colour data.
        /// </summary>
        private const double FIELD_LEVEL_Z = 0.2;

        /// <summary>
        /// Treats two points as equal when X and Y match exactly, ignoring Z, so a location counts
        /// once whatever value it carries; the hash uses the same two coordinates to stay
        /// consistent with Equals.
        /// </summary>
        class CFieldPointsComparer : IEqualityComparer<Point3D>
        {
            public bool Equals(Point3D p1, Point3D p2)
            {
                return p1.X == p2.X && p1.Y == p2.Y;
            }

            public int GetHashCode(Point3D p)
            {
                return (p.X, p.Y).GetHashCode();
            }
        }

        private readonly CFieldPointsComparer FieldPointsComparer = new CFieldPointsComparer();

        public WelraVoLegend Legend { get; set; } = new WelraVoLegend();

        public List<Point3D> OuterLoop;

        private readonly List<Point3D> _list = new List<Point3D>();

        public CFieldPoints()
        { }

        /// <summary>
        /// Copies the point lists through CloneListContent, but the Legend is the same object as
        /// the source's, and no entity is copied, so the copy needs UpdateEntities before it is
        /// visible.
        /// </summary>
        public CFieldPoints(CFieldPoints source)
        {
            _list = source._list.CloneListContent();
            OuterLoop = source.OuterLoop?.CloneListContent();
            Legend = source.Legend;
        }
        
       
        public void Add(int x, int y, double value)
        {
            var point3D = new Point3D(x, y, value);
            _list.Add(point3D);
        }

        public void AddRange(IEnumerable<Point3D> items)
        {
            _list.AddRange(items);
        }
        
        public bool IsEmpty() => !_list.Any();

        /// <summary>
        /// Matches on X and Y only, so a point at an existing location with a different value still
        /// counts as contained.
        /// </summary>
        public bool Contains(Point3D item) => _list.Contains(item, FieldPointsComparer);

        /// <summary>
        /// Multiplies the stored Z values in place; an entity that is already built is not touched
        /// until the next UpdateEntities.
        /// </summary>
        public void Scale(double scale)
        {
            foreach (var point3D in _list)
                point3D.Z *= scale;
        }

        private Entity _entity = null;

        public bool Visible
        {
            get => _entity?.Visible ?? false;
            // The legend follows the requested visibility even when no entity exists yet.
            set
            {
                if (_entity != null && value != _entity.Visible)
                {
                    _entity.Visible = value;
                }

                if (Legend != null)
                    Legend.Visible = value;
            }
        }

        public void Dispose()
        {
            ClearEntity();
            _list.Clear();
        }

        void UpdateEntity_ByTriangulate()
        {
            // Fewer than three points cannot form a triangle, so _entity is left as it is.
            if (_list.Count < 3)
                return;

            Mesh baseMesh = null;

            // A null OuterLoop makes the lifted comparison false and falls to the unbounded smooth
            // triangulation.
            if (OuterLoop?.Count > 3)
            {
                // Closes the boundary by appending its first point unless the ends already
                // coincide within 0.01; the point is added to OuterLoop itself, so later rebuilds
                // find it closed.
                if (!Point2D.AreEqual(OuterLoop.First(), OuterLoop.Last(), 0.01))
                    OuterLoop.Add(OuterLoop.First());

                baseMesh = UtilityEx.Triangulate(OuterLoop, null, _list);
            }
            else
                baseMesh = UtilityEx.Triangulate(_list, Mesh.natureType.Smooth);

            if (baseMesh != null)
            {
                // Vertices that lie exactly on a boundary point (same X and Y) take that boundary
                // point's Z as their value.
                OuterLoop?.ForEach(olp =>
                {
                    var point= baseMesh.Vertices.FirstOrDefault(v => v.X == olp.X && v.Y == olp.Y);
                    if(point!=null)
                        point.Z = olp.Z;
                });

                // Values must be read before the next loop flattens every Z to FIELD_LEVEL_Z;
                // reading them afterwards would give 0.2 for every vertex.
                var values = baseMesh.Vertices.Select(v => v.Z).ToArray();
                foreach (var point in baseMesh.Vertices)
                    point.Z = FIELD_LEVEL_Z;

                var triangles = baseMesh.Triangles.Select(t => new RichTriangle(t.V1, t.V2, t.V3, t.V1, t.V2, t.V3)).ToArray();

                _entity = new WelraVoColorRGBMesh(baseMesh, Legend, values)
                {
                    Triangles = triangles,
                    EdgeStyle = Mesh.edgeStyleType.None,
                    LightWeight = true,                    
                    LineWeight = float.NaN,        
                };
            }
            else
            {
                UpdateEntity_ByPoints();
            }

            // A triangulated entity starts hidden; callers show it through Visible.
            if (_entity != null)
                _entity.Visible = false;
        }
             
        void UpdateEntity_ByPoints()
        {
            // Values are taken from Z before the points are rebuilt at FIELD_LEVEL_Z, keeping the
            // same order as _list so values[i] belongs to point i.
            var values = _list.Select(p=>p.Z).ToArray();
            var points = _list.ConvertAll<Point3D>(p => new PointRGB(p.X, p.Y, FIELD_LEVEL_Z,Color.Black));
            var pointCloud = new PointCloud(points,10);
            
            if (pointCloud != null)
            {      
                _entity = new WelraVoColorRGBPointCloud(pointCloud, Legend, values);
            }
        }

        /// <summary>
        /// Only sets a flag; the entity recomputes its colours in its next Compile.
        /// </summary>
        public void UpdateTextureCoordsBeforeNextDraw()
        {
            if (_entity is WelraVoColorRGBMesh mesh)
            {
                mesh.IsNeedUpdateTextureCoordsBeforeNextDraw = true;
            }
            else if (_entity is WelraVoColorRGBPointCloud pointCloud)
                pointCloud.IsNeedUpdatePointColorsBeforeNextDraw=true;
        }

        public Entity GetEntity() => _entity;

        void RecreateEntity()
        {
            ClearEntity();

            CreateEntity();

            AddToScene();
        }

        /// <summary>
        /// The mesh texture is released before the entity is removed; with no entity both calls are
        /// skipped and the field stays null.
        /// </summary>
        public void ClearEntity()
        {
            (_entity as WelraVoColorRGBMesh)?.Texture?.Dispose();
            _entity?.DisposeAndRemove();

            _entity = null;
        }

        void CreateEntity()
        {
            // The parameter defaults to false, so triangulation is used unless "CalculationFast"
            // is set true.
            if (!ParameterBus.getParameter<bool>("CalculationFast", false))
                UpdateEntity_ByTriangulate();
            else
                UpdateEntity_ByPoints();
        }

        public void UpdateEntities()
        {
            RecreateEntity();
        }

        public void UpdateLegend()
        {
            // Hands the legend to the entity and flags it so the next Compile recolours with it.
            if(_entity is WelraVoColorRGBMesh mesh)
            {
                mesh.IsNeedUpdateTextureCoordsBeforeNextDraw = true;
                mesh.UpdateLegend(Legend);
            }
            else if(_entity is WelraVoColorRGBPointCloud pointCloud)
            {
                pointCloud.IsNeedUpdatePointColorsBeforeNextDraw = true;
                pointCloud.UpdateLegend(Legend);
            }
        }

        private void AddToScene() => _entity?.AddToModel(Color.FromArgb(254, Color.White));
    }

    public static class CFieldPointsExtentions
    {
        /// <summary>
        /// True both for a null reference and for an instance holding no points.
        /// </summary>
        public static bool IsNullOrEmpty(this CFieldPoints me) => (me == null || me.IsEmpty());
    }
}
