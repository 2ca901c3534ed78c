/*
 * Drives the Eyeshot viewport through message bus codes. These cover redrawing, rebuilding all
 * entities, switching between a 2D top-down orthographic mode and a 3D perspective mode, aiming
 * the camera at an entity, toggling protector labels, and storing or restoring the camera with the
 * project. A rebuild clears the viewport and each graphic object's entities, updates every
 * IGraphicObject with buildings last, then re-applies selection and the 2D/3D mode. Selection
 * follows the cursor: the current object, or each member of a current group, is marked selected
 * and the others are cleared. The ConfigBus "Is2DView" parameter is the shared switch read by the
 * camera, view-mode and storage code.
 */
using telrara.Buses;
using telrara.Helpers;
using telrara.Info;
using telrara.Objects;
using telrara.Views;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using devDept.Graphics;
using System;
using System.Collections.Generic;
using System.Linq ;
using System.Windows ;
using System.Windows.Threading;
using Entity = devDept.Eyeshot.Entities.Entity;
using IObject = telrara.Objects.IObject;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using welravo.Objects;
using telrara.Executors;

namespace welravo.Views
{
    //--------------------------------------------------------------------------------------
    public class GraphicModelView : CCursorView
    {
        //----------------------------------------------------------------------------------
        protected devDept.Eyeshot.Model? _viewport;

        /// <summary>
        /// Null until the first mode update or camera restore. It records the last applied mode so
        /// that leaving 2D can reset the camera to FrontLeftTop.
        /// </summary>
        private bool? _prevIs2DView;

