/*
 * An interactive editor for the vertices of the current polyline object. On activation it copies
 * the object's vertices into a working list flattened to Z = 0 and hides the object's own
 * entities, so the overlay shows the edited shape instead. Mouse movement keeps the cursor
 * position on the XY plane and may switch to another polyline under the cursor. From the cursor
 * position the tool chooses one of three modes: drag a vertex, insert a point on a segment, or
 * delete a vertex. Each change is written back to the object's Vertices after a memento is
 * recorded in a model transaction. A right click commits the list and deactivates the tool.
 */
using System;
using telrara.Buses;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using welravo.BaseClasses;
using welravo.BaseClasses.Graphic;
using welravo.Model;
using welravo.Properties;
using System.Linq;
using System.Collections.Generic;
using telrara.Helpers;
using welravo;
using System.Drawing;
using System.Windows.Input;
using MouseButton = System.Windows.Input.MouseButton;

namespace welravo.Instruments.Graphic.Editing
{
    public class CEditVertexInstrument : CGraphicPushButtonInstrument
    {
        /// <summary>
        /// Polyline being edited; its entities stay hidden while it is active and are shown again
        /// when another object replaces it or on deactivation.
        /// </summary>
        private IPolylineObject _object = null;

        /// <summary>
        /// Working copy of the vertices with Z forced to 0; the overlay draws this list and hit
        /// tests run against it. It is null while the tool is inactive.
        /// </summary>
        private List<Point3D> _vertices;
        private bool _isLoop;
        /// <summary>
        /// Index of the vertex grabbed on mouse down, or -1 when no drag is in progress; while it
        /// is set, DeterminateState keeps the current mode.
        /// </summary>
        private int _edit_vertex_index = -1;
        private Point3D last_mouseLocation = new Point3D();
        /// <summary>
        /// Pick radius: screen distance in GetNearestPoint, world distance from a segment in
        /// GetNewPoint, and also the marker size.
        /// </summary>
        private readonly double _R = 10;
        /// <summary>
        /// The cursor must move more than this world distance from the press point before a grabbed
        /// vertex starts to follow it.
        /// </summary>
        private readonly double _EDIT_SENSIVITY = 0.01;
        private enum State
        {
            DELETE = 0,
            ADD,
            EDIT
        };
        private State _state = State.EDIT;
        /// <summary>
        /// Set when a double click deletes a vertex, so the mouse-up that follows does not also
        /// insert a point.
        /// </summary>
        private bool _last_click_is_double;
        /// <summary>
        /// Cursor position projected onto the XY plane, refreshed on every mouse move and used for
        /// all hit tests.
        /// </summary>
        private Point3D _current;
        /// <summary>
        /// Set after the first drag is committed, so later drags do not record another memento;
        /// Deactivate clears it.
        /// </summary>
        private bool _is_need_UpdateEntities = false;

        public override void initialize()
        {
            base.initialize();
            addComponentName("btnDeleteVertex");
            setToolTip("EditVertices");
        }

        public override void onCursorChanged()
        {
            base.onCursorChanged();

            if (_object != null)
                Activate();
        }
        protected override void Activate()
        {
            base.Activate();

            // Shows the entities of the previously edited object again before switching, so a
            // re-activation leaves none of them hidden.
            if (_object != null)
                SetVisibleEntities(_viewportLayout, _object, true);

            _object = getCurrentObject() as IPolylineObject;


            // If the current object is not a polyline there is nothing to edit, so the tool turns
            // itself off.
            if (_object == null)
            {
                Deactivate();
                return;
            }

            _edit_vertex_index = -1;

            _vertices = new List<Point3D>();
            _isLoop = _object.IsVertexLoop;
            SetVisibleEntities(_viewportLayout, _object, false);

            foreach (var vertex in _object.Vertices)
            {
                // Each vertex is cloned before Z is set to 0, so flattening the working copy does
                // not alter the object's points.
                var clone = (vertex.Clone() as Point3D);
                clone.Z = 0;
                _vertices.Add(clone);
            }
        }
        protected override void Deactivate()
        {
            // Rebuilds the object's entities from its Vertices, which also brings back the
            // geometry hidden during editing.
            if (_object != null)
                _object.UpdateEntities();

            _object = null;

            _vertices = null;
            _edit_vertex_index = -1;
            _is_need_UpdateEntities = false;

            base.Deactivate();
        }

