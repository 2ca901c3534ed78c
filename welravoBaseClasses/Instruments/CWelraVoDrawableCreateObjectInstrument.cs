/*
 * Adds Eyeshot viewport drawing to the create-object instruments. The instrument binds to the
 * viewport named viewportLayout1, places newly created objects at the snapped mouse position and
 * marks them selected. It also offers screen-space helpers for overlays: a snap point, a cursor
 * cross, a line strip and a length label. Cancel clears the viewport action mode and the repeat
 * flag before the base deactivation. After a finished drawing, RepeatInstrument decides whether to
 * ask for a fresh instance of the same instrument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using telrara.Buses;
using telrara.Info;
using telrara.Executors;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using telrara.Properties;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using WelraVoEyeshot;
using welravo.BaseClasses;
using welravo.BaseClasses.Graphic;
using MessageBox = System.Windows.MessageBox;

namespace welravo.Instruments
{
    public abstract class CWelraVoDrawableCreateObjectInstrument : CGraphicCreateObjectInstrument
    {
        protected Entity _entity = null;

        /// <summary>
        /// Filled by linkWithControl. Cancel, the drawing helpers and OnMouseMove use it without a
        /// null check, so linking must happen before they run.
        /// </summary>
        protected WelraVoEyeshotViewportLayout _viewportLayout = null;

        /// <summary>
        /// Backed by _repeat_instrument. Subclasses set it when a drawing ends, and
        /// RepeatInstrument reads and resets it.
        /// </summary>
        public bool IsRepeatInstrument { get => _repeat_instrument; set => _repeat_instrument = value; }

        protected bool _is_draw_overlay = false;

        protected System.Drawing.Color _wireframeColor = System.Drawing.Color.Black;

        public override void initialize()
        {
            base.initialize();

            addComponentName("viewportLayout1");
        }

        public override void linkWithControl(object control)
        {
            if (control is WelraVoEyeshotViewportLayout)
            {
                _viewportLayout = control as WelraVoEyeshotViewportLayout;
            }
            else
            {
                base.linkWithControl(control);
            }
        }

        bool _repeat_instrument = false;

        public override void Cancel()
        {
            // The action mode and repeat flag are reset before base.Cancel, so a subclass
            // Deactivate reached from there that calls RepeatInstrument sees no repeat request.
            _viewportLayout.ActionMode = actionType.None;

            _repeat_instrument = false;

            base.Cancel();
        }

        /// <summary>
        /// Deletes through a DELETE_OBJECT query with no confirmation dialog, a cursor change after
        /// deletion and undo locked, then redraws every view.
        /// </summary>
        protected void DeleteObject(IObject obj)
        {
            var query = new CQuery((int)QueryCode.DELETE_OBJECT, "Object", obj);
            query.setParameter("IsShowQueryDialog", false);
            query.setParameter("IsChangeCursorAfterDeleting", true);
            query.setParameter("IsLockUndo", true);
            MessageBus.sendQuery(query);
            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS);
        }

        /// <summary>
        /// After the base creates the objects, each graphic object rebuilds its entities. Its
        /// entity, if any, is marked selected and the viewport redrawn, so the new object appears
        /// highlighted.
        /// </summary>
        protected override List<IObject> CreateObjects()
        {
            var objs = base.CreateObjects();

            //анализируем, что создали
            foreach (var o in objs)
            {
                var graphicObject = o as IGraphicObject;
                if (graphicObject != null)
                {
                    graphicObject.UpdateEntities();

                    //делаем объект выбранным
                    var e = graphicObject.GetEntity();
                    if (e != null)
                    {
                        e.Selected = true;
                        _viewportLayout.Invalidate();
                    }
                }
            }

            return objs;
        }

        /// <summary>
        /// Projects the current mouse pixel onto the world XY plane. The result is null when the
        /// projection yields none, and it is snapped to the grid step only when the SnapToGrid
        /// setting is on.
        /// </summary>
        protected Point3D GetMouseCurrentPositionSnapped()
        {
            var mousePosition = Mouse.GetPosition(_viewportLayout);

            Point3D world_coord;
            _viewportLayout.ScreenToPlane(new System.Drawing.Point((int) mousePosition.X, (int) mousePosition.Y),
                                                         Plane.XY, out world_coord);

            if (world_coord != null)
            {

                if(CGraphicSettings.SnapToGrid)
                Utils.SnapToGrid(world_coord, _viewportLayout.GetGrid().Step);
            }

            return world_coord;
        }

        /// <summary>
        /// Only point objects are moved: they take the snapped X and Y and keep their Z. Any
        /// graphic object then refreshes its entities, and the viewport redraws even when no
        /// position was found.
        /// </summary>
        protected void LocateObjectToMousePosition(IObject obj)
        {
            var pointObject = obj as IPointObject;

            if (pointObject != null)
            {
                var position = GetMouseCurrentPositionSnapped();

                if (position != null)
                {
                    //размещаем и обновляем визуально
                    pointObject.Location.X = position.X;
                    pointObject.Location.Y = position.Y;
                }
            }

            var graphicObject = obj as IGraphicObject;

            if (graphicObject != null)
            {
                graphicObject.UpdateEntities();
            }

            _viewportLayout.Invalidate();
        }
 
        /// <summary>
        /// By default every newly created object is placed at the mouse; subclasses replace this.
        /// </summary>
        protected override void afterObjectCreate(IObject obj)
        {
            LocateObjectToMousePosition(obj);
        }

        /// <summary>
        /// Draws a 10-pixel point at the screen position of snapPoint in the current wireframe
        /// colour.
        /// </summary>
        protected void DrawSnapPoint(Point3D snapPoint)
        {
            var adapted = _viewportLayout.WorldToScreen(snapPoint);

            _viewportLayout.renderContext.SetPointSize(10.0f, true, false);

            _viewportLayout.renderContext.SetColorWireframe(_wireframeColor, false);

            _viewportLayout.renderContext.DrawPoints(new[] {adapted});
        }

        /// <summary>
        /// Draws a cursor cross of fixed screen size whose arms follow the projected world X and Y
        /// directions. A point 80/20 = 4 world units left of the cursor, and another 4 units down
        /// in Y, fix each direction on screen. Each arm reaches 16 pixels on both sides, 32 in all.
        /// Nothing is drawn for a null point or while the viewport rotates.
        /// </summary>
        protected void CrossDrawing(Point3D current)
        {
            if (current == null) return;

            if (_viewportLayout.ActionMode == actionType.Rotate) return;


            Point3D top_left = new Point3D(0, 0, 0);
            Point3D bottom_left = new Point3D(80, 0, 0);
            Point3D top_right = new Point3D(0, 80, 0);

            var context = _viewportLayout.renderContext;
            context.SetLineSize(3.0f, true, false);

            List<Point3D> points = new List<Point3D>();

            Point3D left, right;
            Vector3D dir;

            var screenCurrent = _viewportLayout.WorldToScreen(current);
            left = _viewportLayout.WorldToScreen((current.X ) - (bottom_left.X - top_left.X)/20, current.Y, current.Z);
            dir = new Vector3D(left, screenCurrent);
            dir.Normalize();

            left = screenCurrent + dir * 16;
            right = screenCurrent - dir * 16;

            points.Add(left);
            points.Add(right);

            Point3D top, bottom;
            var screenBelow = _viewportLayout.WorldToScreen(current.X, (current.Y) - (top_right.Y - top_left.Y)/20, (current.Z) - (top_right.Z - top_left.Z)/20);
            dir = new Vector3D(screenBelow, screenCurrent);
            dir.Normalize();

            top = screenCurrent + dir * 16;
            bottom = screenCurrent - dir * 16;
            points.Add(top);
            points.Add(bottom);

            for (int k = 0; k < points.Count; k++)
            {
                points[k].Z = 0;
            }

            context.DrawLines(points.ToArray());
            }

        /// <summary>
        /// Converts each world point to screen coordinates with Z set to 0 and draws them as one
        /// connected strip.
        /// </summary>
        protected void DrawLineStrip(IEnumerable<Point3D> points)
        {
            var adapted_points = new List<Point3D>();

            foreach (var point in points)
            {
                var adapted = _viewportLayout.WorldToScreen(point);
                adapted.Z = 0;
                adapted_points.Add(adapted);
            }
            _viewportLayout.renderContext.DrawLineStrip(adapted_points.ToArray());
        }

        /// <summary>
        /// Shows at the top left the distance from the last vertex to the mouse, plus a total. With
        /// strip and more than two vertices, the outline is closed and the total is its perimeter;
        /// otherwise the total is the open path plus the mouse segment. Example: vertices (0,0),
        /// (3,0), (3,4) and mouse (0,4) give 3 and 12 with strip, 3 and 10 without. Nothing is
        /// drawn when there are no vertices.
        /// </summary>
        protected void DrawLabelLength(Point3D mouseLocation, List<Point3D> vertices,bool strip = false)
        {
            if (vertices.Count > 0)
            {
                double overall_length = new Vector3D(vertices[vertices.Count - 1], mouseLocation).Length;

                double polygon_perimetr = overall_length;

                var outline = new List<Point3D>(vertices);

                if (strip && vertices.Count > 2)
                {
                    polygon_perimetr = 0.0;
                    outline.Add(outline[0]);
                }

                for (int i = 1; i < outline.Count; i++)
                    polygon_perimetr += new Vector3D(outline[i - 1], outline[i]).Length;


                string text = (strip && vertices.Count > 2) ? 
                        string.Format("{0} {1:F2} / {2} {3:F2}", Properties.Resources.Length, overall_length, telrara.Properties.Resources.Perimeter, polygon_perimetr) :
                        string.Format("{0} {1:F2} / {2} {3:F2}", Properties.Resources.Length, overall_length, telrara.Properties.Resources.OverallLength, polygon_perimetr);

                var txt_font = new System.Drawing.Font(System.Drawing.SystemFonts.CaptionFont.Name, 16,
                                                       System.Drawing.FontStyle.Regular);
                var txt_point = new System.Drawing.Point(10, 10);

                _viewportLayout.DrawTextOutlined(txt_point.X, txt_point.Y, text, txt_font,
                                                 System.Drawing.Color.Black,
                                                 System.Drawing.Color.White, 1, System.Drawing.ContentAlignment.BottomLeft);
                // The font is created on each call and released right after the text is drawn.
                txt_font.Dispose();

                EyeShotTextHelper.MarkLines(_viewportLayout, outline);
                EyeShotTextHelper.MarkLines(_viewportLayout, new List<Point3D>
                                                     {
                                                         vertices[vertices.Count - 1], mouseLocation
                                                     });
                
            }
        }

        /// <summary>
        /// Redraws on every mouse move so overlays follow the cursor.
        /// </summary>
        public override void OnMouseMove(MouseEventArgs mouseArgs, Point3D mouseLocation)
        {
            _viewportLayout.Invalidate();
            base.OnMouseMove(mouseArgs, mouseLocation);
        }

        /// <summary>
        /// The IsDisabledIntrumentByEscape setting defaults to true. When it is on and a repeat is
        /// requested, the flag is reset. If the linked button is present and enabled, a
        /// CREATE_OBJECT_INSTRUMENT message carrying this type's name then asks for the same
        /// instrument again. In every other case the viewport's selected entity is refreshed
        /// instead.
        /// </summary>
        protected void RepeatInstrument()
        {
            if (ConfigBus.getParameter("IsDisabledIntrumentByEscape", true) && IsRepeatInstrument)
            {
                IsRepeatInstrument = false;

                if (LinkedButton != null && LinkedButton.IsEnabled)
                {
                    MessageBus.sendMessage((int)Info.WelraVoMessageCode.CREATE_OBJECT_INSTRUMENT, GetType().Name);
                }
            }
            else
            {
                MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_UPDATE_SELECTED_ENTITY);
            }
        }

        protected void CheckNewObjectCorrect(List<IObject> objects)
        {

        }
    }
}
