/*
 * Represents a road as a polyline of vertices widened into a filled Region, with a derived,
 * read-only length. A vertex change goes through OnGeometryChange, which recomputes the length and
 * then rebuilds the entity; width and colour changes only rebuild the entity. afterLoad recomputes
 * the length from the loaded vertices. The region is added to the model in the transparency colour
 * derived from the road colour, and that colour is set again whenever the selection changes.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.Objects.Properties;
using Resources = welravo.Properties.Resources;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using telrara.Buses;
using telrara.Objects;
using telrara.Helpers;
using Region = devDept.Eyeshot.Entities.Region;

namespace welravo.Objects
{
    public class CRoad : CObject, IRoad
    {
        protected int _Color;

        protected double _Width = 6;

        protected List<Point3D> _Vertices;

        /// <summary>
        /// Length of the polyline. Only UpdateLength writes it, and the editor shows it as
        /// read-only.
        /// </summary>
        protected double _Length;

        protected Entity _entity;

        public override string getDefaultName() => Resources.Road;

        public string ScreenshotCaption => getDefaultName();

        public string ImageName => "Road.png";

        public override void initialize()
        {
            base.initialize();

            var points = new CPoints3DProperty("Vertices", this, nameof(_Vertices));
            points.IsVisible = false;
            points.isAffectsTheResult = true;
            points.OnChange = (_) => OnGeometryChange();
            addProperty(points);

            var length = new CDoubleProperty(nameof(Length), this, nameof(_Length));
            length.DisplayName = Resources.Length;
            length.Category = "10_Calc";
            length.Format = "0.#";
            length.MeasureUnit = telrara.Properties.Resources.muMeter;
            length.IsReadOnly = true;
            addProperty(length);

            var width = new CDoubleProperty(nameof(Width), this, nameof(_Width));
            width.DisplayName = Resources.Width;
            width.Category = "10_Calc";
            width.isInReport = true;
            width.Format = "0.#";
            width.MeasureUnit = telrara.Properties.Resources.muMeter;
            // Width is limited to 1 through 30 metres, and each change rebuilds the region.
            width.MinValue = 1;
            width.MaxValue = 30;
            width.OnChange = (_) => UpdateEntities();
            width.OnChangedByUser = (_) => MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_PROPERTY_VIEW);
            addProperty(width);

            var color = new CColorProperty("Color", this, nameof(_Color));
            color.DisplayName = telrara.Properties.Resources.Color;
            color.Category = "00_Identification";
            color.WidthEditField = 200;
            color.MinWidthEditField = 200;
            color.OnChange = (_) => UpdateEntities();
            addProperty(color);
            _Color = Utils.GetObjectColorARGB(this);
        }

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

        public double Width => _Width;

        public override void afterLoad()
        {
            base.afterLoad();
            // The length is not stored as a result of geometry, so it is recomputed from the
            // loaded vertices.
            UpdateLength();
        }

        public List<Point3D> Vertices
        {
            get => _Vertices;
            set => setPropertyValue(nameof(Vertices), value);
        }

        public virtual bool IsVertexLoop => false;

        public double Length
        {
            get => _Length;
            set => setPropertyValue(nameof(Length), value);
        }

        private void UpdateLength()
        {
            // A null vertex list leaves the previous length unchanged.
            if (_Vertices == null)
                return;
            // A temporary path measures the vertices and is disposed once its length is read. The
            // result goes through the Length setter.
            using (var linearPath = new LinearPath(_Vertices))
            {
                Length = linearPath.Length();
            }
        }

        public void OnGeometryChange()
        {
            // The length is updated before the rebuild, so both reflect the same vertices.
            UpdateLength();

            UpdateEntities();
        }

        public override object Clone()
        {
            var c = base.Clone();
            ((CRoad)c)._Vertices = _Vertices?.CloneListContent();
            return c;
        }

        private void RecreateEntity()
        {
            // The selection flag is read before ClearEntity nulls the field, then set on the new
            // region.
            var isSelected = _entity != null && _entity.Selected;

            ClearEntity();
            CreateEntity();
            if (isSelected)
                SetSelectedEntity(isSelected);
            AddToScene();
        }

        public void ClearEntity()
        {
            if(_entity != null)
                EyeShotEntityHelper.DisposeAndRemove(_entity);
            _entity = null;
        }

        private void CreateEntity()
        {
            // With no vertices, no region is built, and AddToScene and SetSelectedEntity then do
            // nothing.
            if (_Vertices == null)
                return;

            var points = _Vertices.ToArray<Point2D>();
            var region = Utils.GetLineRegion(points, 0.1);
            // The region from GetLineRegion is offset by half the width with round corners. For
            // example, the default width of 6 gives an offset of 3.
            _entity = new Region(region.QuickOffset(_Width / 2, cornerType.Round, 0.1)) { EntityData = this };
        }

        public void GetSnapPoints(List<Point3D> snapPoints)
        {
            // Roads add no snap points.
            return;
        }

        public void UpdateEntities()
        {
            RecreateEntity();
        }

        private void AddToScene()
        {
            if (_entity == null)
                return;

            // The region is added in the transparency colour derived from the road colour, not the
            // plain colour.
            EyeShotEntityHelper.AddToModel(_entity, this.TransparencyColor(Color));
        }

        public void SetSelectedEntity(bool selected)
        {
            if(_entity != null)
            {
                _entity.Selected = selected;
                // The colour is set again on each selection change, using the same transparency
                // colour the region was added with.
                _entity.Color = this.TransparencyColor(Color);
            }
        }

        public Entity GetEntity() => _entity;
    }
}
