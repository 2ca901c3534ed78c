/*
 * Places a pillar at a point as an eight-sided cone plus a vertical line from the location up to
 * the set height. Both shapes are held in an Eyeshot Block, which a BlockReference with the same
 * id draws. Colour, location and orientation are properties whose changes rebuild the geometry.
 * Location and orientation go through OnGeometryChange, which does nothing while change
 * notification is disabled. Each rebuild removes the old block, its child entities and the
 * reference, builds new ones, and adds the block to the model before the reference, keeping the
 * previous selection state.
 */
using telrara.Buses;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.Objects.Properties;
using Resources = welravo.Properties.Resources;
using System.Collections.Generic;
using System.Drawing;

namespace welravo.Objects
{
    public class CPiller : CObject, IPiller
    {
        protected string _Description;

        protected int _Color;

        protected Point3D _Location = new Point3D(0, 0, 0);

        protected double _Height = 10;

        protected double _Orientation;

        protected Entity _entity;
        private devDept.Eyeshot.Block _block;

        public override void initialize()
        {
            base.initialize();

            
            var description = new CTextProperty("Description", this, nameof(_Description));
            description.DisplayName = Resources.Description;
            description.Category = "00_Identification";
            description.TextWrapping = System.Windows.TextWrapping.NoWrap;
            description.MinWidthEditField = 200;
            description.AcceptsReturn = true;
            addProperty(description);

            var color = new CColorProperty("Color", this, nameof(_Color));
            color.DisplayName = telrara.Properties.Resources.Color;
            color.Category = "00_Identification";
            color.Order = 3;
            color.WidthEditField = 200;
            color.OnChange = (_) => UpdateEntities();
            color.OnChangedByUser = (_) => telrara.Buses.MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_PROPERTY_VIEW);
            addProperty(color);
            // The default colour is written to the field directly, without going through the Color
            // setter.
            _Color = Utils.GetObjectColorARGB(this);

            var location = new CPoint3DProperty("Location", this, nameof(_Location));
            location.IsVisible = false;
            location.OnChange = (_) => OnGeometryChange();
            addProperty(location);

            var orientation = new CDoubleProperty("Orientation", this, nameof(_Orientation));
            orientation.IsVisible = false;
            orientation.OnChange = (_) => OnGeometryChange();
            addProperty(orientation);

            var height = new CDoubleProperty("Height", this, nameof(_Height));
            height.Category = "10_Calc";
            height.DisplayName = welravo.Properties.Resources.Height;
            height.MinValue = 1;
            height.MaxValue = 150;
            height.MeasureUnit = telrara.Properties.Resources.muMeter;
            height.Format = "0.##";
            // Height has only a user-edit callback, so a user change rebuilds the geometry and
            // refreshes the property view. Assigning the Height property writes the field and
            // triggers neither.
            height.OnChangedByUser = (_) => 
            { 
                OnGeometryChange(); 
                telrara.Buses.MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_PROPERTY_VIEW); 
            };
            addProperty(height);
        }

        public override string getDefaultName() => Resources.Piller;

        public override IObject castToParent(IObject obj) => obj?.Model?.getFirstObject<IZonesManager>();

        public string ImageName => "Piller.png";


        public string Description 
        { 
            get => _Description; 
            set => setPropertyValue(nameof(Description), value); 
        }

        public Color Color
        {
            get => telrara.Helpers.ColorHelper.ToColorSDC(_Color);
            set => setPropertyValue(nameof(Color), value.ToArgb());
        }

        public Point3D Location 
        { 
            get => _Location;
            set => setPropertyValue(nameof(Location), value); 
        }

        public double Orientation 
        { 
            get => _Orientation; 
            set => setPropertyValue(nameof(Orientation), value); 
        }

        public string ScreenshotCaption => Name;

        public double Height 
        {
            get => _Height;
            set => _Height = value;
        }

        public override void Destroy()
        {
            ClearEntity();
            base.Destroy();
        }

        public void UpdateEntities()
        {
            // The selection flag is captured before ClearEntity drops the reference, then set on
            // the new reference.
            var isSelected = _entity != null && _entity.Selected;

            ClearEntity();
            CreateEntity();
            if (isSelected)
                SetSelectedEntity(isSelected);
            AddToScene();

        }

        public void CreateEntity()
        {
            // The block is named with this object's id, and the BlockReference built at the end
            // uses the same id to point at it.
            _block = new devDept.Eyeshot.Block(getId());

            var topRadius = 0.01;
            // The base radius scales with height and the tip nearly closes. For example, height 10
            // gives a base radius of 0.2 and a tip radius of 0.01, with 8 sides.
            var mesh = Mesh.CreateCone(Height / 50, topRadius, Height, 8);
            
            mesh.LightWeight = true;
            mesh.LineWeight = float.NaN;
            mesh.ColorMethod = colorMethodType.byEntity;
            mesh.Color = Color;
            // The rotation about Z comes before the translation, so it acts while the mesh is
            // still at the origin. The mesh then moves to the location's X and Y at Z 0, and
            // Location.Z is not used for the cone.
            mesh.Rotate(_Orientation, Vector3D.AxisZ);
            mesh.Translate(_Location.X, _Location.Y, 0);
            mesh.EntityData = this;
            _block.Entities.Add(mesh);
            // The line runs from Location, including its Z, straight up to Z equal to Height at
            // the same X and Y.
            var linearPath = new  LinearPath(Location, new Point3D(Location.X, Location.Y, Height))
            {
                LineWeight = 2,
                LineWeightMethod = colorMethodType.byEntity,
                ColorMethod = colorMethodType.byEntity,
                Color = Color,
                EntityData = this
            };

            _block.Entities.Add(linearPath);

            _entity = new BlockReference(getId())
            {
                EntityData = this
            };
        }

        public void GetSnapPoints(List<Point3D> snapPoints) 
        {
            // The single snap point is the pillar top: the location's X and Y, with the height as
            // Z.
            snapPoints.Add(new Point3D(_Location.X, _Location.Y, _Height));
        }

        public void ClearEntity()
        {
            // The block's child entities are disposed first, then the block, then the reference.
            // Each field is nulled, so a second call does nothing more.
            if (_block != null)
            {
                foreach (var entity in _block.Entities)
                    EyeShotEntityHelper.DisposeAndRemove(entity);
                EyeShotEntityHelper.DisposeAndRemove(_block);
                _block = null;
            }

            if (_entity != null)
                EyeShotEntityHelper.DisposeAndRemove(_entity);
            _entity = null;
        }

        public void OnGeometryChange()
        {
            // With notification off, changes to location or orientation leave the drawn pillar as
            // it was until a later rebuild.
            if (!IsChangeNotificationEnabled)
                return;

            UpdateEntities();
        }

        public void SetSelectedEntity(bool selected)
        {
            if (_entity == null)
                return;
            _entity.Selected = selected;
        }

        private void AddToScene()
        {
            // There is no null check here because UpdateEntities always runs CreateEntity first,
            // which sets both fields. The reference is added with the pillar colour.
            EyeShotEntityHelper.AddToModel(_block);
            EyeShotEntityHelper.AddToModel(_entity, Color);
        }
        public Entity GetEntity() => _entity;
    }
}
