/*
 * Keeps the result sections that sit under the factory and builds, per zone type, report text and
 * screenshots for them. Calculate writes one figure entry per section for every zone type into
 * Reports and then rebuilds each section's geometry. GenerateResultsScreenshots renders the PNG
 * files those entries point to, using the same "{zone type}-{section id}.png" temp names, so both
 * methods must agree on that pattern. SetSelectedEntity decides which of each section's per-zone
 * blocks are visible from the cursor, the active zone type, IsSectionsOutlines and the
 * IsRiskVisible setting.
 */
using telrara.Buses;
using telrara.Controls.Dialogs.ParallelProgressDialog;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using LaTeX;
using NLog;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using welravo.BaseClasses.Results;
using welravo.Objects.Protection;
using welravo.Properties;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;


namespace welravo.Objects.Results
{
    internal class CResultsManager : CObject, IResultsManager
    {
        /// <summary>
        /// Report text per zone type, filled by Calculate and emptied by Clear; each value is the
        /// concatenated figure markup for all sections.
        /// </summary>
        public Dictionary<ZoneType, string> Reports { get; private set; } = new Dictionary<ZoneType, string>();

        public CResultsManager() : base()
        {
            IsNameIndexEnabled = false;
        }

        public override string getDefaultName()
        {
            return Resources.ResultsManager;
        }

        public string ImageName => "ResultsManager.png";

        /// <summary>
        /// The parent is whatever CFactory the given object resolves to; a null argument yields a
        /// null parent.
        /// </summary>
        public override IObject castToParent(IObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            return obj.getObject<CFactory>();
        }

        public override void initialize()
        {
            base.initialize();
            // The manager is a fixed part of the tree, so the user may not delete it and its Name
            // property is hidden.
            setCanBeDeletedByUser(false);
            getProperty("Name").IsVisible = false;
        }

        /// <summary>
        /// Empties every child section's results and the reports so that Calculate can run again
        /// from scratch.
        /// </summary>
        public void Clear()
        {
            getChildsCast<CSection>().ForEach(it => it.Clear());
            Reports.Clear();
        }

        public override void Destroy()
        {
            Clear();
            base.Destroy();
        }

        /// <summary>
        /// Builds the report entries first and the section geometry second; on cancellation it
        /// returns between zone types, leaving Reports holding only the zone types finished so far,
        /// and the section updates are skipped.
        /// </summary>
        public async Task Calculate(CancellationToken cancellationToken)
        {
            var sections = getChildsCastSorted<CSection>();

            // One step covers all report text and one step each section update, e.g. 3 sections
            // give 4 steps.
            var progressStepsCount = 1 + sections.Count;

            using (var progress = ParallelProgressDialog.NewProgress(Resources.CalculationOutlines, progressStepsCount))
            {
                foreach (var zoneType in Enum.GetValues(typeof(ZoneType)).OfType<ZoneType>())
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    var sb = new StringBuilder();
                    foreach (var section in sections)
                    {
                        // The image path is only reserved here; the file itself is written by
                        // GenerateResultsScreenshots under the same name.
                        var fileName = TempFilesBus.GetTempFileName($"{zoneType}-{section.getId()}.png");
                        sb.AddFigure(section.ScreenshotCaption, fileName);
                    }

                    // Dictionary.Add throws on an existing key, so Reports must be cleared before
                    // Calculate runs a second time.
                    Reports.Add(zoneType, sb.ToString());
                }

                progress.Inc(1);

                foreach (var section in sections)
                {
                    section.UpdateEntities();
                    progress.Inc(1);
                }
            }
        }

