/*
 * Keeps an open polyline as a scene object with a vertex list, an ARGB colour and a thickness, and
 * draws it as one LinearPath entity. initialize registers the three fields as properties, and each
 * of their change callbacks rebuilds the entity through UpdateEntities. A rebuild clears the old
 * entity, builds a new one from the current fields, carries the selection state across and adds
 * the result to the model. Destroy clears the entity before the base teardown.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.Objects.Properties;
using System.Collections.Generic;
using System.Drawing;
using telrara.Buses;
using telrara.Objects;
using telrara.Helpers;

namespace welravo.Objects
{
    public class CLine : CObject, IPolylineObject
    {
        protected int _Color;

        protected double _Depth = 2;

        protected List<Point3D> _Vertices;

        protected Entity _entity;

        public override string getDefaultName() => welravo.Properties.Resources.Line;

        public string ScreenshotCaption => getDefaultName();

        public string ImageName => "Line.png";

        public override void initialize()
        {
            base.initialize();


            var points = new CPoints3DProperty("Vertices", this, nameof(_Vertices));
            points.IsVisible = false;
            points.isAffectsTheResult = true;
            points.OnChange = (_) => UpdateEntities();
            addProperty(points);

            var color = new CColorProperty("Color", this, nameof(_Color));
            color.DisplayName = telrara.Properties.Resources.Color;
            color.Category = "00_Identification";
            color.WidthEditField = 200;
            color.OnChange = (_) => UpdateEntities();
            addProperty(color);

            var depth = new CDoubleProperty(nameof(Depth), this, nameof(_Depth));
            depth.DisplayName = welravo.Properties.Resources.Thickness;
            depth.Category = "10_Calc";
            depth.Format = "0.###";
            depth.MinValue = 0.1;
            depth.MaxValue = 10;
            depth.OnChange = (_) => UpdateEntities();
            // A user edit also sends a property-view refresh message, on top of the rebuild that
            // OnChange triggers.
            depth.OnChangedByUser = (_) => MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_PROPERTY_VIEW);
            addProperty(depth);

            // The starting colour is written straight to the field after the property is
            // registered, not through the Color setter.
            _Color = Utils.GetObjectColorARGB(this);
        }

        /// <summary>
        /// Returns null when obj or its Model is null; otherwise it returns the model's first
        /// IZonesManager.
        /// </summary>
        public override IObject castToParent(IObject obj) => obj?.Model?.getFirstObject<IZonesManager>();

        public Color Color
        {
            get => telrara.Helpers.ColorHelper.ToColorSDC(_Color);
            set => setPropertyValue(nameof(Color), value.ToArgb());
        }

        public override void Destroy()
        {
            ClearEntity();
            base.Destroy();
        }

        public double Depth => _Depth;

        public List<Point3D> Vertices
        {
            get => _Vertices;
            set => setPropertyValue(nameof(Vertices), value);
        }

        public bool IsVertexLoop => false;

        public override object Clone()
        {
            // The clone gets the list that CloneListContent returns in place of this object's list
            // reference; a null list stays null.
            var c = base.Clone();
            ((CLine)c)._Vertices = _Vertices?.CloneListContent();
            return c;
        }

        private void RecreateEntity()
        {
            // The selection flag is read before ClearEntity nulls the field, then set on the new
            // entity. With null vertices no entity is built, and the later steps do nothing.
            var isSelected = _entity != null && _entity.Selected;

            ClearEntity();
            CreateEntity();
            if (isSelected)
                SetSelectedEntity(isSelected);
            AddToScene();
        }

        public void ClearEntity()
        {
            if (_entity != null)
                EyeShotEntityHelper.DisposeAndRemove(_entity);
            _entity = null;
        }

        private void CreateEntity()
        {
            if (_Vertices == null)
                return;

            // Line weight and colour come from the entity itself, and EntityData points back to
            // this object.
            _entity = new LinearPath(_Vertices)
            {
                LineWeight = (float)_Depth,
                LineWeightMethod = colorMethodType.byEntity,
                ColorMethod = colorMethodType.byEntity,
                Color = Color,
                EntityData = this
            };
        }

        /// <summary>
        /// Appends every vertex in order; nothing is added when the list is null.
        /// </summary>
        public void GetSnapPoints(List<Point3D> snapPoints) => _Vertices?.ForEach(snapPoints.Add);

        public void UpdateEntities() => RecreateEntity();

        public void OnGeometryChange()
        {
            UpdateEntities();
        }

        private void AddToScene()
        {
            if (_entity == null)
                return;
            EyeShotEntityHelper.AddToModel(_entity);
        }

        public void SetSelectedEntity(bool selected)
        {
            if (_entity != null)
                _entity.Selected = selected;
        }

        public Entity GetEntity() => _entity;
    }
}
