/*
 * Builds cross-section drawings of protection zones along a plane supplied by each subclass.
 * UpdateEntities discards the previous result and reads the protection manager's solid zone
 * meshes. It slices each mesh with SectionPlane and turns the resulting rings into
 * semi-transparent filled meshes and closed outline polylines. Fills and outlines go into separate
 * blocks, each with a block reference added to the model and stored by zone type. Visibility
 * depends on the active zone and the results manager's IsSectionsOutlines flag. ClearEntity
 * disposes all of them and runs both on Destroy and before every rebuild.
 */
using telrara.Objects;
using telrara.Buses;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using welravo.BaseClasses.Results;
using welravo.Objects.Protection;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using Block = devDept.Eyeshot.Block;

namespace welravo.Objects.Results
{
    public abstract class CSection : CObject, ISection
    {
        /// <summary>
        /// Per zone type, the block holding the filled section meshes and the reference that places
        /// it; filled by UpdateEntities and emptied by ClearEntity.
        /// </summary>
        public Dictionary<ZoneType, (Block block, BlockReference blockReference)> Entities { get; private set; } = [];
        /// <summary>
        /// Same layout as Entities but for outline polylines; UpdateLineWeight walks these blocks.
        /// </summary>
        public Dictionary<ZoneType, (Block block, BlockReference blockReference)> Contours { get; private set; } = [];

        /// <summary>
        /// Backing field bound by name to the LineWeight property registered in initialize; starts
        /// at 2.
        /// </summary>
        protected double _LineWeight = 2;

        protected CSection() : base() { }

        #region Свойства

        abstract public string ScreenshotCaption { get; }
        public abstract string ImageName { get; }
        protected abstract Plane SectionPlane { get; }
        protected abstract string BlockNameSuffix { get; }

        #endregion

        #region Инициализация

        public override void initialize()
        {
            base.initialize();

            // On change, existing outlines get the new weight in place; changes made by the user
            // also post a viewport invalidate message so the new weight gets drawn.
            var lineWeight = new CDoubleProperty("LineWeight", this, nameof(_LineWeight))
            {
                DisplayName = welravo.Properties.Resources.LineWeight,
                Category = "00_Identification",
                Order = 3,
                OnChange = (_) => UpdateLineWeight(),
                OnChangedByUser = (_) => MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null),
            };
            addProperty(lineWeight);
        }

        #endregion

        #region Свойство LineWeight

        public float LineWeight
        {
            get => (float)_LineWeight;
            set => setPropertyValue(nameof(LineWeight), value);
        }

        /// <summary>
        /// Touches only LinearPath entities already inside contour blocks; fill meshes are left
        /// alone, and outlines built later read LineWeight in BuildSectionsFromRings.
        /// </summary>
        void UpdateLineWeight()
        {
            foreach (var contourEntry in Contours)
            {
                foreach (var contourPath in contourEntry.Value.block.Entities.OfType<LinearPath>())
                {
                    contourPath.LineWeight = LineWeight;
                }
            }
        }

        #endregion

        public virtual void GetSnapPoints(List<Point3D> snapPoints) { }

        public override void Destroy()
        {
            ClearEntity();
            base.Destroy();
        }

        /// <summary>
        /// For each zone, a null block or reference is skipped, and the rest are disposed and
        /// removed from the model. Clearing the dictionaries afterwards keeps the Add calls in
        /// UpdateEntities from hitting duplicate zone keys.
        /// </summary>
        public virtual void ClearEntity()
        {
            foreach (var zoneEntry in Entities)
            {
                var zone = zoneEntry.Value;
                if (zone.block != null)
                {
                    EyeShotEntityHelper.DisposeAndRemove(zone.block);
                }

                if (zone.blockReference != null)
                {
                    EyeShotEntityHelper.DisposeAndRemove(zone.blockReference);
                }
            }

            Entities.Clear();

            foreach (var contourEntry in Contours)
            {
                var contour = contourEntry.Value;
                if (contour.block != null)
                {
                    EyeShotEntityHelper.DisposeAndRemove(contour.block);
                }

                if (contour.blockReference != null)
                {
                    EyeShotEntityHelper.DisposeAndRemove(contour.blockReference);
                }
            }

            Contours.Clear();
        }

        public void Clear() => ClearEntity();

        public virtual void OnGeometryChange()
        {
            UpdateEntities();
        }

        /// <summary>
        /// Hook for subclasses to edit the sliced rings in place before they are split and
        /// triangulated; the base version leaves them as they are.
        /// </summary>
        protected virtual void AdjustRings(List<List<Point3D>> rings)
        {

        }

