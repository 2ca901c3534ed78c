/*
 * Keeps the computed lightning protection zones of the project and shows them in the model.
 * Calculate clears old results, gathers every protector except buildings whose grid is off or has
 * no polygon, and runs the RD, SO and rolling-sphere calculators in that order into shared
 * dictionaries of zone meshes, solid bodies and LaTeX reports keyed by zone type. UpdateEntities
 * then builds one hidden block per zone type on the main thread, and SetSelectedEntity decides
 * whether the active type's block or a separate block holding only the selected protectors' parts
 * is visible. Screenshot generation steps through the report's zone types and restores the active
 * type, cursor and view settings afterwards.
 */
using telrara.Buses;
using telrara.Controls.Dialogs.ParallelProgressDialog;
using telrara.Helpers;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Block = devDept.Eyeshot.Block;
using Resources = welravo.Properties.Resources;

namespace welravo.Objects.Protection
{
    /// <summary>
    /// Диспетчер защит: родитель молниеотводов и тросов, рассчитывает зоны защиты всех молниезащит
    /// (молниеотводов, тросов, зданий с молниезащитной сеткой) и показывает их
    /// </summary>
    public class CProtectionManager : CObject, IProtectionManager
    {
        /// <summary>
        /// Прозрачность зон защиты, % (настройка панели выбора зоны)
        /// </summary>
        private const string TRANSPARENCY_PARAMETER = "ProtectionZoneTransparency";
        /// <summary>
        /// Used when the setting is missing; 60 % gives alpha round(255·0,4) = 102.
        /// </summary>
        private const double DEFAULT_TRANSPARENCY = 60;

        /// <summary>
        /// Показ ребер зон защиты (настройка панели выбора зоны)
        /// </summary>
        private const string EDGES_VISIBLE_PARAMETER = "ProtectionZoneEdgesVisible";

        /// <summary>
        /// Блок и его вставка для каждого типа зоны
        /// </summary>
        private readonly Dictionary<ZoneType, (Block block, BlockReference blockReference)> _zoneEntities = [];

        /// <summary>
        /// Зона выделенных молниезащит (часть зоны активного типа)
        /// </summary>
        private (Block block, BlockReference blockReference) _selectionEntity;

        /// <summary>
        /// Starts at rdA; Calculate moves it to the first computed type when rdA gets no zones.
        /// </summary>
        private ZoneType _activeZoneType = ZoneType.rdA;

        public CProtectionManager() : base()
        {
            IsNameIndexEnabled = false;
        }

        #region IObject

        public override string getDefaultName()
        {
            return Resources.ProtectionManager;
        }

        public override IObject castToParent(IObject obj)
        {
            // Only a factory object is accepted as parent; a null obj gives null through ?.
            return obj?.getObject<CFactory>();
        }

        public override void initialize()
        {
            base.initialize();
            // The manager cannot be deleted by the user, and its name is hidden in the property
            // list.
            setCanBeDeletedByUser(false);
            getProperty("Name").IsVisible = false;
        }

        public override void Destroy()
        {
            // Zone entities leave the model before the base destroy runs.
            Clear();
            base.Destroy();
        }

        #endregion

        #region IImagedObject

        public string ImageName => "ProtectionManager.png";

        #endregion

        #region Результаты расчета

        /// <summary>
        /// Per zone type, the calculators' meshes; a mesh whose EntityData is an object names the
        /// protector or group it belongs to, and selection and screenshots use that link.
        /// </summary>
        public ConcurrentDictionary<ZoneType, List<Mesh>> Zones { get; } = new ConcurrentDictionary<ZoneType, List<Mesh>>();

        /// <summary>
        /// One body per type, shown by UpdateEntities only when the type has no entries in Zones.
        /// </summary>
        public ConcurrentDictionary<ZoneType, Mesh> SolidZones { get; } = new ConcurrentDictionary<ZoneType, Mesh>();

        /// <summary>
        /// Report text per type, joined in enum order by LatexCode.
        /// </summary>
        public ConcurrentDictionary<ZoneType, string> ZonesReports { get; } = new ConcurrentDictionary<ZoneType, string>();

