/*
 * Scales a map bitmap from a reference segment. Two left clicks mark the segment, then a dialog
 * asks for its real length, and the ratio of that length to the segment's world length is applied
 * to the map. Any other button cancels. The tool deactivates after the dialog whether it was
 * accepted or not. While the points are being placed the overlay shows a prompt, a line following
 * the cursor and the segment length at its midpoint.
 */
using telrara.Model;
using telrara.Objects;
using devDept.Eyeshot;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.BaseClasses.Graphic;
using welravo.Controls.SetScale;
using welravo.Maps;
using welravo.Objects;
using welravo.Properties;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using MouseButton = System.Windows.Input.MouseButton;
using System.Windows.Media;

namespace welravo.Instruments.Graphic.Editing
{
    public class CMapScaleInstrument : CGraphicPushButtonInstrument
    {
        readonly Point3D[] _points = new Point3D[2];
        int _count;

        public override void initialize()
        {
            base.initialize();
            addComponentName("btnMapScale");
        }

        protected override void Activate()
        {
            _count = 0;
            base.Activate();
        }

        public override void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {
            if (ChangedButton != MouseButton.Left)
            {
                Cancel();
                return;
            }

            // A finished pair wraps the count to 0, so a further click starts a new segment.
            if (_count >= 2)
            {
                _count = 0;
            }

            _points[_count] = mouseLocation;
            _points[_count].Z = 0;
            _count++;

            if (_count == 2)
            {
                var scaleDialog = new SetScaleDialog(null);

                // Only an accepted dialog changes the scale; cancelling still deactivates the
                // tool.
                if (scaleDialog.ShowDialog().Value)
                {
                    Vector3D v = new Vector3D(_points[0], _points[1]);
                    double segmentLength = v.Length;
                    CMapBitmap mapBitmap = getCurrentObject() as CMapBitmap;
                    // The scale is applied only when the current object is a map bitmap; a
                    // zero-length segment is skipped, which also prevents division by zero.
                    if (mapBitmap != null && segmentLength > 0)
                    {
                        // Example: a segment 200 units long entered as 50 gives scale 0.25. The
                        // value is sent in a geometry-change query before the bitmap is rescaled.
                        double scale = scaleDialog.Scale / segmentLength;
                        telrara.Buses.MessageBus.sendQuery((int)welravo.Info.WelraVoQueryCode.GEOMETRY_CHANGE, "scale", scale);
                        mapBitmap.ChangeScale(scale);
                    }
                }

                Deactivate();
            }
        }

        /// <summary>
        /// Every move forces a redraw so the line and its length label follow the cursor.
        /// </summary>
        public override void OnMouseMove(MouseEventArgs mouseArgs, Point3D e)
        {
            _viewportLayout.Invalidate();
        }

        public override void DrawOverlay(Point3D mouseLocation)
        {
            if (_count < 3)
            {
                Point3D mouse_screen = _viewportLayout.WorldToScreen(mouseLocation);
                string txt;
                if (_count < 2)
                {
                    txt = Resources.SpecifyThePoint + " № " + (_count + 1);
                }
                else
                {
                    txt = Resources.SetTheScaleInMeters;
                }
                    
                using (var font = new System.Drawing.Font("Tahoma", 12.0f))
                    _viewportLayout.DrawTextOutlined((int)mouse_screen.X, (int)mouse_screen.Y,
                        txt, font, System.Drawing.Color.Red, System.Drawing.Color.White, 2, System.Drawing.ContentAlignment.BottomLeft);
            }

            if (_count == 0)
                return;

            // With one point placed, the second point follows the cursor so the preview line and
            // its length change live.
            if (_count == 1)
            {
                _points[1] = mouseLocation;
                _points[1].Z = 0;
            }

            _viewportLayout.renderContext.SetLineSize(5, true);
            DrawLineStripWorld(new List<Point3D>(_points));

            // The length label sits at the midpoint of the segment, with the length shown to two
            // decimals.
            Vector3D v = new Vector3D(_points[0], _points[1]);
            Point3D p = _viewportLayout.WorldToScreen(_points[0] + v * 0.5);
            string s = v.Length.ToString("F2") + "unit (" + v.Length.ToString("F2") + "m)";
            using (var font = new System.Drawing.Font("Tahoma", 12.0f))
                _viewportLayout.DrawTextOutlined((int)p.X, (int)p.Y,
                    s, font, System.Drawing.Color.Red, System.Drawing.Color.White, 2, System.Drawing.ContentAlignment.BottomLeft);
        }

        /// <summary>
        /// Accepts only map objects whose map exists, returned as IGraphicObject, or null
        /// otherwise.
        /// </summary>
        protected override IObject castToParent(IObject obj)
        {
            IMapInterface map = obj as IMapInterface;
            if (map != null && map.IsMapExist())
                return obj as IGraphicObject;
            else
                return null;
        }
    }
}
