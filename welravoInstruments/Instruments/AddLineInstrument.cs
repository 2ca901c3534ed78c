/*
 * Lets the user draw a straight two-point line under the model's first IZonesManager. Activate
 * clears the points, turns on the overlay and enables snapping to objects; Deactivate turns both
 * off and calls RepeatInstrument. Left clicks collect points while DrawOverlay shows a snap marker
 * or a cross, plus a segment from the first point to the cursor. On the second point, or on a
 * right click, the line is created and the session ends.
 */
using telrara.Buses;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.BaseClasses.Graphic;
using System.Collections.Generic;
using System.Windows.Input;

namespace welravo.Instruments
{
    public class AddLineInstrument : CWelraVoDrawableCreateObjectInstrument
    {
        private List<Point3D> _vertices = new List<Point3D>();
        public override void initialize()
        {
            base.initialize();

            addClassName("CLine");

            addComponentName("btnAddLine");
            addComponentName("mnuAddLine");

            setToolTip("AddLine");
        }

        protected override IObject findParent()
        {
            return _model.getFirstObject<IZonesManager>();
        }

        protected override IObject castToParent(IObject e)
        {
            return findParent();
        }

        protected override void Activate()
        {
            base.Activate();
            _vertices.Clear();

            _is_draw_overlay = true;
            _wireframeColor = System.Drawing.Color.FromArgb(ConfigBus.getParameter("EditVertexWireframeColor", System.Drawing.Color.Orange.ToArgb()));

            // Snapping is a static setting shared outside this instrument, so Deactivate switches
            // it back off.
            CGraphicSettings.SnapToObjects = true;
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            // A new list is allocated rather than calling Clear(), so the list given to the
            // polyline in afterObjectCreate is left as it was.
            _vertices = new List<Point3D>();
            _is_draw_overlay = false;
            CGraphicSettings.SnapToObjects = false;

            RepeatInstrument();
        }

        protected override void afterObjectCreate(IObject obj)
        {
            if (_vertices.Count > 1 && !_CreatingCancelled)
            {
                if (obj is IPolylineObject polyline_obj)
                {
                    polyline_obj.Vertices = _vertices;
                }
            }
        }

        public override void OnMouseUp(MouseEventArgs mouseArgs,
                                       MouseButton ChangedButton,
                                       Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null) return;

            if (ChangedButton == MouseButton.Left)
            {
                // Every left click is kept with no minimum-distance check, so two clicks on the
                // same spot still complete the line.
                _vertices.Add(mouseLocation);
            }

            // Finishing happens on the second point or on a right click; a right click before any
            // point ends the session without creating anything or repeating.
            if (_vertices.Count == 2 || ChangedButton == MouseButton.Right)
            {
                IsRepeatInstrument = _vertices.Count > 0;
                if (_vertices.Count > 1)
                {
                    // CreateObjects is called without a transaction here; the memento is recorded
                    // only when the model is an ITransactionModel.
                    var created_objects = CreateObjects();

                    if (_model is ITransactionModel model)
                    {
                        model.SetMemento(created_objects);
                    }
                }

                Deactivate();
            }
        }

        public override void DrawOverlay(Point3D current)
        {
            if (!_is_draw_overlay || _viewportLayout == null) return;

            // In object-snap mode, a snap marker is shown at the cursor instead of the cross.
            if (_viewportLayout.CurrentSnapType == WelraVoEyeshot.WelraVoEyeshotViewportLayout.ESnapType.Objects)
            {
                DrawSnapPoint(current);
            }
            else
            {
                CrossDrawing(current);
            }

            if (_vertices.Count > 0)
            {
                _viewportLayout.renderContext.SetLineSize(5, true, false);
                // The preview always starts at the first vertex, since only one point is held
                // before the line completes.
                DrawLineStrip(new[] { _vertices[0], current });

                DrawLabelLength(current, _vertices);
            }
        }
    }
}
