/*
 * Models a single vertical rod at one location, with a hidden orientation and its own color.
 * GetSegments describes it as one axis segment from the location up to Height, cached by the base
 * class. UpdateEntities discards the old graphics, builds a block with a tapered cone and an axis
 * line, adds the block, a reference to it and the label to the model, and restores the previous
 * selection.
 */
using telrara.Helpers;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using Block = devDept.Eyeshot.Block;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using welravo.Objects.Properties;
using Resources = welravo.Properties.Resources;
using System.Collections.Generic;
using System.Drawing;

namespace welravo.Objects.Protection
{
    /// <summary>
    /// Опора-стержень.
    /// </summary>
    public class CRod : CSparkProtector, IPointObject, IGraphicObject, ISelectedEntityObject, IImagedObject
    {
        #region Свойства(Реквизиты)
        /// <summary>
        /// Точка размещения.
        /// </summary>
        protected Point3D _Location = new Point3D(0, 0, 0);

        /// <summary>
        /// Направление.
        /// </summary>
        protected double _Orientation;

        /// <summary>
        /// Цвет.
        /// </summary>
        protected int _Color;
        #endregion

        public override void initialize()
        {
            base.initialize();

            // Hidden and result-affecting, but no OnChange is set here, so a new location does not
            // call OnGeometryChange from this property.
            var pLocation = new CPoint3DProperty(nameof(Location), this, nameof(_Location))
            {
                IsVisible = false,
                isAffectsTheResult = true
            };
            addProperty(pLocation);

            // Hidden; it only turns the cone in CreateEntity and does not affect the segments.
            var pOrientation = new CDoubleProperty(nameof(Orientation), this, nameof(_Orientation))
            {
                IsVisible = false
            };
            addProperty(pOrientation);

            var pColor = new CColorProperty(nameof(Color), this, nameof(_Color))
            {
                DisplayName = telrara.Properties.Resources.Color,
                Category = "00_Identification",
                Order = 3,
                WidthEditField = 200,
                OnChange = _ => UpdateEntities(),
                OnChangedByUser = _ => telrara.Buses.MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null)
            };
            addProperty(pColor);
            // Set on the field directly, so the OnChange rebuild does not run during
            // initialization.
            _Color = Utils.GetObjectColorARGB(this);
        }

        public override string getDefaultName()
        {
            return Resources.Rod;
        }

        #region Исполнение
        #region Свойства
        public string ScreenshotCaption => Resources.Rod;

        public string ImageName => "Rod.png";

        /// <summary>
        /// Точка размещения.
        /// </summary>
        public Point3D Location
        {
            get => _Location;
            // Goes through setPropertyValue; the getter returns the stored point, so editing it in
            // place skips notification.
            set => setPropertyValue(nameof(Location), value);
        }

        /// <summary>
        /// Направление.
        /// </summary>
        public double Orientation
        {
            get => _Orientation;
            set => _Orientation = value;
        }

        public override Color Color
        {
            get => _Color.ToColorSDC();
            set => setPropertyValue(nameof(Color), value.ToArgb());
        }
        #endregion

        #region Геометрия
        /// <summary>
        /// Clones Location so that setting Z to Height leaves the stored point unchanged; Location
        /// (5,5,0) with Height 10 gives (5,5,0)-(5,5,10).
        /// </summary>
        protected override Segment3D[] GetSegments()
        {
            // Стержень представим только осевой линией
            var v2 = Location.Clone() as Point3D;
            v2.Z = Height;
            return new Segment3D[] { new Segment3D(Location, v2) };
        }
        #endregion

        #region Графическое представление
        private Block _block;

        public override void ClearEntity()
        {
            if (_block != null)
            {
                // Children are disposed before the block; the base call then removes the label,
                // the reference and the segment cache.
                foreach (var e in _block.Entities)
                    EyeShotEntityHelper.DisposeAndRemove(e);
                EyeShotEntityHelper.DisposeAndRemove(_block);
                _block = null;
            }

            base.ClearEntity();
        }

        private void CreateEntity()
        {
            _block = new Block(getId());

            // Опора (колонка)
            double d = 0.01; // Радиус вершины опоры
            // The base radius is 2% of Height, with a 0.01 tip and 8 sides; Height 20 gives a base
            // radius of 0.4.
            var col = Mesh.CreateCone(Height / 50d, d, Height, 8);
            col.LightWeight = true;
            col.LineWeight = float.NaN;
            col.ColorMethod = colorMethodType.byEntity;
            col.Color = Color;
            // Rotated about Z while still at the origin, so it turns around its own axis before
            // being moved to the location.
            col.Rotate(_Orientation, Vector3D.AxisZ);
            // Only X and Y are moved, so the cone base stays at Z 0 while the axis line starts at
            // the location's Z.
            col.Translate(Location.X, Location.Y, 0);
            col.EntityData = this;
            _block.Entities.Add(col);

            // Линия (осевая)
            var colLine = new LinearPath(new[] { Location, Location + new Point3D(0, 0, Height) })
            {
                LineWeight = 2,
                LineWeightMethod = colorMethodType.byLayer,
                ColorMethod = colorMethodType.byEntity,
                Color = Color,
                EntityData = this
            };
            _block.Entities.Add(colLine);

            // The scene object is a reference to the block by id; AddToScene adds both.
            _entity = new BlockReference(getId()) { EntityData = this };
        }

        public void GetSnapPoints(List<Point3D> snapPoints)
        {
            // Single snap point at the rod top.
            snapPoints.Add(new Point3D(_Location.X, _Location.Y, _Height));
        }

        protected override Point3D GetLabelAnchorPoint()
        {
            return new Point3D(_Location.X, _Location.Y, _Height);
        }

        public void SetSelectedEntity(bool selected)
        {
            if (_entity == null)
                return;
            _entity.Selected = selected;
        }

        private void AddToScene()
        {
            // Block first, then its reference, then a fresh label, since ClearEntity removed the
            // old one.
            EyeShotEntityHelper.AddToModel(_block);
            EyeShotEntityHelper.AddToModel(_entity);
            UpdateLabel();
        }

        public override void UpdateEntities()
        {
            // Selection is read before ClearEntity nulls _entity and is reapplied to the rebuilt
            // reference.
            var isSelected = _entity != null && _entity.Selected;
            ClearEntity();
            CreateEntity();
            if (isSelected)
                SetSelectedEntity(isSelected);

            AddToScene();
        }
        #endregion
        #endregion
    }
}
