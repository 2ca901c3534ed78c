/*
 * Three instruments place a new tank (spherical, horizontal, vertical) by creating it first and
 * then letting the mouse drag it into position. Activate creates the objects and takes the graphic
 * entity of the current object. OnMouseMove then translates that entity so its footprint centre
 * follows the cursor. OnMouseUp commits the position with the left button or deletes the object
 * with any other button, then always calls Deactivate. Deactivate hands the created list to the
 * transaction model and clears it, so a later Cancel deletes nothing. Cancel deletes whatever is
 * still in the list. The three classes differ only in the class and component names registered in
 * initialize.
 */
using telrara;
using telrara.Buses;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using devDept.Eyeshot;
using devDept.Geometry;
using welravo.BaseClasses;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MouseButton = System.Windows.Input.MouseButton;

namespace welravo.Instruments
{
    public class AddTankSphericalInstrument : CWelraVoDrawableCreateObjectInstrument
    {
        /// <summary>
        /// Objects made by the current placement. Deactivate empties this list and Cancel deletes
        /// its entries, so it holds objects only between creation and commit.
        /// </summary>
        List<IObject> _created_objects = null;

        public override void initialize()
        {
            base.initialize();
            addClassName("CTankSpherical");
            addComponentName("btnAddTankSpherical");
            addComponentName("mnuAddTankSpherical");
            setToolTip("AddTankSpherical");
        }
        /// <summary>
        /// The argument is ignored: the parent is always the model's first IZonesManager, so a new
        /// tank goes there whatever is selected.
        /// </summary>
        protected override IObject castToParent(IObject obj)
        {
            return _model.getFirstObject<welravo.BaseClasses.IZonesManager>();
        }
        protected override IObject findParent()
        {
            return castToParent(getCurrentObject());
        }
        protected override void Activate()
        {
            base.Activate();
            _created_objects = this.CreateObjects();
            // When creation went ahead, the current object is expected to be graphic; if it is
            // not, there is nothing to drag and the placement is cancelled.
            if (_CreatingCancelled == false)
            {
                var objGraphic = getCurrentObject() as IGraphicObject;
                if (objGraphic != null)
                {
                    _entity = objGraphic.GetEntity();
                    // Setting this flag is what lets the mouse handlers act; until then they
                    // return at once.
                    _is_draw_overlay = true;
                }
                else
                {
                    this.Cancel();
                }
            }
        }
        protected void MoveTo(IObject obj, Point3D point3D)
        {
            var pointObject = obj as IPointObject;
            if (pointObject != null)
            {
                // When the point is unchanged, reassigning Location is skipped and the entities
                // are refreshed directly instead.
                if (point3D.Equals(pointObject.Location))
                {
                    pointObject.UpdateEntities();
                    return;
                }
                // A clone is stored so the object does not hold the same Point3D instance as the
                // mouse location passed in.
                pointObject.Location = point3D.Clone() as Point3D;
            }
        }
        public override void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null)
                return;

