/*
 * Base class for toggle-style tools that work inside the Eyeshot viewport. It remembers the
 * viewport model, keeps its toolbar toggle button in step with the tool's active state, and gives
 * subclasses no-op mouse, key and overlay handlers to override. select either activates the tool,
 * raising OnSelectInstrument with true and checking the button, or deactivates it when the user
 * has unchecked the button. Deactivating unchecks the button, raises the event with false and
 * broadcasts UPDATE_INSTRUMENTS. Drawing helpers convert world points to screen points before
 * calling the render context, and static helpers map viewport entities back to model objects
 * through EntityData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using telrara.Buses;
using telrara.Executors;
using telrara.Instruments;
using telrara.Objects;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using devDept.Graphics;
using MouseButton = System.Windows.Input.MouseButton;
using welravo.BaseClasses.Graphic;
using welravo.Controls;

namespace welravo.Instruments
{
    public abstract class CGraphicPushButtonInstrument : CPushButtonInstrument, IGraphicObjectInstrument
    {
        /// <summary>
        /// Static, so one value is shared by every instrument deriving from this class.
        /// </summary>
        public static Point3D UnsnappedPoint;
        protected devDept.Eyeshot.Model _viewportLayout;
        /// <summary>
        /// Null when the linked button is not a ToggleButton; each use below checks for that.
        /// </summary>
        protected ToggleButton _linkedToggleButton;
        public bool IsClickSelectionAppend { get; set; }

        public event SelectInstrumentHandler OnSelectInstrument;
        public event GetSelectedInstrumentHandler GetSelectedInstrumentEvent;

        public override void initialize()
        {
            base.initialize();
            setCheckCursor(true);
            // Asks for the viewport component, which then reaches linkWithControl as the Eyeshot
            // model.
            addComponentName("viewportLayout1");
        }

        /// <summary>
        /// Переопределение привязки к инструменту.
        /// </summary>
        /// <param name="control"></param>
        public override void linkWithControl(object control)
        {
            // Only the first model is kept, and the base link is skipped for it. Any later model,
            // and every other control, goes to the base class.
            if (_viewportLayout == null && control is devDept.Eyeshot.Model)
            {
                _viewportLayout = control as devDept.Eyeshot.Model;
                return;
            }
            base.linkWithControl(control);
            // Re-read after each base link, so it follows the latest LinkedButton.
            _linkedToggleButton = LinkedButton as ToggleButton;
        }

        /// <summary>
        /// При нажатии на кнопку инструмент становится текущим
        /// </summary>
        public override void select()
        {
            // не вызываем родительский класс - он переключает свое значение IsChecked, чего не надо
            if (_linkedToggleButton != null)
            {
                //если кнопка выключилась - закончили работу инструмента
                if (!_linkedToggleButton.IsChecked.GetValueOrDefault(false))
                {
                    Deactivate();
                    return;
                }
            }
            if (OnSelectInstrument != null)
            {
                // Listeners learn that this tool was selected before the button is checked.
                OnSelectInstrument.Invoke(this, true);
            }
            // Also reached when no toggle button is linked, so such a tool activates on every
            // select.
            Activate();
        }

        /// <summary>
        /// Установка активного состояние кнопки.
        /// </summary>
        protected virtual void Activate()
        {
            if (_linkedToggleButton != null)
            {
                // IsChecked is written only when it is not already true, e.g. when the user's
                // click has already checked the button.
                if (!_linkedToggleButton.IsChecked.GetValueOrDefault(false))
                {
                    _linkedToggleButton.IsChecked = true;
                }
            }
        }

        public bool IsToggleButtonChecked()
        {
            if (_linkedToggleButton != null)
            {
                // An indeterminate (null) state counts as unchecked.
                return _linkedToggleButton.IsChecked.GetValueOrDefault(false);
            }
            return false;
        }

        /// <summary>
        /// Выключения активного состояние кнопки.
        /// </summary>
        protected virtual void Deactivate()
        {
            if (_linkedToggleButton != null)
            {
                if (_linkedToggleButton.IsChecked.GetValueOrDefault(false))
                {
                    _linkedToggleButton.IsChecked = false;
                }
            }
            // After the button is unchecked, listeners get false, then UPDATE_INSTRUMENTS is
            // broadcast on the message bus.
            OnSelectInstrument?.Invoke(this, false);
            MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_INSTRUMENTS);
        }

        public virtual void Cancel()
        {
            // Deactivates only when the tool may still be active: no toggle button, or a checked
            // one. An already unchecked button sends no second event or message.
            if (_linkedToggleButton == null || _linkedToggleButton.IsChecked.GetValueOrDefault(false))
            {
                Deactivate();
            }
        }

        public virtual bool IsDefaultInstrument
        {
            // Subclasses return true for the default tool, as CSelectInstrument does.
            get { return false; }
        }

        /// <summary>
        /// Рисование маркеров - кружочков над набором точек
        /// </summary>
        public void DrawMarker(List<Point3D> points, double R)
        {
            // добавление маркеров
            var screen_points = Utils.WorldToScreen(_viewportLayout, points); 
            // R is cast to float and used as the point size. Points are drawn in the screen
            // coordinates produced by Utils.WorldToScreen, so the viewport model must be linked
            // before any drawing helper is called.
            RenderContextBase renderContext = _viewportLayout.renderContext;
            renderContext.SetPointSize((float)R, true, false);
            renderContext.DrawPoints(screen_points.ToArray());
        }
        /// <summary>
        /// Рисование цветных маркеров над набором точек в мировых координатах
        /// </summary>
        /// <param name="points"></param>
        /// <param name="color"></param>
        /// <param name="R"></param>
        public void DrawColorMarker(List<Point3D> points, Color color, double R)
        {
            // добавление маркеров
            var screen_points = Utils.WorldToScreen(_viewportLayout, points);
            RenderContextBase renderContext = _viewportLayout.renderContext;
            renderContext.SetPointSize((float)R, true, false);
            // The wireframe color is set before drawing so the points use it. This method does not
            // restore the previous color.
            renderContext.SetColorWireframe(color);
            renderContext.DrawPoints(screen_points.ToArray());
        }

        /// <summary>
        /// Рисование линии из набора точек в мировых координатах
        /// </summary>
        /// <param name="points"></param>
        public void DrawLineLoop(List<Point3D> points)
        {
            var screen_points = Utils.WorldToScreen(_viewportLayout, points);
            // Draws a closed outline in which the last point joins back to the first.
            _viewportLayout.renderContext.DrawLineLoop(screen_points.ToArray());
        }

        /// <summary>
        /// Рисование линии из набора точек в мировых координатах
        /// </summary>
        /// <param name="world_points"></param>
        public void DrawLineStripWorld(List<Point3D> world_points)
        {
            List<Point3D> screen_points = Utils.WorldToScreen(_viewportLayout, world_points);
            // Converts first and then delegates; callers that already hold screen points call
            // DrawLineStripScreen directly.
            DrawLineStripScreen(screen_points);
        }
        /// <summary>
        /// Рисование линии из набора точек в экранных координатах.
        /// </summary>
        /// <param name="screen_points"></param>
        public void DrawLineStripScreen(List<Point3D> screen_points)
        {
            // Points are used as given, without conversion, and form an open polyline.
            _viewportLayout.renderContext.DrawLineStrip(screen_points.ToArray());
        }

        // ================================================
        // Events-обработчики 
        // ================================================
        #region Events_Functions
        /// <summary>
        /// Отпускание клавиши.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape cancels the tool, and Handled stops later handlers from acting on the
                // same key.
                Cancel();
                e.Handled = true;
            }
        }

        /// <summary>
        /// The default mouse and overlay handlers do nothing; subclasses override only the events
        /// they need.
        /// </summary>
        public virtual void OnMouseUp(System.Windows.Input.MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {

        }

        public virtual void OnDoubleClick(MouseButton button, Point3D mouseLocation)
        {

        }

        public virtual void OnMouseDown(System.Windows.Input.MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {

        }

        public virtual void OnMouseMove(System.Windows.Input.MouseEventArgs mouseArgs, Point3D mouseLocation)
        {

        }

        public virtual void DrawOverlay(Point3D mouseLocation)
        {

        }
        #endregion

        /// <summary>
        /// Устанавливает видимость для Entity, содержащих графические представления заданного объекта модели WelraVo
        /// </summary>
        /// <param name="viewportLayout"></param>
        /// <param name="obj"></param>
        /// <param name="visible"></param>
        public static void SetVisibleEntities(devDept.Eyeshot.Model viewportLayout, object obj, bool visible)
        {
            // Without this guard a null obj would match every entity that carries no EntityData.
            if (obj == null) return;
            foreach (var entity in viewportLayout.Entities)
            {
                // Compares references, since both sides are typed object.
                if (entity.EntityData == obj)
                {
                    var block_reference = entity as BlockReference;
                    // For a block reference whose block is found, the block's own entities are
                    // shown or hidden rather than the reference. When the entity is not a block
                    // reference, or the lookup fails, the entity itself is changed.
                    if (block_reference != null && EyeShotEntityHelper.TryGetValue(block_reference, out Block blocks))
                    {
                        foreach (var block_entity in blocks.Entities)
                        {
                            block_entity.Visible = visible;
                        }
                    }
                    else
                    {
                        entity.Visible = visible;
                    }
                }
            }
        }

        #region Select Elements
        
        /// <summary>
        /// Метод выделения объекта.
        /// </summary>
        /// <param name="screen_rect_point1"></param>
        /// <param name="screen_rect_point2"></param>
        /// <param name="is_crossing"></param>
        /// <returns></returns>
        public List<telrara.Objects.IObject> GetObjectsInRect(System.Windows.Point screen_rect_point1, System.Windows.Point screen_rect_point2, bool is_crossing)
        {
            // Works on the linked viewport; the static overload holds the logic.
            return GetObjectsInRect(_viewportLayout, screen_rect_point1, screen_rect_point2, is_crossing);
        }
        public static List<telrara.Objects.IObject> GetObjectsInRect(devDept.Eyeshot.Model viewportLayout, System.Windows.Point screen_rect_point1, System.Windows.Point screen_rect_point2, bool is_crossing)
        {
            var objects = new List<telrara.Objects.IObject>();
            // A rectangle is used only when the two corners differ by more than one pixel on both
            // axes. A plain click or a thin drag falls through to the single-entity pick below.
            if (Math.Abs(screen_rect_point1.X - screen_rect_point2.X) > 1 && Math.Abs(screen_rect_point1.Y - screen_rect_point2.Y) > 1)
            {
                int xmin = (int)Math.Min(screen_rect_point1.X, screen_rect_point2.X);
                int xmax = (int)Math.Max(screen_rect_point1.X, screen_rect_point2.X);
                int ymin = (int)Math.Min(screen_rect_point1.Y, screen_rect_point2.Y);
                int ymax = (int)Math.Max(screen_rect_point1.Y, screen_rect_point2.Y);
                // Corners may come in any order. For example, (10.7, 20) and (3.2, 5) give xmin 3,
                // xmax 10, ymin 5 and ymax 20, so the rectangle is Rectangle(3, 5, 7, 15).
                Rectangle rect = new Rectangle(xmin, ymin, xmax - xmin, ymax - ymin);

                // Crossing mode takes entities that touch the rectangle; otherwise only entities
                // fully inside it are taken.
                int[] indexes = is_crossing ? viewportLayout.GetAllCrossingEntities(rect, true) : viewportLayout.GetAllEnclosedEntities(rect);
                foreach (var index in indexes)
                {
                    var ent = viewportLayout.Entities[index];
                    // Entities with no EntityData, or with data that is not an IObject, are
                    // skipped.
                    if (ent != null && ent.EntityData != null)
                    {
                        var obj = ent.EntityData as telrara.Objects.IObject;
                        if (obj != null)
                        {
                            objects.Add(obj);
                        }
                    }
                }
            }
            // Also runs when a rectangle found nothing, so a drag over empty space still picks the
            // entity under the first corner, if there is one.
            if (objects.Count == 0)
            {
                int entityIndex = viewportLayout.GetEntityUnderMouseCursor(new System.Drawing.Point((int)screen_rect_point1.X, (int)screen_rect_point1.Y), true);
                // A negative index means no entity lies under the point, and the list is returned
                // empty.
                if (entityIndex >= 0)
                {
                    var ent = viewportLayout.Entities[entityIndex];
                    if (ent != null && ent.EntityData != null)
                    {
                        var obj = ent.EntityData as telrara.Objects.IObject;
                        if (obj != null)
                        {
                            objects.Add(obj);
                        }
                    }
                }
            }
            return objects;
        }
        #endregion
    }
}
