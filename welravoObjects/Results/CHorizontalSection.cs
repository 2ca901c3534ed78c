/*
 * Defines a horizontal cut of the protection zone at a height between 0 and 150 m; that height
 * also names the section, labels its screenshot and suffixes its block name. The cut plane is XY
 * lifted by SliceHeight, and AdjustRings sets every resulting point back to Height. Each section
 * attaches to the model's first results manager, and CFactory.Calculate collects these heights
 * before calculating.
 */
using telrara.Buses;
using telrara.Objects;
using telrara.Utils;
using devDept.Geometry;
using welravo.BaseClasses.Results;
using System;
using System.Collections.Generic;
using System.Linq;

namespace welravo.Objects.Results
{
    /// <summary>
    /// Горизонтальное сечение
    /// </summary>
    public class CHorizontalSection : CSection
    {
        public CHorizontalSection()
        {
            IsNameIndexEnabled = false;
        }

        public override string getDefaultName()
        {
            // Height is formatted with 0.##, so 2.5 shows as 2.5, 3 as 3 and 1.234 as 1.23.
            return $"{welravo.Properties.Resources.HorizontalSectionAtLevel} {Height:0.##} {telrara.Properties.Resources.muMeter}";
        }

        private double SliceHeight
        {
            // A height of 0 is cut at 0.01; AdjustRings then moves the points back to Z = 0.
            get { return Math.Max(Height, 0.01); }
        }

        protected override Plane SectionPlane => Plane.XY.Offset(SliceHeight);

        /// <summary>
        /// Height is written here without the 0.## format, so the suffix can differ from the name,
        /// e.g. 1.234 against 1.23.
        /// </summary>
        protected override string BlockNameSuffix => $"hx - {Height} {telrara.Properties.Resources.muMeter}";

        protected override void AdjustRings(List<List<Point3D>> rings)
        {
            foreach (var points in rings)
            {
                foreach (var point in points)
                {
                    point.Z = Height;
                }
            }
        }


        #region IHasImage
        public override string ImageName
        {
            get
            {
                return "HorizontalSection.png";
            }
        }
        #endregion

        public override string ScreenshotCaption
        {
            get { return $"{welravo.Properties.Resources.SectionOfTheProtectionZoneAtLevel} {Height:0.##} {telrara.Properties.Resources.muMeter}"; }
        }

        public override IObject castToParent(IObject obj)
        {
            // Returns null when obj or its model is null.
            return obj?.Model?.getFirstObject<IResultsManager>();
        }

        public override void initialize()
        {
            base.initialize();

            // Name is hidden because the OnChange handler below rebuilds it from Height on every
            // change.
            getProperty("Name").IsVisible = false;

            //Высота сечения
            CDoubleProperty heightProperty = new CDoubleProperty(nameof(Height), this, nameof(_Height));
            heightProperty.Category = "00_Identification";
            heightProperty.DisplayName = welravo.Properties.Resources.Level;
            heightProperty.Order = 1;
            heightProperty.MinValue = 0;
            heightProperty.MaxValue = 150;
            heightProperty.MeasureUnit = telrara.Properties.Resources.muMeter;
            heightProperty.Format = "0.##";
            heightProperty.OnChange = (_) =>
            {
                setName(getDefaultName());
                UpdateEntities();
            };
            heightProperty.OnChangedByUser = (_) => MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE);
            addProperty(heightProperty);
        }


        protected double _Height;
        public double Height { get => _Height; set => _Height = value; }
    }
}