        //----------------------------------------------------------------------------------
        public override bool isCreatable()
        {
            return true;
        }
        public override void initialize()
        {
            base.initialize();

            // Name of the Eyeshot Model control that arrives through linkWithControl.
            addComponentName("viewportLayout1");

            MessageBus.subscribeToMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, (o) => _viewport?.Invalidate());
            MessageBus.subscribeToMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, (o) => _viewport?.Invalidate());
            MessageBus.subscribeToMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_RECREATE_ALL_ENTITIES, OnRecreateAllEntities);

            MessageBus.subscribeToMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_UPDATE_2D3D_VIEW, (o) => Update2D3DView());
            MessageBus.subscribeToMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_UPDATE_SELECTED_ENTITY, (o) => onCursorChanged());

            // The camera is saved when a project save starts and restored when an open finishes.
            // The message argument may carry the view object; otherwise one is looked up or
            // created.
            MessageBus.subscribeToMessage((int)MessageCode.PROJECT_SAVE_STARTED, (o) => StoreCameraView(o));
            MessageBus.subscribeToMessage((int)MessageCode.PROJECT_OPEN_FINISHED, (o) => RestoreCameraView(o));

            MessageBus.subscribeToMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_LOOK_AT_ENTITY, (o) => LookAtEntity(o));
            MessageBus.subscribeToMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_UPDATE_PROTECTOR_LABELS, (o) => UpdateProtectorLabelsVisibility());
        }

        //---------------------------------------------------------------------------
        private void UpdateProtectorLabelsVisibility()
        {
            // Runs on the main thread and waits, so the labels are updated by the time the call
            // returns, whatever thread sent the message.
            ThreadHelper.RunInMainThreadWait(() =>
            {
                var isVisible = ConfigBus.getParameter("IsProtectorLabelsVisible", true);
                foreach (var label in _viewport!.Labels)
                {
                    // Only labels whose LabelData is an ISparkProtector are switched; other labels
                    // keep their visibility.
                    if (label.LabelData is ISparkProtector)
                    {
                        label.Visible = isVisible;
                    }
                }
                _viewport.Invalidate();
            });
        }

        private void LookAtEntity(object o)
        {
            if (o is Entity entity)
            {
                var entityLocation = Utils.GetEntityLocation(entity);
                // Animation is enabled only for this move. DoEvents lets pending UI work run
                // before it is turned back off.
                _viewport!.AnimateCamera = true;
                // In 2D the camera moves above the entity at its current height, keeping the view
                // top-down.
                if (ConfigBus.getParameter("Is2DView", false))
                {
                    var cameraPoint = (entityLocation as Point2D)!.Clone() as Point3D; // тут может получиться, что у entityLocation нулевой Z 
                    cameraPoint!.Z = _viewport.Camera.Location.Z; // а из-за этого азимут и поворот пересчитываются в этой точке              
                    _viewport.OrientCamera(cameraPoint, entityLocation);
                }
                else
                {
                    // In 3D the camera keeps its position and only turns toward the entity.
                    _viewport.OrientCamera(_viewport.Camera.Location, entityLocation);
                }
                _viewport.Invalidate();
                ThreadHelper.DoEvents();
                _viewport.AnimateCamera = false;
            }
        }

        //---------------------------------------------------------------------------
        public override void linkWithControl(object control)
        {
            // Only an Eyeshot Model is linked; any other control is ignored.
            if (control is devDept.Eyeshot.Model)
            {
                _viewport = control as devDept.Eyeshot.Model;
            }
        }
        protected void OnRecreateAllEntities(Object obj)
        {
            RecreateAllEntities();
        }
        /// <summary>
        /// Intentionally empty: the viewport is refreshed through messages and cursor changes
        /// instead.
        /// </summary>
        public override void update()
        {
        }
        private void Reset()
        {
            _viewport!.ActionMode = actionType.None; // Resets Camera action to default (whether 2D or 3D)

            // Entities, blocks and materials are cleared from the viewport, and each
            // IGraphicObject gets ClearEntity, so viewport and objects are emptied together before
            // Create.
            _viewport.Clear();
            _viewport.Blocks.Clear();
            _viewport.Materials.Clear();

            foreach (var graphicModelObject in _model.getObjectsCast<IGraphicObject>())
            {
                graphicModelObject.ClearEntity();
            }
        }
        //---------------------------------------------------------------------------
        private void Create()
        {
            var currentObject = getCurrentObject();
            List<IObject> objects = new List<IObject>();
            if (currentObject is CGroupObject groupObject)
                objects.AddRange(groupObject.getObjects());
            else
                objects.Add(currentObject);

            // Non-building objects are updated at once, while buildings are collected and updated
            // after all of them.
            List<IBuilding> buildings = new List<IBuilding>();
            foreach (var graphicModelObject in _model.getObjectsCast<IGraphicObject>())
            {
                var building = graphicModelObject as IBuilding;
                if (building != null)
                {
                    buildings.Add(building);
                }
                else
                {
                    graphicModelObject.UpdateEntities();
                }
            }
            // buildings are last to make their zone more transparent
            foreach (var building in buildings)
            {
                building.UpdateEntities();
            }
        }

        public void RecreateAllEntities()
        {
            // Called off the UI thread, the rebuild is re-run on the main thread and waited for,
            // so the caller returns only after it finishes.
            if (!_viewport!.Dispatcher.CheckAccess())
            {
                ThreadHelper.RunInMainThreadWait(RecreateAllEntities);
                return;
            }

            // Reset must come before Create so new entities go into an empty viewport. Selection
            // and the 2D/3D mode are then applied to the new entities.
            Reset();
            Create();
            onCursorChanged();
            Update2D3DView();
        }

        private void Update2D3DView()
        {
            ThreadHelper.RunInMainThreadWait(() =>
            {
                var new2DView = ConfigBus.getParameter("Is2DView", false);
                // 2D mode turns rotation off, hides the view cube, forces orthographic projection
                // and a top view. Exceptions from SetView are swallowed so the mode switch still
                // completes.
                if (new2DView)
                {
                    // Disable 3D rotation around Z-axis and use 2D pan instead
                    _viewport!.Rotate.Enabled = false;
                    _viewport.GetViewCubeIcon().Visible = false;

                    var camera = _viewport.Camera;
                    if (camera.ProjectionMode != projectionType.Orthographic)
                    {
                        camera.ProjectionMode = projectionType.Orthographic;
                    }
                    _viewport.AdjustNearAndFarPlanes();
                    try
                    {
                        _viewport.SetView(viewType.Top, false, _viewport.AnimateCamera);
                    }
                    catch { }
                }
                else
                {
                    // Enable 3D rotation around Z-axis instead of 2D pan
                    _viewport!.Rotate.Enabled = true;
                    _viewport.GetViewCubeIcon().Visible = true;

                    if (_viewport.Camera.ProjectionMode != projectionType.Perspective)
                    {
                        _viewport.Camera.ProjectionMode = projectionType.Perspective;
                    }
                    // The camera is reset only when switching away from 2D. A first call, where
                    // the previous mode is null, or a 3D-to-3D update keeps the current camera.
                    if (_prevIs2DView == true)
                    {
                        // set 3D view if ajusting view from 2D (to avoid bad lighting)
                        try
                        {
                            _viewport.SetView(viewType.FrontLeftTop, false, _viewport.AnimateCamera);
                        }
                        catch { }
                    }
                }
                // Recorded after applying, so the next call can tell whether the mode changed.
                _prevIs2DView = new2DView;
                _viewport.Invalidate();
            });
        }

        private IGraphicModelViewObject? GetGraphicModelViewObject()
        {
            IGraphicModelViewObject? viewObject = null;
            // Returns the single existing view object, or creates one through a CREATE_OBJECT
            // query when none exists. It returns null when there is more than one.
            var viewObjects = Model.getObjectsCast<IGraphicModelViewObject>();
            if (!viewObjects.Any())
            {
                // if the view object doesn't exist yet, create it
                CQuery query = new CQuery((int)QueryCode.CREATE_OBJECT);
                query.setParameter("ClassName", "CGraphicModelViewObject");
                MessageBus.sendQuery(query);
                viewObject = query.getParameter<IObject>("Object") as IGraphicModelViewObject;
            }
            else if (viewObjects.Count == 1)
            {
                viewObject = viewObjects[0];
            }
            return viewObject;
        }

        private void StoreCameraView(object obj)
        {
            // An object passed with the message takes precedence over the lookup.
            var cameraViewObj = (obj as IGraphicModelViewObject) ?? GetGraphicModelViewObject();
            if (cameraViewObj != null)
            {
                _viewport!.SaveView(out var camera);
                using var _ = camera; // в камере много контролов, надо этот ресурс очищать
                // The 2D flag is saved with the camera so a restore can put the same mode back.
                cameraViewObj.Is2DView = ConfigBus.getParameter("Is2DView", false);
                cameraViewObj.SetCamera(camera!);
            }
        }
        private void RestoreCameraView(object obj)
        {
            // Re-runs itself on the main thread and waits when called from another thread.
            if (!ThreadHelper.IsMainThread())
            {
                ThreadHelper.RunInMainThreadWait(() => RestoreCameraView(obj));
                return;
            }

            var cameraViewObj = (obj as IGraphicModelViewObject) ?? GetGraphicModelViewObject();
            if (cameraViewObj != null)
            {
                var camera = cameraViewObj.GetCamera()!;

                // Restore sets both ConfigBus and _prevIs2DView, so a later 2D/3D toggle compares
                // against the restored mode.
                ConfigBus.setParameter("Is2DView", cameraViewObj.Is2DView);
                _prevIs2DView = cameraViewObj.Is2DView;
                _viewport!.RestoreView(camera);
                _viewport.AdjustNearAndFarPlanes();
                _viewport.Invalidate();
                // Notifies Is2DViewInstrument so it can reflect the restored mode.
                MessageBus.sendMessage((int)MessageCode.UPDATE_INSTRUMENTS, "Is2DViewInstrument");
            }
        }

        //----------------------------------------------------------------------------------
        public override void onCursorChanged()
        {
            base.onCursorChanged();
            var currentObject = getCurrentObject();
            var objects = new List<IObject>();
            // A group contributes its members and any other object is taken alone. A null cursor
            // leaves the list empty, so every object is deselected.
            if (currentObject is CGroupObject groupObject)
                objects.AddRange(groupObject.getObjects());
            else if (currentObject != null)
                objects.Add(currentObject);

            var selected = new List<ISelectedEntityObject>();
            // Objects not in the list are deselected during the loop and the matching ones are
            // selected after it, so every deselect call comes before any select.
            foreach (var selectedEntityObject in _model.getObjectsCast<ISelectedEntityObject>())
            {
                if (objects.Contains(selectedEntityObject as IObject))
                    selected.Add(selectedEntityObject);
                else
                    selectedEntityObject.SetSelectedEntity(false);
            }
            selected.ForEach(o => o.SetSelectedEntity(true));

            _viewport!.Invalidate();
        }
    }
}
