/*
 * Default selection tool. A left press records the screen point, and mouse moves while dragging
 * redraw a rubber-band rectangle in DrawOverlay. On left release, the tool selects the objects
 * fully inside the rectangle, or the object under the press point for a simple click. A single hit
 * becomes the current object through a query, while several hits fill a group object. With Ctrl
 * held, the new hits are combined with the current selection by toggling each one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using MouseButton = System.Windows.Input.MouseButton;
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;
using devDept.Eyeshot;
using devDept.Geometry;
using welravo.BaseClasses.Graphic;
using welravo.Instruments;

namespace welravo.Instruments
{
    public class CSelectInstrument : CGraphicPushButtonInstrument
    {
        /// <summary>
        /// Screen position of the left press; a non-null value means a drag is in progress.
        /// </summary>
        private Point? _start_point;
        private Point? _current_point;

        public override void initialize()
        {
            base.initialize();
            _isEnabled = true;
            setToolTip("SelectObject");
        }

        protected override void Deactivate()
        {
            // Drops any drag in progress so that a later mouse up selects nothing.
            _start_point = null;
            base.Deactivate();
        }

        /// <summary>
        /// Empty override: enable requests are ignored, and the tool keeps the enabled state set in
        /// initialize.
        /// </summary>
        public override void setEnabled(bool isEnabled)
        {
        }
        public override bool IsDefaultInstrument
        {
            get { return true; }
        }

        public override void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D e)
        {
            // Only a left release after a left press selects. Any release still clears the drag
            // further down.
            if (_start_point != null && ChangedButton == MouseButton.Left)
            {
                //закончили выделение рамкой
                List<IObject> objs = GetObjectsInRect(_start_point.Value, _viewportLayout.GetMousePosition(mouseArgs), false);

                // The equality test means Ctrl alone; Ctrl combined with another modifier takes
                // the plain path.
                if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                {
                    //По CTRL: текущий выбор + выбор для разницы (XOR)
                    List<IObject> current_objs = new List<IObject>();
                    var currentGroup = getCurrentObject() as CGroupObject;
                    if (currentGroup != null)
                    {
                        current_objs.AddRange(currentGroup.getObjects());
                    }
                    else
                    {
                        current_objs.Add(getCurrentObject());
                    }

                    // Toggling works like this: with current {A, B} and hits {B, C}, B is removed
                    // and A is added, leaving {C, A}.
                    foreach (var obj in current_objs)
                    {
                        if (objs.Contains(obj))
                            objs.Remove(obj);
                        else
                            objs.Add(obj);
                    }
                }

                // An empty result leaves the current selection unchanged.
                if (objs.Count != 0)
                {
                    if (objs.Count == 1)
                    {
                        CQuery query = new CQuery((int)telrara.Info.QueryCode.SET_CURRENT_OBJECT);
                        query.setParameter("Object", objs[0]);
                        MessageBus.sendQuery(query);
                    }
                    else
                    {
                        // With several objects, the current group is reused and refilled if there
                        // is one. Otherwise a new group is created and put on the model cursor
                        // after it is filled.
                        IObject obj = getCurrentObject();
                        CGroupObject group_obj = null;
                        if (obj is CGroupObject) group_obj = obj as CGroupObject;
                        bool isNewGroup = false;
                        if (group_obj == null)
                        {
                            group_obj = new CGroupObject();
                            isNewGroup = true;
                        }

                        group_obj.clear();
                        foreach (var obj_in_group in objs)
                        {
                            group_obj.addObject(obj_in_group);
                        }

                        group_obj.Update();
                        if (isNewGroup) _model.Cursor.Object = group_obj;
                    }
                }
            }
            _start_point = null;
            
            // Redraws so the rectangle overlay disappears.
            _viewportLayout.Invalidate();
        }

        public override void OnDoubleClick(MouseButton button, Point3D mouseLocation)
        {
            // A double click discards the pending drag.
            _start_point = null;
        }

        protected void SnapToGrid(Point3D point)
        {
            if (CGraphicSettings.SnapToGrid)
            {
                //Привязываем точку point к сетке
                Utils.SnapToGrid(point, _viewportLayout.GetGrid().Step);
            }
        }

        public override void DrawOverlay(Point3D e)
        {
            if (_start_point == null || _current_point == null) return;
            var currentPoint = _current_point.Value;
            // Y is measured from the bottom edge for drawing: with a height of 600, a mouse y of
            // 100 becomes 500.
            double y1 = _viewportLayout.ActualHeight - _start_point.Value.Y;
            double y2 = _viewportLayout.ActualHeight - currentPoint.Y;
            Point3D pt1 = new Point3D(_start_point.Value.X, y1, 0.0);
            Point3D pt2 = new Point3D(currentPoint.X, y2, 0.0);
            _viewportLayout.renderContext.SetLineSize(1,true,false);
            // Five points, the last repeating the first, close the rectangle as a line strip.
            var points = new List<Point3D>() { pt1, new Point3D(pt1.X, pt2.Y, 0.0), pt2, new Point3D(pt2.X, pt1.Y, 0.0), pt1 };
            DrawLineStripScreen(points);
        }

        public override void OnMouseDown(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D e)
        {
            if (ChangedButton == MouseButton.Left)
            {
                _start_point = _viewportLayout.GetMousePosition(mouseArgs);
                _current_point = _start_point;
            }
        }

        public override void OnMouseMove(MouseEventArgs mouseArgs, Point3D e)
        {
            if (_start_point != null)
            {
                _current_point = _viewportLayout.GetMousePosition(mouseArgs);
                // Each move during a drag redraws, so DrawOverlay follows the cursor.
                _viewportLayout.Invalidate();
            }
        }
    }
}
