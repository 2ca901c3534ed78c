/*
 * Measuring tool. Left clicks fix points on the z = 0 plane, and the overlay draws a thick line
 * from the last fixed point to the cursor, labelled with its length to two decimals and an "m"
 * suffix. Before the first click the overlay only shows a prompt at the cursor, and any button
 * other than the left one cancels the tool.
 */
using telrara.Objects;
using telrara.Instruments;
using System.Windows.Input;
using MouseButton = System.Windows.Input.MouseButton;

using devDept.Geometry;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Graphics;
using devDept.Eyeshot;
using System.Collections.Generic;
using System.Drawing;
using telrara.Buses;
using welravo.Instruments;
using System.Windows.Controls.Primitives;
using welravo.BaseClasses.Graphic;
using System.Windows;
using System.Windows.Documents;
using telrara.Executors;

namespace welravo.Instruments.Graphic
{
    public class CRulerInstrument : CGraphicPushButtonInstrument
    {
        /// <summary>
        /// Segment ends in world coordinates; while _count is 1, index 1 follows the cursor.
        /// </summary>
        private Point3D[] _points = new Point3D[2];
        private int _count;

        public override void initialize()
        {
            base.initialize();
            addComponentName("btnRuler");
            setToolTip("Ruler");
        }

        protected override void Activate()
        {
            // Each activation starts a fresh measurement with no fixed point.
            _count = 0;
            base.Activate();
        }

        public override void setEnabled(bool isEnabled)
        {
            // Always passes true, so the button stays enabled whatever is requested.
            base.setEnabled(true);
        }

        public override void OnMouseUp(System.Windows.Input.MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {
            if (ChangedButton != MouseButton.Left)
            {
                Cancel();
                return;
            }
            if (_count >= 2) _count = 0;

            // Each clicked point is flattened to z = 0.
            _points[_count] = mouseLocation;
            _points[_count].Z = 0.0;

            _count++;
            // A second click becomes the new start. Clicks at (0,0) and then (3,4) leave
            // _points[0] = (3,4) and _count = 1, so measuring continues from there.
            if (_count == 2)
            {
                _points[0] = _points[1];
                _count = 1;
            }
        }

        public override void OnMouseMove(System.Windows.Input.MouseEventArgs mouseArgs, Point3D e)
        {
            // Redraws on every move, since the overlay tracks the cursor even before the first
            // click.
            _viewportLayout.Invalidate();
        }

        public override void DrawOverlay(Point3D mouseLocation)
        {            
            string str;
            Point3D point;
            if (_count == 0)
            {
                point = _viewportLayout.WorldToScreen(mouseLocation);
                if (_count < 2)
                {
                    str = welravo.Properties.Resources.SpecifyThePoint;
                    using (var font = new System.Drawing.Font("Tahoma", 12.0f))
                        _viewportLayout.DrawTextOutlined((int)point.X, (int)point.Y, str, font, System.Drawing.Color.Red, System.Drawing.Color.White, 2.0f, System.Drawing.ContentAlignment.BottomLeft);
                }
            }
            if (_count == 0) return;

            if(_count==1)
            {
                // With one fixed point, the free end is the current mouse location.
                _points[1] = mouseLocation;
                _points[1].Z = 0.0;
            }
            _viewportLayout.renderContext.SetLineSize(5.0f, true, false);
            DrawLineStripWorld(new List<Point3D>(_points));
            var v = new devDept.Geometry.Vector3D(_points[0], _points[1]);
            point = _viewportLayout.WorldToScreen(_points[0] + v * 0.5);
            // Length of the segment, e.g. (0,0,0) to (3,4,0) shows 5.00m. The label is placed at
            // the screen position of the segment's midpoint.
            str = v.Length.ToString("F2")+"m";
            using (var font = new System.Drawing.Font("Tahoma", 12.0f))
                _viewportLayout.DrawTextOutlined((int)point.X, (int)point.Y, str, font, Color.Red, Color.White, 2.0f, System.Drawing.ContentAlignment.BottomLeft);
        }
    }
}
