/*
 * Lets the user draw a road as an open polyline of any number of points under the model's first
 * IZonesManager. Left clicks add points, and DrawOverlay shows the placed strip, a rubber band to
 * the cursor and a length label. A right click finishes the road. When it finishes with at least
 * two points, CreateObjects runs inside a transaction and afterObjectCreate puts the points into
 * the new polyline; Deactivate then resets the session and calls RepeatInstrument.
 */
using devDept.Geometry;
using telrara.Buses;
using telrara.Controllers;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using welravo.BaseClasses;
using welravo.BaseClasses.Graphic;
using System.Collections.Generic;
using System.Windows.Input;

namespace welravo.Instruments
{
    public class AddRoadInstrument : CWelraVoDrawableCreateObjectInstrument
    {
        /// <summary>
        /// Points placed since Activate; there is no upper limit, and only a right click ends
        /// collection.
        /// </summary>
        private List<Point3D> _vertices = new List<Point3D>();
        public override void initialize()
        {
            base.initialize();

            addClassName("CRoad");

            addComponentName("btnAddRoad");
            addComponentName("mnuAddRoad");

            setToolTip("AddRoad");
        }
        protected override IObject castToParent(IObject e)
        {
            return findParent();
        }

        protected override IObject findParent()
        {
            return _model.getFirstObject<IZonesManager>();
        }

        protected override void afterObjectCreate(IObject obj)
        {
            // Points are applied only to a polyline object with two or more points whose creation
            // was not cancelled.
            if (_vertices.Count > 1 && !_CreatingCancelled)
            {
                if (obj is IPolylineObject polyline_obj)
                {
                    polyline_obj.Vertices = _vertices;
                }
            }
        }

        protected override void Activate()
        {
            base.Activate();
            _vertices.Clear();

            _is_draw_overlay = true;
            _wireframeColor = System.Drawing.Color.FromArgb(ConfigBus.getParameter("EditVertexWireframeColor", System.Drawing.Color.Orange.ToArgb()));
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            // Allocating a new list keeps the list passed to the polyline intact.
            _vertices = new List<Point3D>();
            _is_draw_overlay = false;

            RepeatInstrument();
        }

        public override void DrawOverlay(Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null) return;

            CrossDrawing(mouseLocation);
            _viewportLayout.renderContext.SetLineSize(5, true, false);

            // The full path placed so far, drawn once it has at least one segment.
            if (_vertices.Count > 1)
            {
                DrawLineStrip(_vertices);
            }

            if (_vertices.Count > 0)
            {
                // A segment from the last point to the cursor previews the next leg.
                DrawLineStrip(new[] { _vertices[_vertices.Count - 1], mouseLocation });
            }

            DrawLabelLength(mouseLocation, _vertices);
        }

        public override void OnMouseUp(MouseEventArgs mouseArgs,
                                       MouseButton ChangedButton,
                                       Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null) return;

            if (ChangedButton == MouseButton.Left)
            {
                // Clicks within 0.01 of the previous point are dropped: after (5,5,0), a click at
                // (5,5.008,0) is 0.008 away and adds nothing.
                if (_vertices.Count == 0 || Point3D.Distance(_vertices[_vertices.Count - 1], mouseLocation) > 0.01)
                {
                    _vertices.Add(mouseLocation);
                }
            }
            else if (ChangedButton == MouseButton.Right)
            {
                // A repeat is requested only if drawing had begun. A right click with one point
                // ends without creating anything but still repeats; with no points it does
                // neither.
                IsRepeatInstrument = _vertices.Count > 0;

                if (_vertices.Count > 1)
                {
                    if (_model is ITransactionModel model)
                    {
                        using (var transaction = CStartTransactionModel.Transaction(model))
                        {
                            var created_objects = CreateObjects();
                            model.SetMemento(created_objects);
                        }
                    }
                }

                Deactivate();
            }
        }
    }
}