        /// <summary>
        /// Показываемый тип зоны (по нему строятся и сечения)
        /// </summary>
        public ZoneType ActiveZoneType
        {
            get => _activeZoneType;
            set
            {
                _activeZoneType = value;
                // Reshows at once: the previous type's block is hidden and the new one, or its
                // selected part, is shown.
                SetSelectedEntity(true);
            }
        }

        public void Clear()
        {
            // Displayed entities are removed before the results they were built from are cleared.
            ClearEntity();

            Zones.Clear();
            SolidZones.Clear();
            ZonesReports.Clear();
        }

        public async Task Calculate(CancellationToken cancellationToken)
        {
            // Old results are dropped even when the run then finds nothing to calculate, so stale
            // zones disappear from the model.
            Clear();

            // Falls back to the first factory in the model when the manager's own lookup returns
            // none.
            var factory = getObjectCast<IFactory>() ?? _model.getFirstObject<IFactory>();
            var zoneTypes = factory.SelectedCalculationZoneTypes();

            // Все молниезащиты: молниеотводы, тросы и здания с молниезащитной сеткой
            var protectors = _model.getObjectsCastSorted<ISparkProtector>()
                .Where(p => !(p is IObjectWithGridProtector grid) || (grid.IsGridEnabled && grid.Polygon != null))
                .ToList();

            // With no selected zone types or no protectors the results stay empty and no entities
            // are built.
            if (!zoneTypes.Any() || !protectors.Any())
                return;

            // The progress dialog is sized by the number of selected zone types and shared by all
            // three calculators.
            using (var progress = ParallelProgressDialog.NewProgress(Resources.CalculationOfLightningProtectionZones, zoneTypes.Count))
            {
                // Each calculator fills the selected types it handles; a cancelled run returns
                // before UpdateEntities, leaving whatever was already computed in the dictionaries
                // without entities.
                await new CalculatorRD().Calculate(protectors, Zones, SolidZones, ZonesReports, progress, zoneTypes);
                if (cancellationToken.IsCancellationRequested)
                    return;

                await new CalculatorSO().Calculate(protectors, Zones, SolidZones, ZonesReports, progress, zoneTypes);
                if (cancellationToken.IsCancellationRequested)
                    return;

                // Only the sphere calculator gets the token, and it is given no report dictionary.
                await CalculatorSphere.Calculate(protectors, Zones, SolidZones, progress, cancellationToken, zoneTypes);
                if (cancellationToken.IsCancellationRequested)
                    return;
            }

            // If the active type was not computed, the first computed type in selection order
            // takes its place, e.g. rdA unselected but so9 done makes so9 active; the field is set
            // directly, so the display is refreshed once, in UpdateEntities.
            if (!Zones.ContainsKey(_activeZoneType) && zoneTypes.Any(Zones.ContainsKey))
                _activeZoneType = zoneTypes.First(Zones.ContainsKey);

            UpdateEntities();
        }

        #endregion

        #region IReportingObject

        public string LatexCode
        {
            get
            {
                var sb = new StringBuilder();
                // Enum order, not calculation order, fixes the report order; types without a
                // report are skipped.
                foreach (var zoneType in Enum.GetValues(typeof(ZoneType)).OfType<ZoneType>())
                {
                    if (ZonesReports.TryGetValue(zoneType, out var report))
                        sb.AppendLine(report);
                }
                return sb.ToString();
            }
        }

        #endregion

        #region Скриншоты для отчета

        public string ScreenshotCaption => getDefaultName();

