/*
 * Models a cable strung between two supports, keeping two vertices, a color and a computed plan
 * length. A vertex change runs OnGeometryChange, which recomputes the length and then, through the
 * base class, drops the cached segments and rebuilds the graphics when change notification is on.
 * UpdateEntities replaces the block of support cones, vertical lines and a sagging arc. It then
 * adds the block, a reference to it and the label to the model, and keeps the earlier selection.
 */
using telrara.Buses;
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
using System.Linq;

namespace welravo.Objects.Protection
{
    /// <summary>
    /// Трос.
    /// </summary>
    public class CHawser : CSparkProtector, IFixedVertexCountObject, IPolylineObject, IGraphicObject, ISelectedEntityObject, IImagedObject
    {
        #region Свойства(Реквизиты)
        /// <summary>
        /// Вершины троса.
        /// </summary>
        protected List<Point3D> _Vertices;

        /// <summary>
        /// Цвет.
        /// </summary>
        protected int _Color;

        /// <summary>
        /// Длина.
        /// </summary>
        protected double _Length;
        #endregion

        public override void initialize()
        {
            base.initialize();

            // base.initialize registers Height, so it must run first. Only that property's caption
            // and tooltip change here, and this is skipped if the property is absent.
            var prop = getProperty(nameof(Height));
            if (prop != null)
            {
                prop.DisplayName = Resources.HawserHeight;
                prop.ToolTip = Resources.HawserHeightToolTip;
            }

            // Hidden but result-affecting. Any change runs OnGeometryChange, and the viewport is
            // invalidated only while change notification is on.
            var pVertices = new CPoints3DProperty(nameof(Vertices), this, nameof(_Vertices))
            {
                IsVisible = false,
                isAffectsTheResult = true,
                OnChange = _ =>
                {
                    OnGeometryChange();
                    if (IsChangeNotificationEnabled)
                        MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null);
                }
            };
            addProperty(pVertices);

            var pLength = new CDoubleProperty(nameof(Length), this, nameof(_Length))
            {
                DisplayName = Resources.Length,
                Category = "10_Calc",
                Format = "0.#",
                MeasureUnit = telrara.Properties.Resources.muMeter,
                IsReadOnly = true,
                isInReport = true
            };
            addProperty(pLength);