        /// <summary>
        /// Returns the index of the vertex closest to mouseLocation on screen, or -1. Both points
        /// are converted to screen coordinates, so R is measured in pixels whatever the zoom.
        /// Example with R = 10: screen distances 12, 4 and 7 keep indices 1 and 2, and sorting
        /// returns 1. A distance equal to R does not count.
        /// </summary>
        public int GetNearestPoint(List<Point3D> points, Point3D mouseLocation, double R)
        {
            int result = -1;

            List<Point3D> vertices_screen = Utils.WorldToScreen(_viewportLayout, points);
            Point3D mouseLocation_screen = Utils.WorldToScreen(_viewportLayout, new List<Point3D>() { mouseLocation }).First();

            List<KeyValuePair<int, double>> nearVertices = new List<KeyValuePair<int, double>>();
            for (int i = 0; i < vertices_screen.Count; ++i)
            {
                Vector3D v = new Vector3D(vertices_screen[i], mouseLocation_screen);
                if (v.Length < R)
                    nearVertices.Add(new KeyValuePair<int, double>(i, v.Length));
            }

            //sort by distance
            nearVertices.Sort((KeyValuePair<int, double> x, KeyValuePair<int, double> y) => { return x.Value.CompareTo(y.Value); });

            if (nearVertices.Count > 0)
                result = nearVertices.First().Key;

            return result;
        }

        /// <summary>
        /// Draws the working polyline with its markers and then highlights the pending action: red
        /// for the vertex a double click would delete, blue for where a click would insert, yellow
        /// for the vertex being dragged. The mode found here is also stored in _state.
        /// </summary>
        public override void DrawOverlay(Point3D mouseLocation)
        {
            if (_vertices == null)
                return;
            _viewportLayout.renderContext.SetLineSize(5, true);

            if (_vertices.Count > 1)
            {
                if (_isLoop)
                    DrawLineLoop(_vertices);
                else
                    DrawLineStripWorld(_vertices);
            }
            DrawMarker(_vertices, _R);

            // Before the first mouse move _current is still null, so the overlay's mouse location
            // is used once.
            if (_current == null)
                _current = mouseLocation;

            //Определяем ближайшие точки
            _state = DeterminateState(_current);
            if (_state == State.DELETE)
            {
                int nearestIndex = GetNearestPoint(_vertices, _current, _R);
                if (nearestIndex >= 0)
                    DrawColorMarker(new List<Point3D>() { _vertices[nearestIndex] }, System.Drawing.Color.Red, _R);
            }
            else if (_state == State.ADD)
            {
                int i_to_insert;
                Point3D to_insert = GetNewPoint(_vertices, _current, out i_to_insert);
                if (to_insert != null)
                    DrawColorMarker(new List<Point3D>() { to_insert }, System.Drawing.Color.Blue, _R);
            }
            else if (_state == State.EDIT &&
                _edit_vertex_index >= 0)
            {
                DrawColorMarker(new List<Point3D>() { _vertices[_edit_vertex_index] }, System.Drawing.Color.Yellow, _R);
            }

            if (_vertices.Count > 1)
            {
                // For a loop the first vertex is added again at the end, so the closing segment is
                // labelled as well.
                List<Point3D> vertices_mark = new List<Point3D>(_vertices);
                if (_isLoop)
                    vertices_mark.Add(_vertices[0]);

                EyeShotTextHelper.MarkLines(_viewportLayout, vertices_mark);
            }

        }