        public void GenerateZonesScreenshots(SingleProgress progress, CancellationTokenSource cancellationTokenSource)
        {
            progress.Caption = Resources.ScreenshotsOfProtectionZones;

            var factory = _model.getFirstObject<IFactory>();
            var cursor = _model.Cursor.Object;
            // The active type, the cursor and the two settings below are saved so they can be
            // restored after the loop.
            var zoneType = ActiveZoneType;

            var isRiskVisible = ConfigBus.getParameter("IsRiskVisible", false);
            var isReportScreenShot2D = ConfigBus.getParameter("IsReportScreenShot2D", false);
            // Zones are shown only while IsRiskVisible is on, so it is forced on for the
            // screenshots.
            ConfigBus.setParameter("IsRiskVisible", true);

            // Снимки объекта в 3D и сверху (2D): {имя}-3D.png, {имя}-2D.png, как их называет отчет
            void createScreenshots(IObject obj, string name, bool is3D, bool is2D)
            {
                // The view that is captured depends on IsReportScreenShot2D, so the flag is set
                // right before each capture.
                if (is3D)
                {
                    ConfigBus.setParameter("IsReportScreenShot2D", false);
                    ViewportLayoutImageSaver.CreateScreenshot(obj, ImageFormat.Png, TempFilesBus.GetTempFileName(name + "-3D.png"));
                }
                if (is2D)
                {
                    ConfigBus.setParameter("IsReportScreenShot2D", true);
                    ViewportLayoutImageSaver.CreateScreenshot(obj, ImageFormat.Png, TempFilesBus.GetTempFileName(name + "-2D.png"));
                }
            }

            foreach (var zt in Enum.GetValues(typeof(ZoneType)).OfType<ZoneType>())
            {
                // Cancellation ends the loop before the next type; the restoring code after the
                // loop still runs.
                if (cancellationTokenSource.IsCancellationRequested)
                    break;

                // A type is captured only when the report includes it and it has entries in Zones;
                // types present only in SolidZones are skipped.
                if (IsIncludedInReport(factory, zt) && Zones.TryGetValue(zt, out var zones))
                {
                    // Setting the property reshows this type's zone before the captures.
                    ActiveZoneType = zt;

                    // Итоговая зона
                    createScreenshots(this, $"{zt}", true, true);

                    // Зоны одиночных, двойных и тройных молниезащит (рисунки расчета)
                    if (factory.ReportIsIncludeSinglesVisualization3D || factory.ReportIsIncludeSinglesVisualization2D)
                    {
                        // Each distinct object attached to the meshes gets its own pictures; for a
                        // group the file name joins its members' ids, so ids 3 and 7 under so9
                        // give so9-3-7.
                        foreach (var obj in zones.Select(m => m.EntityData).OfType<IObject>().Distinct())
                        {
                            var name = $"{zt}-{string.Join("-", GetObjects(obj).Select(o => o.getId()))}";
                            createScreenshots(obj, name, factory.ReportIsIncludeSinglesVisualization3D, factory.ReportIsIncludeSinglesVisualization2D);

                            // This break leaves only the object loop; the check at the top of the
                            // type loop then ends the outer loop.
                            if (cancellationTokenSource.IsCancellationRequested)
                                break;
                        }
                    }
                }

                // Progress advances once per zone type, whether or not it was captured.
                progress.Inc(1);
            }

            // Reached after cancellation too, because break leaves the loop normally, so the
            // user's view settings always come back.
            ConfigBus.setParameter("IsReportScreenShot2D", isReportScreenShot2D);
            ConfigBus.setParameter("IsRiskVisible", isRiskVisible);
            ActiveZoneType = zoneType;
            _model.Cursor.Object = cursor;
        }

        /// <summary>
        /// Maps each zone type to the factory's report switch; any other value throws
        /// ArgumentException.
        /// </summary>
        private static bool IsIncludedInReport(IFactory factory, ZoneType zoneType)
        {
            switch (zoneType)
            {
                case ZoneType.rdA: return factory.ReportIsIncludeCalculationRDA;
                case ZoneType.rdB: return factory.ReportIsIncludeCalculationRDB;
                case ZoneType.so9: return factory.ReportIsIncludeCalculationSO9;
                case ZoneType.so99: return factory.ReportIsIncludeCalculationSO99;
                case ZoneType.so999: return factory.ReportIsIncludeCalculationSO999;
                case ZoneType.r20: return factory.ReportIsIncludeCalculationSphere20;
                case ZoneType.r30: return factory.ReportIsIncludeCalculationSphere30;
                case ZoneType.r45: return factory.ReportIsIncludeCalculationSphere45;
                case ZoneType.r60: return factory.ReportIsIncludeCalculationSphere60;
                default:
                    throw new ArgumentException();
            }
        }

        #endregion

        #region IGraphicObject methods