        /// <summary>
        /// Temporarily forces risk display and 2D screenshots on, renders every section once per
        /// zone type enabled in the factory, then restores the settings, active zone type and
        /// cursor, also when cancelled.
        /// </summary>
        public void GenerateResultsScreenshots(SingleProgress progress, CancellationTokenSource cancellationTokenSource)
        {
            progress.Caption = Resources.SectionsOfProtectionZones;

            var sections = getChildsCast<CSection>();
            var protectionManager = _model.getFirstObject<CProtectionManager>();

            void createSectionsScreenshots(ZoneType zt)
            {
                protectionManager.ActiveZoneType = zt;
                foreach (var section in sections)
                {
                    var fileName = TempFilesBus.GetTempFileName($"{zt}-{section.getId()}.png");
                    ViewportLayoutImageSaver.CreateScreenshot(section, ImageFormat.Png, fileName);
                }
            }

            var cursor = _model.Cursor.Object;

            var zoneType = protectionManager.ActiveZoneType;

            var isRiskVisible = ConfigBus.getParameter("IsRiskVisible", false);
            var isReportScreenShot2D = ConfigBus.getParameter("IsReportScreenShot2D", false);
            // SetSelectedEntity hides every section block while IsRiskVisible is false, so it is
            // switched on for the duration of the screenshots.
            ConfigBus.setParameter("IsRiskVisible", true);
            ConfigBus.setParameter("IsReportScreenShot2D", true);

            var factory = _model.getFirstObject<IFactory>();

            if (factory.ReportIsIncludeCalculationRDA)
            {
                createSectionsScreenshots(ZoneType.rdA);
            }
            // The step is counted whether or not the zone type was included, so the five fixed
            // zone types always add five steps.
            progress.Inc(1);

            if (cancellationTokenSource.IsCancellationRequested) { goto restore; }

            if (factory.ReportIsIncludeCalculationRDB)
            {
                createSectionsScreenshots(ZoneType.rdB);
            }
            progress.Inc(1);

            if (cancellationTokenSource.IsCancellationRequested) { goto restore; }

            if (factory.ReportIsIncludeCalculationSO9)
            {
                createSectionsScreenshots(ZoneType.so9);
            }
            progress.Inc(1);

            if (cancellationTokenSource.IsCancellationRequested) { goto restore; }

            if (factory.ReportIsIncludeCalculationSO99)
            {
                createSectionsScreenshots(ZoneType.so99);
            }
            progress.Inc(1);

            if (cancellationTokenSource.IsCancellationRequested) { goto restore; }

            if (factory.ReportIsIncludeCalculationSO999)
            {
                createSectionsScreenshots(ZoneType.so999);
            }
            progress.Inc(1);

            if (cancellationTokenSource.IsCancellationRequested) { goto restore; }

            // The sphere zone types are collected first so progress can be padded for the ones
            // that are skipped.
            var calculationSphereZoneTypes = new List<ZoneType>();
            if (factory.ReportIsIncludeCalculationSphere20)
            {
                calculationSphereZoneTypes.Add(ZoneType.r20);
            }
            if (factory.ReportIsIncludeCalculationSphere30)
            {
                calculationSphereZoneTypes.Add(ZoneType.r30);
            }
            if (factory.ReportIsIncludeCalculationSphere45)
            {
                calculationSphereZoneTypes.Add(ZoneType.r45);
            }
            if (factory.ReportIsIncludeCalculationSphere60)
            {
                calculationSphereZoneTypes.Add(ZoneType.r60);
            }

            if (calculationSphereZoneTypes.Any())
            {
                foreach (var item in calculationSphereZoneTypes)
                {
                    createSectionsScreenshots(item);
                    progress.Inc(1);

                    if (cancellationTokenSource.IsCancellationRequested) { goto restore; }
                }
            }

            // Pads the sphere part to four steps, e.g. with r20 and r45 included two steps come
            // from the loop and two here, giving nine steps in all when nothing is cancelled.
            var remainder = 4 - calculationSphereZoneTypes.Count;
            if (remainder > 0)
            {
                progress.Inc(remainder);
            }

            // и после отмены: вернуть настройки, тип зоны и курсор, какими они были до снимков
            restore:
            ConfigBus.setParameter("IsReportScreenShot2D", isReportScreenShot2D);
            ConfigBus.setParameter("IsRiskVisible", isRiskVisible);
            protectionManager.ActiveZoneType = zoneType;
            _model.Cursor.Object = cursor;
        }

        /// <summary>
        /// Selects which per-zone set SetSelectedEntity shows: the section Contours when true, the
        /// section Entities when false.
        /// </summary>
        public bool IsSectionsOutlines { get; set; }

        #region IGraphicObject methods

        /// <summary>
        /// The manager has no geometry of its own, so these graphic members do nothing and
        /// GetEntity returns null.
        /// </summary>
        public void UpdateEntities()
        {

        }

        public void ClearEntity()
        {
        }

        public Entity GetEntity() => null;

        public void OnGeometryChange()
        {            
        }

        public void GetSnapPoints(List<Point3D> snapPoints)
        {
        }

        /// <summary>
        /// Visibility is driven entirely by the cursor and the active zone type.
        /// </summary>
        public void SetSelectedEntity(bool selected)
        {
            var sections = getChildsCast<CSection>();

            void SetAllInvisible()
            {
                foreach (var section in sections)
                {
                    foreach (var item in section.Entities)
                    {
                        item.Value.blockReference.Visible = false;
                    }

                    foreach (var item in section.Contours)
                    {
                        item.Value.blockReference.Visible = false;
                    }
                }
            }

            // With risk display off every block of every section is hidden, regardless of the
            // cursor.
            if (!ConfigBus.getParameter("IsRiskVisible", false))
            {
                SetAllInvisible();
                return;
            }

            var protectionManager = _model.getFirstObject<CProtectionManager>();
            // Without a protection manager or a cursor the current visibility is left as it is.
            if (protectionManager == null)
            {
                return;
            }

            var cursor = _model.Cursor.Object;
            if (cursor == null)
            {
                return;
            }

            // When the manager itself is under the cursor, every section shows only its block for
            // the active zone, e.g. with outlines on and zone so9 each Contours[so9] is visible
            // and all Entities blocks are hidden.
            if (cursor == this)
            {
                foreach (var section in sections)
                {
                    foreach (var item in section.Entities)
                    {
                        item.Value.blockReference.Visible = (item.Key == protectionManager.ActiveZoneType) && IsSectionsOutlines == false;
                    }

                    foreach (var item in section.Contours)
                    {
                        item.Value.blockReference.Visible = (item.Key == protectionManager.ActiveZoneType) && IsSectionsOutlines == true;
                    }
                }
            }
            else
            {
                SetAllInvisible();
                // A group cursor is expanded to its members and a single object is treated as a
                // one-item list; only members that are sections are shown, and each of them shows
                // at most its one block for the active zone.
                var objs = (cursor as CGroupObject)?.getObjects() ?? new[] { cursor };

                foreach (var section in objs.OfType<CSection>())
                {
                    // A section without a block for the active zone in the chosen set simply stays
                    // hidden.
                    if (IsSectionsOutlines ? section.Contours.TryGetValue(protectionManager.ActiveZoneType, out var ent) : section.Entities.TryGetValue(protectionManager.ActiveZoneType, out ent))
                    {
                        ent.blockReference.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// The manager's caption is its default name.
        /// </summary>
        public string ScreenshotCaption => getDefaultName();

        
        #endregion

    }
}
