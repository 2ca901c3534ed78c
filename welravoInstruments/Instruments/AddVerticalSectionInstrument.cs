/*
 * Lets the user draw a two-point vertical section line, stored as a polyline under the results
 * manager; if the model has no results manager, one is created through the model's factory. Left
 * clicks collect points. On the second one, the section is created inside a transaction and the
 * instrument asks to repeat. A right click abandons the points without creating anything.
 * DrawOverlay previews only the segment from the last point to the cursor, and Deactivate resets
 * the list and overlay before calling RepeatInstrument.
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
    public class AddVerticalSectionInstrument : CWelraVoDrawableCreateObjectInstrument
    {
        /// <summary>
        /// Holds at most two world-space points for the section in progress.
        /// </summary>
        private List<Point3D> _vertices = new List<Point3D>();

        public override void initialize()
        {
            base.initialize();

            addClassName("CVerticalSection");

            addComponentName("btnAddVerticalSection");
            addComponentName("mnuAddVerticalSection");

            setToolTip(Properties.Resources.AddVerticalSection);
        }

        protected override IObject castToParent(IObject obj)
        {
            IObject resultsManager = _model.getFirstObject<BaseClasses.Results.IResultsManager>();
            // Creating the manager on demand guarantees the section a parent.
            if (resultsManager is null) resultsManager = Utils.CreateObject("CResultsManager", _model.getFirstObject<BaseClasses.IFactory>());
            return resultsManager;
        }

        protected override IObject findParent()
        {
            // castToParent ignores its argument, so this always resolves to the results manager.
            return castToParent(getCurrentObject());
        }

        protected override void afterObjectCreate(IObject obj)
        {
            // Puts the two points into the new polyline unless creation was cancelled.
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
            // A new list rather than Clear(), leaving the list handed to the polyline unchanged.
            _vertices = new List<Point3D>();
            _is_draw_overlay = false;

            RepeatInstrument();
        }

        /// <summary>
        /// World points are projected to screen coordinates with Z set to 0 for drawing on the
        /// overlay.
        /// </summary>
        private void DrawLineStrip(List<Point3D> points)
        {
            List<Point3D> pts = new List<Point3D>();

            foreach (Point3D point in points)
            {
                Point3D pt = _viewportLayout.WorldToScreen(point);
                pt.Z = 0;
                pts.Add(pt);
            }

            _viewportLayout.renderContext.DrawLineStrip(pts.ToArray());
        }

        public override void DrawOverlay(Point3D mouseLocation)
        {
            // A null cursor position has nothing to draw against, so the overlay is skipped.
            if (!_is_draw_overlay || _viewportLayout == null || mouseLocation == null)
                return;

            CrossDrawing(mouseLocation);
            _viewportLayout.renderContext.SetLineSize(5, true, false);

            // Only the rubber-band leg is drawn; since at most two points are held, the completed
            // section is created rather than previewed.
            if (_vertices.Count > 0)
            {
                var points = new List<Point3D> { _vertices[_vertices.Count - 1], mouseLocation };
                DrawLineStrip(points);
            }

            DrawLabelLength(mouseLocation, _vertices);
        }

        public override void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null || mouseLocation == null)
                return;

            if (ChangedButton == MouseButton.Left)
            {
                // Near-duplicate clicks are dropped: a click 0.004 from the previous point fails
                // the 0.01 test and adds nothing, so the second point must be a distinct location.
                if (_vertices.Count == 0 || Point3D.Distance(_vertices[_vertices.Count - 1], mouseLocation) > 0.01)
                {
                    _vertices.Add(mouseLocation);
                }

                if (_vertices.Count == 2)
                {
                    if (_model is ITransactionModel model)
                    {
                        using (var transaction = CStartTransactionModel.Transaction(model))
                        {
                            var created_objects = CreateObjects();
                            model.SetMemento(created_objects);
                        }
                        // A repeat is requested only when creation actually ran in a transactional
                        // model.
                        IsRepeatInstrument = true;
                    }

                    Deactivate();
                }
            }
            else if (ChangedButton == MouseButton.Right)
            {
                // A right click discards any placed point and turns off repeat before ending the
                // session.
                IsRepeatInstrument = false;
                Deactivate();
            }
        }
    }
}