        public void UpdateEntities()
        {
            // Entity changes run on the main thread; calls from other threads are forwarded and
            // wait for completion.
            if (!ThreadHelper.IsMainThread())
            {
                ThreadHelper.RunInMainThreadWait(UpdateEntities);
                return;
            }

            // Everything is rebuilt from scratch, and clearing first means Add below never meets
            // an existing key.
            ClearEntity();

            foreach (var zoneType in Enum.GetValues(typeof(ZoneType)).OfType<ZoneType>())
            {
                // Зоны RD и SO показываются поверхностями расчета, сферы - своим телом
                List<Mesh> meshes = Zones.TryGetValue(zoneType, out var zones) && zones.Any() ? zones :
                    SolidZones.TryGetValue(zoneType, out var solid) ? new List<Mesh> { solid } : new List<Mesh>();
                if (!meshes.Any())
                    continue;

                // The block name joins the shared prefix and the type, e.g. the prefix followed by
                // _rdA.
                var blockName = ZoneTypeExtentions.ZONE_BLOCK_NAME_PREFIX + "_" + zoneType;
                var block = new Block(blockName);
                block.Entities.AddRange(meshes.Select(m => CreateZoneEntity(m, zoneType)));
                // References start hidden and point back to the manager through EntityData;
                // SetSelectedEntity below decides which one to show.
                var blockReference = new BlockReference(blockName)
                {
                    EntityData = this,
                    Visible = false,
                };

                _zoneEntities.Add(zoneType, (block, blockReference));
                EyeShotEntityHelper.AddToModel(block);
                EyeShotEntityHelper.AddToModel(blockReference);
            }

            // Applies visibility, the selection part and edge style to the new blocks.
            SetSelectedEntity(true);
        }

        public void ClearEntity()
        {
            if (!ThreadHelper.IsMainThread())
            {
                ThreadHelper.RunInMainThreadWait(ClearEntity);
                return;
            }

            ClearSelectionEntity();

            // For each type the meshes, the block and its reference are disposed and removed from
            // the model.
            foreach (var zone in _zoneEntities.Values)
                DisposeAndRemove(zone);

            _zoneEntities.Clear();
        }

        public Entity GetEntity()
        {
            // Null when the active type has no block, e.g. before any calculation or after Clear.
            return _zoneEntities.TryGetValue(ActiveZoneType, out var zone) ? zone.blockReference : null;
        }

        public void OnGeometryChange()
        {
            UpdateEntities();
        }

        /// <summary>
        /// Zones offer no snap points, so the list is left unchanged.
        /// </summary>
        public void GetSnapPoints(List<Point3D> snapPoints)
        {
        }

        /// <summary>
        /// Показывает зону активного типа: при выделенных молниезащитах - только их часть зоны,
        /// иначе итоговую зону; при выключенном показе зон (IsRiskVisible) зоны скрыты
        /// </summary>
        public void SetSelectedEntity(bool selected)
        {
            if (!ThreadHelper.IsMainThread())
            {
                ThreadHelper.RunInMainThreadWait(() => SetSelectedEntity(selected));
                return;
            }

            // The previous selection block is removed on every call, so at most one exists.
            ClearSelectionEntity();

            var isRiskVisible = ConfigBus.getParameter("IsRiskVisible", false);

            var cursor = _model?.Cursor?.Object;
            // A group cursor stands for its members; no cursor means nothing is selected.
            var selectedObjects = cursor == null ? new List<IObject>() : GetObjects(cursor).ToList();
            // A mesh counts as selected only when every object behind its EntityData is selected,
            // so a mesh tied to a group needs all group members selected; with zones hidden or
            // none of this type, no part is taken.
            var parts = !isRiskVisible || !Zones.TryGetValue(ActiveZoneType, out var zones) ? new List<Mesh>() :
                zones.Where(m => m.EntityData is IObject obj && GetObjects(obj).All(selectedObjects.Contains)).ToList();

            foreach (var zone in _zoneEntities)
            {
                // The active type's full block shows only when no part matched; blocks of other
                // types stay hidden.
                zone.Value.blockReference.Visible = isRiskVisible && zone.Key == ActiveZoneType && !parts.Any();
            }

            if (parts.Any())
            {
                // The cursor id makes the selection block's name differ from the full block of the
                // same type.
                var blockName = ZoneTypeExtentions.ZONE_BLOCK_NAME_PREFIX + "_" + ActiveZoneType + "_" + cursor.getId();
                var block = new Block(blockName);
                block.Entities.AddRange(parts.Select(m => CreateZoneEntity(m, ActiveZoneType)));
                _selectionEntity = (block, new BlockReference(blockName) { EntityData = cursor });
                EyeShotEntityHelper.AddToModel(_selectionEntity.block);
                EyeShotEntityHelper.AddToModel(_selectionEntity.blockReference);
            }

            // Edge style is applied last, so the new selection meshes get it as well.
            UpdateZoneEdges();
        }