            // A color change rebuilds all entities through UpdateEntities; only a user edit also
            // invalidates the viewport.
            var pColor = new CColorProperty(nameof(Color), this, nameof(_Color))
            {
                DisplayName = telrara.Properties.Resources.Color,
                Category = "00_Identification",
                Order = 3,
                WidthEditField = 200,
                OnChange = _ => UpdateEntities(),
                OnChangedByUser = _ => MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null)
            };
            addProperty(pColor);
            // Written to the field, bypassing the Color setter, so no entity rebuild runs during
            // initialization.
            _Color = Utils.GetObjectColorARGB(this);
        }

        public override string getDefaultName()
        {
            return Resources.Hawser;
        }

        #region Исполнение
        #region Свойства
        public string ScreenshotCaption => Resources.Hawser;

        public string ImageName => "Hawser.png";

        /// <summary>
        /// Вершины троса.
        /// </summary>
        public List<Point3D> Vertices
        {
            get => _Vertices;
            // Assigning goes through setPropertyValue so OnChange fires; editing the returned list
            // in place does not.
            set => setPropertyValue(nameof(Vertices), value);
        }

        public virtual bool IsVertexLoop => false;

        public int FixedVertexCount => 2;

        public override Color Color
        {
            get => _Color.ToColorSDC();
            set => setPropertyValue(nameof(Color), value.ToArgb());
        }
        #endregion

        #region Геометрия
        /// <summary>
        /// Clones the end vertices so that raising them to Height leaves the stored points
        /// unchanged. Example: vertices (0,0,0) and (10,0,0) with Height 10 give (0,0,0)-(0,0,10),
        /// (0,0,10)-(10,0,10) and (10,0,10)-(10,0,0).
        /// </summary>
        protected override Segment3D[] GetSegments()
        {
            var v1 = Vertices.First().Clone() as Point3D;
            v1.Z = Height;
            var v2 = Vertices.Last().Clone() as Point3D;
            v2.Z = Height;
            // Три сегмента троса: опора, пролет, опора
            return new Segment3D[] {
                new Segment3D(Vertices[0], v1),
                new Segment3D(v1, v2),
                new Segment3D(v2, Vertices[1])
            };
        }

        /// <summary>
        /// Длина.
        /// </summary>
        public double Length
        {
            get => _Length;
            set => _Length = value;
        }

        public override void OnGeometryChange()
        {
            // With no vertices the method returns before the base call, so the segment cache and
            // graphics stay as they were.
            if (Vertices == null || !Vertices.Any())
                return;

            // Distance in the XY plane between the two supports, ignoring Z; vertices (0,0) and
            // (3,4) give 5.
            _Length = new Segment2D(Vertices[0], Vertices[1]).Length;

            base.OnGeometryChange();
        }
        #endregion

        #region Графическое представление
        private Block _block;

        public override void ClearEntity()
        {
            // Children are disposed before the block; the base call then removes the label and
            // reference and clears the segment cache.
            if (_block != null)
            {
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

            // Example: Height 10 and Length 20 give a cone base radius of 0.2, a raise of 0.6 and
            // supports 10.6 tall, so the cable ends sit above the span's lowest point.
            double d = Height / 50d;       // Радиус основания опоры - 2% от высоты
            double d2 = 0.01;              // Радиус вершины опоры
            double addZ = Length * 0.03;   // Концы троса подняты над его высотой (провис)

            // Опоры (колонки)
            foreach (Point3D pos in Vertices)
            {
                // Опора (колонка)
                var col = Mesh.CreateCone(d, d2, Height + addZ, 8);
                col.LightWeight = true;
                col.LineWeight = float.NaN;
                col.ColorMethod = colorMethodType.byEntity;
                col.Color = Color;
                // The cone is built at the origin and only moved in X and Y, so its base stays at
                // Z 0 whatever the vertex Z.
                col.Translate(pos.X, pos.Y, 0);
                col.EntityData = this;
                _block.Entities.Add(col);

                // Вертикаль троса
                var colLine = new LinearPath(new[] { pos, pos + new Point3D(0, 0, Height + addZ) })
                {
                    LineWeight = 2,
                    LineWeightMethod = colorMethodType.byLayer,
                    ColorMethod = colorMethodType.byEntity,
                    Color = Color,
                    EntityData = this
                };
                _block.Entities.Add(colLine);
            }

            // Осевая часть троса
            Point3D pIn = Vertices[0];
            Point3D pOut = Vertices[1];
            Point2D mid = new Segment2D(pIn, pOut).MidPoint;
            // Arc through three points: both ends at Height plus the raise and the plan midpoint
            // at Height, so it sags by the raise. With the example above, the ends are at 10.6 and
            // the middle at 10.
            var curveTrail = new Arc(new Point3D(pIn.X, pIn.Y, Height + addZ), new Point3D(mid.X, mid.Y, Height), new Point3D(pOut.X, pOut.Y, Height + addZ), false)
            {
                LineWeight = 2,
                LineWeightMethod = colorMethodType.byLayer,
                ColorMethod = colorMethodType.byEntity,
                Color = Color,
                EntityData = this
            };
            _block.Entities.Add(curveTrail);

            // The scene object only references the block by id.
            _entity = new BlockReference(getId()) { EntityData = this };
        }

        public void GetSnapPoints(List<Point3D> snapPoints)
        {
            // One snap point per vertex, at Height over its XY, which is the support top without
            // the sag raise.
            _Vertices.ForEach(v => snapPoints.Add(new Point3D(v.X, v.Y, _Height)));
        }

        protected override Point3D GetLabelAnchorPoint()
        {
            // The label sits over the plan midpoint of the span, at Height.
            var vCenter = new Segment2D(_Vertices[0], _Vertices[1]).MidPoint;
            return new Point3D(vCenter.X, vCenter.Y, _Height);
        }

        public void SetSelectedEntity(bool selected)
        {
            if (_entity == null)
                return;
            _entity.Selected = selected;
        }

        private void AddToScene()
        {
            // Adds the block, then its reference, then rebuilds the label, which ClearEntity
            // removed.
            EyeShotEntityHelper.AddToModel(_block);
            EyeShotEntityHelper.AddToModel(_entity);
            UpdateLabel();
        }

        public override void UpdateEntities()
        {
            // Selection is read before ClearEntity nulls _entity and is reapplied to the new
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
