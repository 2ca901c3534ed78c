/*
 * Rescales a polyline so its path length matches the value of its "L" property. The target is the
 * query's "Object", or the cursor object if none is given. It must be a graphic polyline with at
 * least two vertices, otherwise nothing happens. Every vertex is scaled about the first vertex,
 * and the "IsZ=0" flag makes length use only X and Y and leaves Z unscaled.
 */
using System.Collections.Generic;
using System.Linq;
using telrara.Executors;
using telrara.Objects;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.Executors;

namespace welravo.Executors
{
    public class ChangePolylineLengthExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)Info.WelraVoQueryCode.CHANGE_POLYLINE_LENGTH);
        }

        /// <summary>
        /// This is per-call state, set at the start of each execute before GetLength reads it, so
        /// both use the same mode.
        /// </summary>
        private bool IsZ0;

        public override void execute(IQuery query)
        {
            if (query == null)
                return;
            IsZ0 = query.getParameter("IsZ=0", false);
            IObject obj = query.getParameter("Object", _model.Cursor.Object);
            if (obj is null)
                return;

            IGraphicObject graphic = obj as IGraphicObject;
            if (graphic is null)
                return;

            IProperty lengthProperty = obj.getProperty("L");
            if (lengthProperty is null)
                return;

            IPolylineObject polyline = obj as IPolylineObject;
            if (polyline == null)
                return;

            if (polyline.Vertices == null || polyline.Vertices.Count < 2)
                return;

            double vertLength = GetLength(polyline.Vertices);

            var newLength = (double)lengthProperty.getValueAsObject();
            // Example: a path measuring 5 with L = 10 gives a factor of 2, so each vertex moves to
            // twice its distance from vertex 0. If all vertices coincide, vertLength is 0 and
            // double division gives infinity or NaN instead of throwing.
            var scaleFactor = newLength / vertLength;
            // Scaling about Vertices[0] keeps the first vertex fixed. In XY-only mode the Z factor
            // is 1, so heights stay unchanged.
            var scaling = new Scaling(polyline.Vertices[0], scaleFactor, scaleFactor, IsZ0 ? 1 : scaleFactor);
            for (int i = 0; i < polyline.Vertices.Count; i++)
            {
                polyline.Vertices[i] = scaling * polyline.Vertices[i];
            }

            // Vertices are replaced in place, so the object is told its geometry changed only
            // after all of them are updated.
            graphic.OnGeometryChange();
        }

        /// <summary>
        /// Sums the distances between consecutive vertices. Example: (0,0,0) to (3,4,12) measures
        /// 13 in 3D but 5 when IsZ0 uses Point2D.Distance, which ignores Z.
        /// </summary>
        private double GetLength(List<Point3D> vertices)
        {
            double result = 0;
            Point3D prevVertex = null;
            foreach (var vertex in vertices)
            {
                if (prevVertex != null)
                {
                    if (IsZ0)
                    {
                        result += Point2D.Distance(prevVertex, vertex);
                    }
                    else
                    {
                        result += Point3D.Distance(prevVertex, vertex);
                    }
                }
                prevVertex = vertex;
            }
            return result;
        }

        private double GetLength2(List<Point3D> vertices)
        {
            double result = 0;
            for (int i = 0; i < vertices.Count - 1; i++)
            {
                result += vertices[i].DistanceTo(vertices[i + 1]);
            }
            return result;
        }
    }
}
