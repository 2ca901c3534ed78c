/*
 * Shared base for protection objects that owns the height, the scene entity, the label and a
 * lazily built segment cache. Subclasses supply the segments, the label anchor, the color and the
 * rebuild of their entities. OnGeometryChange drops the cache and, when change notification is on,
 * rebuilds the entities. ClearEntity removes the label and entity and drops the cache, and Destroy
 * calls it first.
 */
using telrara.Buses;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using welravo.BaseClasses.Protection;
using System.Drawing;

namespace welravo.Objects.Protection
{
    /// <summary>
    /// Молниезащита.
    /// </summary>
    public abstract class CSparkProtector : CObject, ISparkProtector
    {
        /// <summary>
        /// Default height in meters; the property limits edits to 1 through 150.
        /// </summary>
        protected double _Height = 10;
        protected Entity _entity;
        protected Label _label;

        /// <summary>
        /// Смещение подписи.
        /// </summary>
        private static readonly Vector2D LabelOffset = new Vector2D(25, 25);
        /// <summary>
        /// Шрифт для подписи объекта молниезащиты.
        /// </summary>
        private static readonly Font LabelFont = new Font(SystemFonts.CaptionFont.Name, 9f, FontStyle.Bold);

        public override void initialize()
        {
            base.initialize();

            // Only user edits are wired to a geometry refresh and viewport invalidation; the
            // Height setter writes the field without either.
            var pHeight = new CDoubleProperty(nameof(Height), this, nameof(_Height))
            {
                Category = "10_Calc",
                DisplayName = welravo.Properties.Resources.Height,
                MinValue = 1,
                MaxValue = 150,
                MeasureUnit = telrara.Properties.Resources.muMeter,
                Format = "0.##",
                isAffectsTheResult = true,
                OnChangedByUser = _ =>
                {
                    OnGeometryChange();
                    MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null);
                }
            };
            addProperty(pHeight);

            var pName = getProperty(nameof(Name));
            if (pName != null)
                pName.OnChange = _ =>
                {
                    // Before the first UpdateEntities there is no label, so a name change does
                    // nothing.
                    if (_label == null)
                        return;
                    UpdateLabel();
                    MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null);
                };
        }

        public override IObject castToParent(IObject obj)
        {
            // The parent is the first protection manager in the object's model, or null when the
            // object or its model is null.
            return obj?.Model?.getFirstObject<IProtectionManager>();
        }

        #region Исполнение
        public abstract Color Color { get; set; }

        public abstract void UpdateEntities();

        public Entity GetEntity()
        {
            return _entity;
        }

        /// <summary>
        /// Высота над землей.
        /// </summary>
        public double Height
        {
            get => _Height;
            set => _Height = value;
        }

        /// <summary>
        /// Геометрия объекта-зоны молниезащиты.
        /// </summary>
        private Segment3D[] _Segments;
        /// <summary>
        /// Null marks the cache as stale; the next read calls GetSegments and keeps the result.
        /// </summary>
        public Segment3D[] Segments => _Segments == null ? _Segments = GetSegments() : _Segments;
        protected abstract Segment3D[] GetSegments();

        public virtual void OnGeometryChange()
        {
            // Cleared even when notification is off, so Segments reflects the new geometry on its
            // next read.
            _Segments = null;
            if (!IsChangeNotificationEnabled)
                return;
            UpdateEntities();
        }

        public override void Destroy()
        {
            // Graphics are removed before the base destroys the object.
            ClearEntity();
            base.Destroy();
        }

        public virtual void ClearEntity()
        {
            ClearLabel();
            if (_entity != null)
                EyeShotEntityHelper.DisposeAndRemove(_entity);
            _entity = null;
            _Segments = null;
        }

        #region Подпись
        /// <summary>
        /// Name, then the height with up to two decimals and the meter unit; a height of 12.5
        /// prints as 12.5 and 10 as 10.
        /// </summary>
        protected virtual string GetLabelText() => $"{Name} ({_Height.ToString("0.##")} {telrara.Properties.Resources.muMeter})";

        protected void UpdateLabel()
        {
            // Removes the previous label first, so each object keeps one label in the model.
            ClearLabel();

            // The label points at the subclass anchor, offset by LabelOffset, on a mostly opaque
            // white fill. Its visibility is read from the IsProtectorLabelsVisible setting with a
            // default of true.
            _label = new LeaderAndText(GetLabelAnchorPoint(), GetLabelText(), LabelFont, Color.Black, LabelOffset)
            {
                LabelData = this,
                Selectable = false,
                FillColor = Color.FromArgb(200, 255, 255, 255),
                Visible = ConfigBus.getParameter("IsProtectorLabelsVisible", true)
            };

            EyeShotEntityHelper.AddToModel(_label);
        }

        protected void ClearLabel()
        {
            if (_label != null)
                EyeShotEntityHelper.DisposeAndRemove(_label);
            _label = null;
        }

        protected abstract Point3D GetLabelAnchorPoint();
        #endregion
        #endregion
    }
}
