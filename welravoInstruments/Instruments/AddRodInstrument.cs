/*
 * Places a rod under the model's first IProtectionManager. Activate creates the rod at once and,
 * when the current object has a graphic entity, lets the user drag that entity, with OnMouseMove
 * keeping its box center under the cursor. A left click writes the cursor position into the object
 * and requests a repeat; any other button deletes it. Either way, Deactivate records the created
 * objects as a memento, empties the list, sends UPDATE_ALL_VIEWS and calls RepeatInstrument, while
 * Cancel deletes everything still in the list.
 */
using devDept.Geometry;
using telrara.Buses;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace welravo.Instruments
{
    public class AddRodInstrument : CWelraVoDrawableCreateObjectInstrument
    {
        /// <summary>
        /// The objects made by this activation; OnMouseUp works on its first entry, Deactivate
        /// records them and Cancel deletes them.
        /// </summary>
        private List<IObject> _created_objects;
        public override void initialize()
        {
            base.initialize();

            addClassName("CRod");

            addComponentName("btnAddRod");
            addComponentName("mnuAddRod");

            setToolTip("AddRod");
        }

        protected override IObject castToParent(IObject obj)
        {
            return _model.getFirstObject<IProtectionManager>();
        }

        protected override IObject findParent()
        {
            return castToParent(getCurrentObject());
        }

        protected override void Activate()
        {
            base.Activate();
            _created_objects = CreateObjects();
            // A cancelled creation is left alone; if there is no graphic entity to drag, the fresh
            // objects are removed through Cancel.
            if (!_CreatingCancelled)
            {
                if (getCurrentObject() is IGraphicObject graphicObject)
                {
                    _entity = graphicObject.GetEntity();
                    _is_draw_overlay = true;
                }
                else
                {
                    Cancel();
                }
            }
        }

        protected void MoveTo(IObject obj, Point3D point3D)
        {
            if (obj is IPointObject point_obj)
            {
                // An equal location is not reassigned, but UpdateEntities still refreshes the
                // entity that OnMouseMove may have translated.
                if (point3D.Equals(point_obj.Location))
                {
                    point_obj.UpdateEntities();
                    return;
                }

                // Assigns a clone, so later changes to the passed point do not reach the object.
                point_obj.Location = point3D.Clone() as Point3D;
            }
        }

        public override void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null) return;

            IObject obj = _created_objects.FirstOrDefault();
            // Nothing is moved or deleted unless the first created object is a point object; the
            // session ends in all cases.
            if (obj is IPointObject)
            {
                if (ChangedButton == MouseButton.Left)
                {
                    MoveTo(obj, mouseLocation);
                    IsRepeatInstrument = true;
                }
                else
                {
                    DeleteObject(obj);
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
                if (_model is ITransactionModel model)
                {
                    model.SetMemento(_created_objects);
                }
                // Emptying the list after the memento keeps a later Cancel from deleting the
                // committed rod.
                _created_objects.Clear();
            }
            MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_ALL_VIEWS);
            RepeatInstrument();
        }

        public override void Cancel()
        {
            // The predicate deletes each object and returns true, so the list ends up empty.
            _created_objects?.RemoveAll(obj => { DeleteObject(obj); return true; });
            base.Cancel();
        }

        public override void OnMouseMove(MouseEventArgs mouseArgs, Point3D mouseLocation)
        {
            if (!_is_draw_overlay || _viewportLayout == null || _entity == null) return;

            // The entity's box center, flattened to Z = 0; for example, a min of (2,2,0) and a max
            // of (4,6,3) give (3,4,0).
            var ent_center = (_entity.BoxMax + _entity.BoxMin) / 2;
            ent_center.Z = 0;

            var delta = Vector3D.Subtract(mouseLocation, ent_center);

            // Cursor moves shorter than 0.1 skip the translate and regen: a cursor at (3,4.05,0)
            // gives a length of 0.05, and nothing moves.
            if (delta.Length > 0.1)
            {
                _entity.Translate(delta);
                _viewportLayout.Entities.Regen();
                _viewportLayout.Invalidate();
            }
        }

        /// <summary>
        /// Empty override: no overlay lines are drawn, and the moved entity is the only feedback.
        /// </summary>
        public override void DrawOverlay(Point3D mouseLocation)
        {

        }
    }
}