        #endregion

        #region Цвет, прозрачность и ребра зон

        public void UpdateSolidZoneTransparency()
        {
            // Transparency lives in the alpha of the zone color, so recoloring applies it.
            UpdateZoneColors();
        }

        public void UpdateZoneColors()
        {
            foreach (var zone in _zoneEntities)
            {
                foreach (var entity in zone.Value.block.Entities)
                    entity.Color = GetZoneColor(zone.Key);
            }

            // The selection block is recolored with the active type, since it only ever holds that
            // type's parts.
            if (_selectionEntity.block != null)
            {
                foreach (var entity in _selectionEntity.block.Entities)
                    entity.Color = GetZoneColor(ActiveZoneType);
            }
        }

        /// <summary>
        /// Цвет зоны из настроек с прозрачностью из панели выбора зоны
        /// </summary>
        private static Color GetZoneColor(ZoneType zoneType)
        {
            // The setting is clamped to 0–100 %; e.g. 25 gives alpha round(255·0,75) = 191, while
            // 150 is treated as 100 and gives a fully transparent color.
            var transparency = Math.Min(Math.Max(ConfigBus.getParameter(TRANSPARENCY_PARAMETER, DEFAULT_TRANSPARENCY), 0), 100);
            return Color.FromArgb((int)Math.Round(255 * (1 - transparency / 100)), zoneType.Color());
        }

        /// <summary>
        /// Ребра поверхностей зон RD и SO (у сфер своих ребер нет)
        /// </summary>
        private void UpdateZoneEdges()
        {
            // Edges are shown when the setting is absent.
            var edgeStyle = ConfigBus.getParameter(EDGES_VISIBLE_PARAMETER, true) ? Mesh.edgeStyleType.Smooth : Mesh.edgeStyleType.None;

            // Only types with surface meshes in Zones get the style, plus the selection block;
            // blocks built from a solid body are left as they are.
            var meshes = _zoneEntities
                .Where(zone => Zones.TryGetValue(zone.Key, out var zones) && zones.Any())
                .SelectMany(zone => zone.Value.block.Entities)
                .Concat(_selectionEntity.block?.Entities ?? Enumerable.Empty<Entity>())
                .OfType<Mesh>();

            foreach (var mesh in meshes)
                mesh.EdgeStyle = edgeStyle;
        }

        private static Mesh CreateZoneEntity(Mesh mesh, ZoneType zoneType)
        {
            // A new entity built from the computed mesh, colored per entity with the zone color
            // and keeping EntityData for selection and screenshots.
            return new Mesh(mesh)
            {
                EntityData = mesh.EntityData,
                ColorMethod = colorMethodType.byEntity,
                Color = GetZoneColor(zoneType),
                Visible = true,
            };
        }

        #endregion

        private static IEnumerable<IObject> GetObjects(IObject obj)
        {
            // A group stands for its members, any other object for itself.
            return obj is CGroupObject group ? group.getObjects() : new[] { obj };
        }

        private void ClearSelectionEntity()
        {
            DisposeAndRemove(_selectionEntity);
            // Reset to default so that later checks see a null block and reference.
            _selectionEntity = default;
        }

        private static void DisposeAndRemove((Block block, BlockReference blockReference) zone)
        {
            // The null checks let an empty selection tuple pass through without effect.
            if (zone.block != null)
            {
                // The block's entities are removed before the block itself.
                foreach (var entity in zone.block.Entities)
                    EyeShotEntityHelper.DisposeAndRemove(entity);
                EyeShotEntityHelper.DisposeAndRemove(zone.block);
            }

            if (zone.blockReference != null)
                EyeShotEntityHelper.DisposeAndRemove(zone.blockReference);
        }
    }
}