        public virtual void UpdateEntities()
        {
            // Runs before the checks below, so any early return leaves the section empty instead
            // of showing stale blocks.
            ClearEntity();

            var protectionManager = _model?.getFirstObject<CProtectionManager>();
            if (protectionManager == null)
            {
                return;
            }

            var results = _model.getFirstObject<IResultsManager>();
            if (results == null)
            {
                return;
            }

            Plane plane = SectionPlane;
            if (plane == null)
            {
                return;
            }

            var solidZones = protectionManager.SolidZones;
            foreach (var kvp in solidZones)
            {
                var zoneType = kvp.Key;
                var resultMesh = kvp.Value;

                // Each zone mesh is sliced on its own; a null result skips that zone entirely.
                var rings = MeshBooleanHelper.SliceContours([resultMesh], plane);
                if (rings is not null)
                {
                    AdjustRings(rings);
                    BuildSectionsFromRings(rings, plane, zoneType.Color(), out var sectionEntities, out var sectionContours);

                    if (sectionEntities.Any())
                    {
                        // Commas in the name become dots. The outline block name below appends one
                        // more caption, so a zone's fill and outline blocks get different names.
                        var sectionName = $"{zoneType.ZoneCaption()}. {BlockNameSuffix}".Replace(',', '.');
                        var block = new Block(sectionName);
                        block.Entities.AddRange(sectionEntities);
                        var blockReference = new BlockReference(sectionName)
                        {
                            EntityData = zoneType,
                            Visible = zoneType == protectionManager.ActiveZoneType && !results.IsSectionsOutlines,
                        };

                        Entities.Add(zoneType, (block, blockReference));
                        EyeShotEntityHelper.AddToModel(block);
                        EyeShotEntityHelper.AddToModel(blockReference);
                    }

                    if (sectionContours.Any())
                    {
                        var contourName = $"{zoneType.ZoneCaption()}. {BlockNameSuffix}. {welravo.Properties.Resources.IsSectionsOutlines}".Replace(',', '.');
                        var block = new Block(contourName);
                        block.Entities.AddRange(sectionContours);
                        var blockReference = new BlockReference(contourName)
                        {
                            EntityData = zoneType,
                            Visible = zoneType == protectionManager.ActiveZoneType && results.IsSectionsOutlines,
                        };
                        Contours.Add(zoneType, (block, blockReference));
                        EyeShotEntityHelper.AddToModel(block);
                        EyeShotEntityHelper.AddToModel(blockReference);
                    }
                }
            }
        }

        void OnChangeLineWeightUpdate(object _) => UpdateLineWeight();

        void BuildSectionsFromRings(
            List<List<Point3D>> rings,
            Plane plane,
            Color zoneColor,
            out List<Mesh> sectionEntities,
            out List<LinearPath> sectionContours)
        {
            sectionEntities = [];
            sectionContours = [];

            // Alpha 50 of 255 makes the fill semi-transparent, while outlines keep the full zone
            // color.
            var faceColor = Color.FromArgb(50, zoneColor);
            // Each ring is projected into 2D plane coordinates once, and that copy is reused for
            // the area sign, the containment test and triangulation.
            var flatRings = rings.ToDictionary(
                ring => ring,
                ring => MeshBooleanHelper.ToPlane(ring, plane));

            var outers = new List<List<Point3D>>();
            var holes = new List<List<Point3D>>();
            foreach (var ring in rings)
            {
                // The sign of the projected area sorts the rings: zero or positive means outer
                // boundary, negative means hole.
                var area = MeshBooleanHelper.SignedArea(flatRings[ring]);
                if (area >= 0)
                {
                    outers.Add(ring);
                }
                else
                {
                    holes.Add(ring);
                }
            }

            foreach (var outer in outers)
            {
                // A hole is attached to an outer when the hole's first projected vertex lies
                // inside that outer; only that one vertex is tested.
                var nestedHoles = holes
                    .Where(hole => MeshBooleanHelper.IsPointInsideRing(flatRings[hole][0], flatRings[outer]))
                    .Select(hole => (IList<Point2D>)flatRings[hole])
                    .ToList();

                // Null is passed when there are no holes. If triangulation returns false, that
                // outer gets no fill, but its outline is still built below.
                if (UtilityEx.Triangulate(
                    flatRings[outer],
                    nestedHoles.Any() ? nestedHoles : null,
                    false,
                    out var triangulatedVertices,
                    out var triangulatedFaces))
                {
                    // The triangulated 2D vertices are lifted back into model space with
                    // FromPlane, so the mesh lies on the section plane.
                    var section = new Mesh(
                        [.. triangulatedVertices.Select(p => FromPlane(p, plane))],
                        triangulatedFaces)
                    {
                        ColorMethod = colorMethodType.byEntity,
                        Color = faceColor,
                    };

                    sectionEntities.Add(section);
                }
            }

            foreach (var ring in rings)
            {
                // Every ring, outer or hole, becomes a closed polyline by repeating its first
                // point at the end.
                var contour = new LinearPath([.. ring, ring[0]])
                {
                    ColorMethod = colorMethodType.byEntity,
                    Color = zoneColor,
                    LineWeightMethod = colorMethodType.byEntity,
                    LineWeight = LineWeight,
                };

                sectionContours.Add(contour);
            }
        }


        /// <summary>
        /// Maps plane coordinates back to 3D as Origin + x·AxisX + y·AxisY. For example, origin
        /// (0,0,5), AxisX (1,0,0), AxisY (0,1,0) and point (2,3) give (2,3,5).
        /// </summary>
        static Point3D FromPlane(Point2D point, Plane plane)
        {
            return new Point3D(
                plane.Origin.X + plane.AxisX.X * point.X + plane.AxisY.X * point.Y,
                plane.Origin.Y + plane.AxisX.Y * point.X + plane.AxisY.Y * point.Y,
                plane.Origin.Z + plane.AxisX.Z * point.X + plane.AxisY.Z * point.Y);
        }

        public virtual void SetSelectedEntity(bool selected) { }

        /// <summary>
        /// Returns the fill reference of the active zone, never the outline. It returns null when
        /// there is no protection manager or that zone produced no fill.
        /// </summary>
        public virtual Entity GetEntity()
        {
            var protectionManager = _model.getFirstObject<CProtectionManager>();
            if (protectionManager != null && Entities.TryGetValue(protectionManager.ActiveZoneType, out var zone))
            {
                return zone.blockReference;
            }

            return null;
        }
    }
}