            // Only the first created object is positioned. If it is not a point object, it is
            // neither moved nor deleted, but the instrument still deactivates.
            var createdObject = _created_objects.FirstOrDefault();
            if (createdObject is IPointObject)
            {
                if (ChangedButton == MouseButton.Left)
                {
                    MoveTo(createdObject, mouseLocation);
                    // A left click both places the tank and marks the instrument to repeat; any
                    // other button discards the new tank.
                    IsRepeatInstrument = true;
                }
                else
                {
                    DeleteObject(createdObject);
                }
            }
            Deactivate();
        }
        protected override void Deactivate()
        {
            base.Deactivate();
            _is_draw_overlay = false;
            _entity = null;
            if (_created_objects != null)
            {
                // The created objects go to SetMemento only when the model supports transactions.
                // The list is cleared either way, so Cancel cannot delete committed tanks
                // afterwards.
                var transactionModel = _model as ITransactionModel;
                if (transactionModel != null)
                    transactionModel.SetMemento(_created_objects);
                _created_objects.Clear();
            }
            MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_PROPERTY_VIEW);
            RepeatInstrument();
        }
        public override void Cancel()
        {
            // The predicate deletes each object and returns true, so every entry is deleted and
            // the list ends empty.
            _created_objects?.RemoveAll((obj) => { DeleteObject(obj); return true; });
            base.Cancel();
        }
        public override void OnMouseMove(MouseEventArgs mouseArgs, Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null || _entity == null)
                return;

            // Centre of the entity's bounding box projected to Z = 0. For example, box min (0,0,0)
            // and max (4,2,6) give (2,1,3), then (2,1,0). A mouse at (5,1,0) gives delta (3,0,0),
            // which is translated.
            Point3D center = (_entity.BoxMax + _entity.BoxMin) / 2.0;
            center.Z = 0.0;
            Vector3D delta = Vector3D.Subtract(mouseLocation, center);
            // Moves of 0.1 units or less are ignored, which avoids regenerating the viewport for
            // tiny jitter.
            if (delta.Length > 0.1)
            {
                // Only the preview entity moves here; the object's Location is set later, on mouse
                // up, through MoveTo.
                _entity.Translate(delta);
                _viewportLayout.Entities.Regen();
                _viewportLayout.Invalidate();
            }
        }
        /// <summary>
        /// Left empty because the preview is the translated entity itself, not an overlay drawing.
        /// </summary>
        public override void DrawOverlay(Point3D mouseLocation)
        {
        }
    }



    /// <summary>
    /// Horizontal tank placement, identical in behaviour to the spherical one apart from the
    /// registered names.
    /// </summary>
    public class AddTankHorizontalInstrument : CWelraVoDrawableCreateObjectInstrument
    {
        List<IObject> _created_objects = null;

        public override void initialize()
        {
            base.initialize();
            addClassName("CTankHorizontal");
            addComponentName("btnAddTankHorizontal");
            addComponentName("mnuAddTankHorizontal");
            setToolTip("AddTankHorizontal");
        }
        protected override IObject castToParent(IObject obj)
        {
            // The selection is ignored; new tanks always attach to the model's first
            // IZonesManager.
            return _model.getFirstObject<welravo.BaseClasses.IZonesManager>();
        }
        protected override IObject findParent()
        {
            return castToParent(getCurrentObject());
        }
        protected override void Activate()
        {
            base.Activate();
            _created_objects = this.CreateObjects();
            if (_CreatingCancelled == false)
            {
                var objGraphic = getCurrentObject() as IGraphicObject;
                if (objGraphic != null)
                {
                    _entity = objGraphic.GetEntity();
                    _is_draw_overlay = true;
                }
                else
                {
                    this.Cancel();
                }
            }
        }
        protected void MoveTo(IObject obj, Point3D point3D)
        {
            var pointObject = obj as IPointObject;
            if (pointObject != null)
            {
                if (point3D.Equals(pointObject.Location))
                {
                    pointObject.UpdateEntities();
                    return;
                }
                pointObject.Location = point3D.Clone() as Point3D;
            }
        }
        public override void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null)
                return;

            // Only the first created object is moved or deleted, and Deactivate runs whichever
            // button was released.
            var createdObject = _created_objects.FirstOrDefault();
            if (createdObject is IPointObject)
            {
                if (ChangedButton == MouseButton.Left)
                {
                    MoveTo(createdObject, mouseLocation);
                    IsRepeatInstrument = true;
                }
                else
                {
                    DeleteObject(createdObject);
                }
            }
            Deactivate();
        }
        protected override void Deactivate()
        {
            base.Deactivate();
            _is_draw_overlay = false;
            _entity = null;
            if (_created_objects != null)
            {
                // The memento is recorded before the list is cleared, so the committed tank
                // survives any later Cancel.
                var transactionModel = _model as ITransactionModel;
                if (transactionModel != null)
                    transactionModel.SetMemento(_created_objects);
                _created_objects.Clear();
            }
            MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_PROPERTY_VIEW);
            RepeatInstrument();
        }
        public override void Cancel()
        {
            // Deletes every created object and empties the list; when nothing was created, the
            // list is null and this step is skipped.
            if (_created_objects != null)
                _created_objects.RemoveAll((obj) => { DeleteObject(obj); return true; });
            base.Cancel();
        }
        public override void OnMouseMove(MouseEventArgs mouseArgs, Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null || _entity == null)
                return;

            // Bounding-box centre on the ground plane; the entity is shifted so this point lands
            // under the cursor.
            Point3D center = (_entity.BoxMax + _entity.BoxMin) / 2.0;
            center.Z = 0.0;
            Vector3D delta = Vector3D.Subtract(mouseLocation, center);
            if (delta.Length > 0.1)
            {
                _entity.Translate(delta);
                _viewportLayout.Entities.Regen();
                _viewportLayout.Invalidate();
            }
        }
        public override void DrawOverlay(Point3D mouseLocation)
        {
        }
    }


    /// <summary>
    /// Vertical tank placement, identical in behaviour to the other two tank instruments apart from
    /// the registered names.
    /// </summary>
    public class AddTankVerticalInstrument : CWelraVoDrawableCreateObjectInstrument
    {
        List<IObject> _created_objects = null;

        public override void initialize()
        {
            base.initialize();
            addClassName("CTankVertical");
            addComponentName("btnAddTankVertical");
            addComponentName("mnuAddTankVertical");
            setToolTip("AddTankVertical");
        }
        protected override IObject castToParent(IObject obj)
        {
            // Always returns the first IZonesManager, regardless of the current object.
            return _model.getFirstObject<welravo.BaseClasses.IZonesManager>();
        }
        protected override IObject findParent()
        {
            return castToParent(getCurrentObject());
        }
        protected override void Activate()
        {
            base.Activate();
            _created_objects = this.CreateObjects();
            if (_CreatingCancelled == false)
            {
                var objGraphic = getCurrentObject() as IGraphicObject;
                if (objGraphic != null)
                {
                    _entity = objGraphic.GetEntity();
                    _is_draw_overlay = true;
                }
                else
                {
                    this.Cancel();
                }
            }
        }
        protected void MoveTo(IObject obj, Point3D point3D)
        {
            var pointObject = obj as IPointObject;
            if (pointObject != null)
            {
                if (point3D.Equals(pointObject.Location))
                {
                    pointObject.UpdateEntities();
                    return;
                }
                pointObject.Location = point3D.Clone() as Point3D;
            }
        }
        public override void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null)
                return;

            // A left click commits the position and requests a repeat; any other button deletes
            // the tank. Deactivate follows in both cases.
            var createdObject = _created_objects.FirstOrDefault();
            if (createdObject is IPointObject)
            {
                if (ChangedButton == MouseButton.Left)
                {
                    MoveTo(createdObject, mouseLocation);
                    IsRepeatInstrument = true;
                }
                else
                {
                    DeleteObject(createdObject);
                }
            }
            Deactivate();
        }
        protected override void Deactivate()
        {
            base.Deactivate();
            _is_draw_overlay = false;
            _entity = null;
            if (_created_objects != null)
            {
                // The created objects are handed to SetMemento, then the list is cleared so Cancel
                // will not delete them.
                var transactionModel = _model as ITransactionModel;
                if (transactionModel != null)
                    transactionModel.SetMemento(_created_objects);
                _created_objects.Clear();
            }
            MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_PROPERTY_VIEW);
            RepeatInstrument();
        }
        public override void Cancel()
        {
            // Deletes all objects still pending, leaving the list empty before the base cancel
            // runs.
            _created_objects?.RemoveAll((obj) => { DeleteObject(obj); return true; });
            base.Cancel();
        }
        public override void OnMouseMove(MouseEventArgs mouseArgs, Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null || _entity == null)
                return;

            // Z is forced to 0 so the tank is moved in the ground plane towards the mouse point.
            Point3D center = (_entity.BoxMax + _entity.BoxMin) / 2.0;
            center.Z = 0.0;
            Vector3D delta = Vector3D.Subtract(mouseLocation, center);
            if (delta.Length > 0.1)
            {
                _entity.Translate(delta);
                _viewportLayout.Entities.Regen();
                _viewportLayout.Invalidate();
            }
        }
        public override void DrawOverlay(Point3D mouseLocation)
        {
        }
    }
}
