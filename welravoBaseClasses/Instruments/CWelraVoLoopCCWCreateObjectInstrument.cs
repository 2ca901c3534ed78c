/*
 * Builds a closed contour click by click. After Activate, each left click adds a vertex, and the
 * overlay shows the outline, the rubber band to the mouse and the length label. A right click ends
 * drawing through Deactivate. With more than two vertices, Deactivate creates the objects inside a
 * model transaction. afterObjectCreate then writes the vertices into a polyline object in
 * counter-clockwise order with Z set to 0.
 */
using System.Collections.Generic;
using System.Windows.Input;
using telrara.Buses;
using telrara.Model;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using WelraVoEyeshot;
using welravo.BaseClasses;
using welravo.BaseClasses.Graphic;

namespace welravo.Instruments
    {
    /// <summary>
    /// Создает петлю (контур) с помощью "щелчок-щелчок" с порядком обхода против ЧС
    /// </summary>
    public abstract class CWelraVoLoopCCWCreateObjectInstrument : CWelraVoDrawableCreateObjectInstrument
        {
        /// <summary>
        /// Shared by the mouse, overlay and creation code. It is cleared on Activate, on Cancel and
        /// after objects are created.
        /// </summary>
        protected List<Point3D> _vertices = new List<Point3D>();

        /// <summary>
        /// Sums (x1 - x0)(y1 + y0) over every edge, wrapping from the last point to the first; a
        /// negative sum counts as counter-clockwise. Example: (0,0), (1,0), (1,1), (0,1) gives 0 +
        /// 0 - 2 + 0 = -2, so the result is true.
        /// </summary>
        static bool IsPolygonWindingCCW(List<Point3D> points)
            {
            double area = 0;
            int npoints = points.Count;

            for (int i = 0; i < npoints; i++)
                {
                Point3D p0 = points[i];
                Point3D p1 = points[(i + 1)%npoints];

                area += (p1.X - p0.X)*(p1.Y + p0.Y);
                }

            return area < 0;
            }

        protected override void Activate()
            {
            base.Activate();

            _vertices.Clear();

            _is_draw_overlay = true;

            // The overlay colour comes from the EditVertexWireframeColor setting as an ARGB
            // integer, orange when unset.
            _wireframeColor = System.Drawing.Color.FromArgb(ConfigBus.getParameter<int>("EditVertexWireframeColor", System.Drawing.Color.Orange.ToArgb()));
            }

        protected override void Deactivate()
            {
            base.Deactivate();

            _is_draw_overlay = false;

            // Fewer than three points cannot form a contour, so nothing is created and the points
            // stay until the next Activate or Cancel.
            if (_vertices.Count > 2)
                {
                var transaction_model = _model as ITransactionModel;

                if (transaction_model != null)
                    {
                    using (CStartTransactionModel.Transaction(transaction_model))
                        {
                        var objs = CreateObjects();

                        // Clearing comes after CreateObjects so the points are still available
                        // while the objects are built.
                        _vertices.Clear();

                        transaction_model.SetMemento(objs);

                        CheckNewObjectCorrect(objs);
                        }
                    }
                }

            RepeatInstrument();
            }

        public override void Cancel()
            {
            _vertices.Clear();
            base.Cancel();
            }

        void DrawLineLoop(List<Point3D> points)
            {
            var adapted_points = Utils.WorldToScreen(_viewportLayout, points);
            _viewportLayout.renderContext.DrawLineLoop(adapted_points.ToArray());
            }

        public override void DrawOverlay(Point3D mouseLocation)
            {
            if (!_is_draw_overlay || _viewportLayout == null)
                return;

            CrossDrawing(mouseLocation);
                

            var context = _viewportLayout.renderContext;


            context.SetLineSize(5.0f, true, false);

            //рисуем те точки, которые имеем
            if (_vertices.Count > 1)
                DrawLineLoop(_vertices);


            //далее текущую точку рисуем от предыдущей до мыши
            if (_vertices.Count > 0)
                DrawLineLoop(
                    new List<Point3D>()
                        {
                            _vertices[_vertices.Count - 1],
                            mouseLocation
                        });

            DrawLabelLength(mouseLocation, _vertices,true);
            }

        public override void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton,
            Point3D mouseLocation)
            {
            if (!_is_draw_overlay || _viewportLayout == null)
                return;

            if (ChangedButton == MouseButton.Left)
                {
                // A left click is ignored when it lands within 0.01 of the previous vertex, so
                // double clicks do not add duplicate points.
                if (_vertices.Count == 0 || Point3D.Distance(_vertices[_vertices.Count - 1], mouseLocation) > 0.01)
                    _vertices.Add(mouseLocation);
                }
            else
                {
                if (ChangedButton == MouseButton.Right)
                    {
                    // A right click ends drawing and requests a repeat only if at least one point
                    // was placed.
                    IsRepeatInstrument = _vertices.Count > 0;

                    Deactivate();
                    }
                }
            }

        protected override void afterObjectCreate(IObject obj)
            {
            if (!_CreatingCancelled)
                {
                var polyline = obj as IPolylineObject;

                if (polyline != null)
                    {
                    // The winding is tested on the screen positions of the vertices, and the list
                    // is reversed when they fail that test.
                    if (!IsPolygonWindingCCW(Utils.WorldToScreen(_viewportLayout, _vertices)))
                        _vertices.Reverse();

                    _vertices.ForEach(vertex => vertex.Z = 0);


                    // Change notification is off while Vertices is replaced, and the entities are
                    // rebuilt explicitly afterwards.
                    polyline.IsChangeNotificationEnabled = false;
                    polyline.Vertices = new List<Point3D>(_vertices);
                    polyline.IsChangeNotificationEnabled = true;

                    polyline.UpdateEntities();
                    }
                }
            }
        }
    }