        /// <summary>
        /// True unless the object has a fixed vertex count and the working list has already reached
        /// it.
        /// </summary>
        private bool IsAddVertexAllowed
        {
            get
            {
                var fixed_vertex_count_object = _object as IFixedVertexCountObject;
                return fixed_vertex_count_object == null || _vertices.Count < fixed_vertex_count_object.FixedVertexCount;
            }
        }

        /// <summary>
        /// Finds the point on the nearest segment within _R of the cursor and returns it with the
        /// segment's start index in index, or null and -1. A vertical plane through a, b and b + Z
        /// projects the cursor onto line ab. Example: a = (0,0), b = (10,0), cursor (4,3) gives
        /// foot (4,0) at distance 3; ac = 4 and bc = 6 are both shorter than ab = 10, so the foot
        /// lies inside the segment and index is 0.
        /// </summary>
        private Point3D GetNewPoint(List<Point3D> vertices, Point3D current, out int index)
        {
            Point3D result = null;
            index = -1;

            if (vertices.Count > 1
                && IsAddVertexAllowed)
            {
                double min_R = double.MaxValue;
                int count = vertices.Count;
                // An open polyline has one segment fewer than vertices; a loop also tests the
                // closing segment from the last vertex back to vertex 0.
                if (!_isLoop)
                    --count;

                for (int i = 0; i < count; ++i)
                {
                    Point3D a = vertices[i];
                    Point3D b = vertices[(i + 1) % vertices.Count];

                    devDept.Geometry.Plane plane = new devDept.Geometry.Plane(a, b, b + new Point3D(0, 0, 1));
                    Point2D project = plane.Project(current);
                    Point3D pointAt = plane.PointAt(project);

                    double R = new Vector3D(current, pointAt).Length;

                    if (R <= _R)
                    {
                        Vector3D ab = new Vector3D(a, b);
                        Vector3D ac = new Vector3D(a, pointAt);
                        Vector3D bc = new Vector3D(b, pointAt);

                        // The foot must lie strictly between a and b; a foot on the extension of
                        // the line is rejected.
                        if (ab.Length > ac.Length && ab.Length > bc.Length)
                        {
                            if (min_R > R)
                            {
                                min_R = R;
                                result = pointAt;
                                index = i;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Сохраняет состояние вершин
        /// </summary>
        private void MementoVertices()
        {
            // The memento is taken only under a transaction model; otherwise the change is applied
            // with nothing recorded.
            if (_model is ITransactionModel transactionModel)
            {
                using (CStartTransactionModel.Transaction(transactionModel))
                {
                    CPropertyHelper.SetMemento(_object.getProperty("Vertices"));
                }
            }
        }

        /// <summary>
        /// Left release: finishes a drag in edit mode, or in add mode inserts a point on a segment.
        /// Right release: commits the working list and deactivates. Every path that reaches the end
        /// resets the drag index and sends a save-state message.
        /// </summary>
        public override void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {
            if (_vertices == null)
            {
                _edit_vertex_index = -1;
                return;
            }
            if (ChangedButton == MouseButton.Left)
            {
                if (_state == State.EDIT)
                {
                    if (_object != null)
                    {
                        int i = _edit_vertex_index;
                        if (i != -1)
                        {
                            // Hit test at the release position: if a point object's entity lies
                            // under the cursor, the vertex takes a clone of that point's location;
                            // otherwise it takes the raw mouse location.
                            System.Drawing.Point screen = RenderContextUtility.ConvertPoint(_viewportLayout.GetMousePosition(mouseArgs));
                            int nearestId = _viewportLayout.GetEntityUnderMouseCursor(screen, true);

                            // The memento must be taken before Vertices changes so that it holds
                            // the values from before the drag.
                            if (!_is_need_UpdateEntities)
                            {
                                MementoVertices();
                            }

                            if (nearestId >= 0)
                            {
                                Entity nearestEntity = _viewportLayout.Entities[nearestId];

                                IPointObject pointObject = nearestEntity != null ? nearestEntity.EntityData as IPointObject : null;
                                if (pointObject != null)
                                {
                                    _vertices[i] = pointObject.Location.Clone() as Point3D;
                                    _object.Vertices[i] = pointObject.Location.Clone() as Point3D;
                                }
                                else
                                {
                                    _vertices[i] = mouseLocation;
                                    _object.Vertices[i] = mouseLocation;
                                }
                            }
                            else
                            {
                                _vertices[i] = mouseLocation;
                                _object.Vertices[i] = mouseLocation;
                            }
                            // Sends the popup-menu query with the changed object, after which the
                            // object's entity is selected.
                            MessageBus.sendQuery((int)welravo.Info.WelraVoQueryCode.GET_POPUP_MENU_ITEMS, "Object", _object);

                            if (_object != null)
                            {
                                _is_need_UpdateEntities = true;

                                _object.GetEntity().Selected = true;
                            }
                        }
                    }
                }
                else
                {
                    // The mode is worked out again from the cursor, so a release in delete mode
                    // over a vertex changes nothing.
                    if (DeterminateState(_current) == State.ADD)
                    {
                        if (!_last_click_is_double)
                        {
                            Point3D to_insert;
                            int index;
                            to_insert = GetNewPoint(_vertices, _current, out index);
                            if (to_insert != null
                                && index >= 0)
                            {
                                // The new point goes after the segment's start vertex; for a
                                // loop's closing segment that is the end of the list.
                                _vertices.Insert(index + 1, to_insert);

                                // The memento comes after the working list changes but before
                                // Vertices is set, so it still holds the object's earlier
                                // vertices.
                                MementoVertices();
                                _object.Vertices = new List<Point3D>(_vertices);
                            }
                        }

                        _last_click_is_double = false;
                    }
                    // After any non-edit release the stored mode returns to add until the next
                    // overlay pass works it out again.
                    _state = State.ADD;
                }
            }
            else if (ChangedButton == MouseButton.Right)
            {
                // A copy of the list is assigned, so later edits to the working list cannot change
                // the committed vertices.
                _object.Vertices = new List<Point3D>(_vertices);

                _object.UpdateEntities();
                _object = null;
                Deactivate();
            }
            _edit_vertex_index = -1;

            MessageBus.sendMessage((int)telrara.Info.MessageCode.APP_SAVE_STATE, null);
        }

        /// <summary>
        /// A left double click in delete mode removes the vertex nearest the cursor, records a
        /// memento and assigns a copy of the list to the object.
        /// </summary>
        public override void OnDoubleClick(MouseButton button, Point3D e)
        {
            _edit_vertex_index = -1;

            if (_vertices == null)
                return;
            if (button == MouseButton.Left)
            {
                if (DeterminateState(_current) == State.DELETE)
                {
                    int index = GetNearestPoint(_vertices, _current, _R);
                    if (index >= 0)
                    {
                        _last_click_is_double = true;
                        _vertices.RemoveAt(index);

                        MementoVertices();
                        _object.Vertices = new List<Point3D>(_vertices);
                    }
                }
            }
        }

        /// <summary>
        /// While a vertex is grabbed the stored mode is kept. Otherwise the mode is delete when a
        /// vertex is within _R pixels and add when none is. Delete is refused below the minimum
        /// size: a loop with 3 vertices or an open polyline with 2 keeps its previous mode.
        /// </summary>
        private State DeterminateState(Point3D current)
        {
            State result = _state;
            if (_edit_vertex_index < 0)
            {
                result = GetNearestPoint(_vertices, current, _R) >= 0 ? State.DELETE : State.ADD;
                int min_count = _isLoop ? 3 : 2;
                if (result == State.DELETE && _vertices.Count <= min_count)
                    result = _state;
            }
            return result;
        }

        /// <summary>
        /// A left press grabs the vertex nearest the cursor, if any, and stores the press location
        /// for the drag threshold.
        /// </summary>
        public override void OnMouseDown(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {
            _edit_vertex_index = -1;
            if (ChangedButton == MouseButton.Left)
            {
                last_mouseLocation = mouseLocation;
                _edit_vertex_index = GetNearestPoint(_vertices, _current, _R);
            }
        }
        /// <summary>
        /// Moves a grabbed vertex, picks another polyline under the cursor when the current one is
        /// not there, updates _current on the XY plane and requests a redraw.
        /// </summary>
        public override void OnMouseMove(MouseEventArgs mouseArgs, Point3D mouseLocation)
        {
            if (_edit_vertex_index >= 0)
            {
                // Example: a press at (0,0) followed by a move to (0.005,0) is below the 0.01
                // threshold, so nothing moves; once edit mode starts, every later move updates the
                // vertex.
                if (_state == State.EDIT ||
                    Point3D.Distance(last_mouseLocation, mouseLocation) > _EDIT_SENSIVITY)
                {
                    _state = State.EDIT;
                    if (CGraphicSettings.SnapToGrid)
                    {
                        Utils.SnapToGrid(mouseLocation, _viewportLayout.GetGrid().Step);
                    }
                    _vertices[_edit_vertex_index] = mouseLocation;
                }
            }

            System.Windows.Point screen_windows_point = _viewportLayout.GetMousePosition(mouseArgs);
            System.Drawing.Point screen_point = new System.Drawing.Point((int)screen_windows_point.X, (int)screen_windows_point.Y);

            // The object's entities are shown only for the hit test, so the crossing query can
            // find them, and are then hidden again. Edit mode skips the test, so a drag never
            // switches objects.
            SetVisibleEntities(_viewportLayout, _object, true);
            int[] entities = _state == State.EDIT ? new int[0] :
                _viewportLayout.GetAllCrossingEntities(
                new System.Drawing.Rectangle(screen_point, new System.Drawing.Size(1, 1)), true);
            SetVisibleEntities(_viewportLayout, _object, false);

            if (entities.Length > 0)
            {
                List<Entity> entity_list = new List<Entity>();
                List<IObject> objectList = new List<IObject>();
                List<IObject> visibleObjectList = new List<IObject>();

                foreach (int i in entities)
                {
                    var entity = _viewportLayout.Entities[i];
                    entity_list.Add(entity);
                    var o = entity.EntityData as IPolylineObject;

                    if (o != null)
                    {
                        objectList.Add(o);

                        if (entity.Visible)
                            visibleObjectList.Add(o);
                    }
                }

                foreach (var e in entity_list)
                {
                    IObject entityObject = e.EntityData as IObject;

                    if (entityObject != null)
                    {
                        if (entityObject == _object)
                        {
                            entity_list.Clear();
                            break;
                        }
                    }
                }

                bool isCurrentObjectUnderCursor = false;
                foreach (var o in objectList)
                {
                    if (getCurrentObject() == o)
                        isCurrentObjectUnderCursor = true;
                }

                // Only when the current object is not under the cursor does the tool switch to the
                // first visible polyline there that is not a point object. The old object's
                // entities are rebuilt first, then Activate rereads the vertices.
                if (!isCurrentObjectUnderCursor)
                {
                    foreach (var o in visibleObjectList)
                    {
                        if (getCurrentObject() != o &&
                            (!(o is IPointObject)))
                        {
                            _object?.UpdateEntities();

                            setCurrentObject(o);
                            Activate();

                            break;
                        }
                    }
                }
            }

            // The screen position is projected onto the world XY plane, which keeps hit tests
            // consistent with the flattened vertices.
            _viewportLayout.ScreenToPlane(RenderContextUtility.ConvertPoint(_viewportLayout.GetMousePosition(mouseArgs)), devDept.Geometry.Plane.XY, out _current);

            _viewportLayout.Invalidate();
        }

        /// <summary>
        /// Limits the tool to polyline objects that are not point objects; anything else gives
        /// null.
        /// </summary>
        protected override IObject castToParent(IObject obj)
        {
            if (obj is IPointObject)
                return null;
            else
                return obj as IPolylineObject;
        }
    }
}
