/*
 * Keeps one Eyeshot model, set by Initialize, and offers extension methods that add or remove
 * entities, blocks, labels and materials on it through ThreadHelper.RunInMainThreadWait. It also
 * has geometry helpers: point de-duplication, an extruded polygon mesh and a support-geometry
 * lookup. ExportModel writes DXF. It shows a progress dialog, asks GetEntitiesToExport for
 * entities grouped by layer name plus section blocks, converts both with DxfConverter and saves
 * the file. Initialize must run before any member that reads Model; until then every member except
 * GetGrid throws NullReferenceException when it touches Model.
 */
using telrara;
using telrara.Controls.Dialogs;
using telrara.Controls.Dialogs.ParallelProgressDialog;
using telrara.Helpers;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using netDxf;
using netDxf.Collections;
using Region = devDept.Eyeshot.Entities.Region;
using netDxf.Tables;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using welravo.BaseClasses.Results;
using welravo.Controls.Dialogs;
using welravo.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Block = devDept.Eyeshot.Block;
using Color = System.Drawing.Color;
using DrawingUnits = netDxf.Units.DrawingUnits;
using Entity = devDept.Eyeshot.Entities.Entity;
using Group = netDxf.Objects.Group;
using Material = devDept.Graphics.Material;
using Point2D = devDept.Geometry.Point2D;
using Point3D = devDept.Geometry.Point3D;

namespace welravo
{
    public static class EyeShotEntityHelper
    {
        /// <summary>
        /// Shared target of every helper below; stays null until Initialize is called, and each
        /// call to Initialize redirects all later adds, removes and lookups to the new model.
        /// </summary>
        private static devDept.Eyeshot.Model Model;

        public static void Initialize(devDept.Eyeshot.Model model)
        {
            Model = model;
        }

        /// <summary>
        /// Удаляет <paramref name="entity"/> из модели и освобождает ресурсы - вызывает Dispose на объекте.
        /// Установить в null после вызова.
        /// Поведение если entity уже Disposed - не определено.
        /// </summary>
        public static void DisposeAndRemove(this Entity entity)
        {
            // A null entity makes the call a no-op; otherwise the entity is removed from
            // Model.Entities before Dispose, so the model never holds an entity that has already
            // been disposed.
            ThreadHelper.RunInMainThreadWait(() =>
            {
                if (entity != null)
                {
                    Model.Entities.Remove(entity);
                    entity.Dispose();
                }
            });
        }

        /// <summary>
        /// Удаляет <paramref name="entity"/> из модели и освобождает ресурсы - вызывает Dispose на объекте.
        /// Установить в null после вызова.
        /// Поведение если entity уже Disposed - не определено.
        /// </summary>
        public static void DisposeAndRemove(this Block entity)
        {
            // Same order as the entity overload, but against Model.Blocks: remove first, then
            // Dispose; null is ignored.
            ThreadHelper.RunInMainThreadWait(() =>
            {
                if (entity != null)
                {
                    Model.Blocks.Remove(entity);
                    entity.Dispose();
                }
            });
        }

        /// <summary>
        /// Null is ignored; there is no Contains check, so adding the same block twice reaches
        /// Model.Blocks.Add twice.
        /// </summary>
        public static void AddToModel(this Block entity)
        {
            ThreadHelper.RunInMainThreadWait(() =>
            {
                if (entity != null)
                    Model.Blocks.Add(entity);
            });
        }

        /// <summary>
        /// Unlike TryAddToModel, this does not check Model.Entities.Contains, so a repeated call
        /// passes the same entity to Add again.
        /// </summary>
        public static void AddToModel(this Entity entity)
        {
            ThreadHelper.RunInMainThreadWait(() =>
            {
                if (entity != null)
                    Model.Entities.Add(entity);
            });
        }

        /// <summary>
        /// Same as the plain overload, but the color is handed to Model.Entities.Add together with
        /// the entity.
        /// </summary>
        public static void AddToModel(this Entity entity, Color color)
        {
            ThreadHelper.RunInMainThreadWait(() =>
            {
                if (entity != null)
                    Model.Entities.Add(entity, color);
            });
        }

        /// <summary>
        /// The Contains check makes repeated calls harmless: an entity already in Model.Entities is
        /// left as it is.
        /// </summary>
        public static void TryAddToModel(this Entity entity)
        {
            ThreadHelper.RunInMainThreadWait(() =>
            {
                if (entity != null)
                {
                    if (!Model.Entities.Contains(entity))
                        Model.Entities.Add(entity);
                }
            });
        }

        /// <summary>
        /// Removes only when the entity is present and never calls Dispose, so the entity can be
        /// added back later.
        /// </summary>
        public static void TryRemoveFromModel(this Entity entity)
        {
            ThreadHelper.RunInMainThreadWait(() =>
            {
                if (entity != null)
                {
                    if (Model.Entities.Contains(entity))
                        Model.Entities.Remove(entity);
                }
            });
        }

        /// <summary>
        /// Skips null and labels already in Model.Labels, so calling it twice adds the label once.
        /// </summary>
        public static void AddToModel(this Label label)
        {
            ThreadHelper.RunInMainThreadWait(() =>
            {
                if (label != null && !Model.Labels.Contains(label))
                    Model.Labels.Add(label);
            });
        }

        /// <summary>
        /// Only a label currently in Model.Labels is removed and disposed; a label that was never
        /// added is neither removed nor disposed here.
        /// </summary>
        public static void DisposeAndRemove(this Label label)
        {
            ThreadHelper.RunInMainThreadWait(() =>
            {
                if (label != null && Model.Labels.Contains(label))
                {
                    Model.Labels.Remove(label);
                    label.Dispose();
                }
            });
        }

        /// <summary>
        /// Skips null and materials already in Model.Materials.
        /// </summary>
        public static void AddToModel(this Material material)
        {
            ThreadHelper.RunInMainThreadWait(() =>
            {
                if (material != null)
                {
                    if (!Model.Materials.Contains(material))
                        Model.Materials.Add(material);
                }
            });
        }

        /// <summary>
        /// Gets the block of the model that the block reference refers to.
        /// </summary>
        /// <param name="blockReference">The block reference.</param>
        /// <param name="block">When this method returns, contains the <see cref="Block"/> associated with the
        /// specified key, if the key is found; otherwise, null. This parameter is passed uninitialized.</param>
        /// <returns>
        /// <c>true</c> if the <see cref="BlockKeyedCollection"/> of the model contains an element with the specified key;
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool TryGetValue(this BlockReference blockReference, out Block block)
        {
            // Looks up the block by blockReference.BlockName in the shared model; a null
            // blockReference throws before the lookup runs.
            return Model.Blocks.TryGetValue(blockReference.BlockName, out block);
        }

        public static Grid GetGrid()
        {
            // The null-conditional returns null instead of throwing when Initialize has not been
            // called yet.
            return Model?.GetGrid();
        }

        /// <summary>
        /// Scans from the last entity backwards, so the last entity whose MaterialName starts with
        /// "Cylinder" and is longer than it wins; "Cylinder" alone does not match, "Cylinder1"
        /// does. Returns 0 with that entity, or -1 with entityResult null, which includes an empty
        /// list.
        /// </summary>
        public static int FindSupportObjectGeometry(List<Entity> entities, out Entity entityResult)
        {
            entityResult = null;
            if (entities.Any())
            {
                var cylinderString = "Cylinder";
                for (var i = entities.Count - 1; i >= 0; i--)
                {
                    var entity = entities[i];
                    if (!string.IsNullOrEmpty(entity.MaterialName)
                        && entity.MaterialName.Length > cylinderString.Length
                        && entity.MaterialName.Substring(0, cylinderString.Length) == cylinderString)
                    {
                        entityResult = entity;
                        return 0;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Compares every pair, so cost grows quadratically; points within 1E-10 of each other
        /// count as equal. A list with zero or one point is always unique.
        /// </summary>
        public static bool IsUniqPoints(List<Point3D> vertices)
        {
            for (var i = 0; i < vertices.Count - 1; i++)
            {
                for (var j = i + 1; j < vertices.Count; j++)
                {
                    if (vertices[i].DistanceTo(vertices[j]) <= 1E-10)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the same list instance when no duplicates exist, and a new list otherwise, so
        /// callers must not rely on getting a copy.
        /// </summary>
        public static List<Point3D> GetUniqPoints(this List<Point3D> vertices)
        {
            if (IsUniqPoints(vertices))
                return vertices;

            // Works on a copy so the input list is not changed when duplicates are removed.
            var result = new List<Point3D>(vertices);

            for (var i = 0; i < result.Count - 1; i++)
            {
                for (var j = i + 1; j < result.Count; j++)
                {
                    // Keeps the earlier point and drops later near-duplicates; j-- undoes the
                    // loop's increment so the element shifted into slot j is checked too. Example:
                    // [A, B, A'] with A' within 1E-10 of A gives [A, B].
                    if (result[i].DistanceTo(result[j]) <= 1E-10)
                        result.RemoveAt(j--);
                }
            }

            return result;
        }

        /// <summary>
        /// Extrudes a polygon from z = 0 to z = height; the input Z values are ignored. Input
        /// vertex i becomes mesh points 2i (bottom) and 2i+1 (top).
        /// </summary>
        public static Mesh CreatePolygon3D(List<Point3D> vertices, double height)
        {
            var vertices3d = new List<Point3D>();
            var indexes = new List<devDept.Geometry.IndexTriangle>();

            foreach (var vertex in vertices)
            {
                vertices3d.Add(new Point3D(vertex.X, vertex.Y, 0.0));
                vertices3d.Add(new Point3D(vertex.X, vertex.Y, height));
            }
            // Two side triangles per polygon edge; next wraps the last edge back to vertex 0.
            // Example with 3 vertices, i = 2: next = 0, giving (4,5,0) and (5,1,0).
            for (var i = 0; i < vertices.Count; i++)
            {
                var next = i + 1 == vertices.Count ? 0 : i + 1;
                indexes.Add(new devDept.Geometry.IndexTriangle(i * 2, (i * 2) + 1, next * 2));
                indexes.Add(new devDept.Geometry.IndexTriangle((i * 2) + 1, (next * 2) + 1, next * 2));
            }

            // Triangulates the polygon to build the caps; the *2 and *2+1 mapping below assumes
            // the region's triangle indices refer to positions in vertices. The region is disposed
            // once its triangles are copied.
            using (var region = Region.CreatePolygon(vertices.ToArray()))
            {
                // Regen fills region.Triangles; the loop below reads the triangles that this call
                // produces.
                region.Regen(null);

                foreach (var triangle in region.Triangles)
                {
                    // Each region triangle is added twice: doubled indices give the bottom cap,
                    // doubled plus one give the top cap, with the same vertex order.
                    indexes.Add(new devDept.Geometry.IndexTriangle(triangle.V1 * 2, triangle.V2 * 2, triangle.V3 * 2));
                    indexes.Add(new devDept.Geometry.IndexTriangle((triangle.V1 * 2) + 1, (triangle.V2 * 2) + 1, (triangle.V3 * 2) + 1));
                }
            }

            var result = new Mesh(vertices3d, indexes);

            // Per-entity color mode, so a color set later on the mesh is the one displayed.
            result.ColorMethod = colorMethodType.byEntity;
            result.LightWeight = true;
            result.LineWeight = float.NaN;

            return result;
        }

        public static bool ExportModel(string filename, ExportSettings settings)
        {
            // The extension is lower-cased, so ".DXF" also matches; any other extension falls to
            // the final return false and writes nothing.
            var ext = Path.GetExtension(filename).ToLower();
            switch (ext)
            {
                case ".dxf":
                    // cts.Cancel is handed to the progress dialog as its cancel action; the export
                    // checks the token after entities are collected.
                    using (var cts = new CancellationTokenSource())
                    {
                        try
                        {
                            using (ParallelProgressDialog.ShowDialog(Resources.Export, cts.Cancel))
                            {
                                using (var progress = ParallelProgressDialog.NewProgress(Resources.Export, 1))
                                {
                                    var entitiesToExport = GetEntitiesToExport(settings, progress, cts, out var sectionsBlocks);
                                    // GetEntitiesToExport returns null when cancelled, so this
                                    // check must come before entitiesToExport is enumerated.
                                    if (cts.IsCancellationRequested)
                                        return false;

                                    progress.Caption = Resources.Export;
                                    var doc = new DxfDocument();
                                    var inMillimeters = settings.SelectedUnits == (int)ExportUnits.Millimeters;
                                    // Coordinates are multiplied by 1000 for millimeters and
                                    // InsUnits is set to match below. Example: 2.5 in meters is
                                    // written as 2500 with Millimeters units.
                                    var scale = inMillimeters ? 1000 : 1;

                                    foreach (var keyValue in entitiesToExport)
                                    {
                                        // Keys from GetEntitiesToExport are already merged per
                                        // layer name, so each layer is added once here.
                                        var layer = new Layer(keyValue.Key);
                                        doc.Layers.Add(layer);

                                        var dxfs = DxfConverter.ToDxf(keyValue.Value, scale, settings.Is2DDrawing);
                                        foreach (var dxf in dxfs)
                                            dxf.Layer = layer;

                                        doc.Entities.Add(dxfs);
                                    }

                                    // ToDictionary throws ArgumentException if two section blocks
                                    // share a block name; the exception is caught below and shown
                                    // as an error.
                                    var sectionsLayers = sectionsBlocks.Select(x => x.Key).ToDictionary(x => x, x => new Layer(x));

                                    foreach (var layer in sectionsLayers.Values)
                                        doc.Layers.Add(layer);

                                    var index = 0;
                                    foreach (var section in sectionsBlocks)
                                    {
                                        // Hatched groups are used only for 2D drawings without
                                        // outline mode. index grows only in that branch, so the
                                        // fourth argument is 0, 30, 60, and so on, for successive
                                        // hatched sections.
                                        var group = settings.Is2DDrawing && !settings.IsSectionsOutlines
                                            ? DxfConverter.ToDxfHatchGroup(section.Key, section.Value, scale, index++ * 30)
                                            : DxfConverter.ToDxfGroup(section.Key, section.Value, scale, settings.Is2DDrawing);
                                        // Group entities move onto the section layer only when the
                                        // group name matches a section key; otherwise they keep
                                        // the layer set by the converter.
                                        if (sectionsLayers.TryGetValue(group.Name, out var sectionLayer))
                                        {
                                            foreach (var entity in group.Entities)
                                                entity.Layer = sectionLayer;
                                        }
                                        doc.Groups.Add(group);
                                    }

                                    doc.DrawingVariables.InsUnits = inMillimeters ? DrawingUnits.Millimeters : DrawingUnits.Meters;
                                    doc.Save(filename);

                                    progress.Inc(1);
                                    return true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure cancels the token, shows the error with its stack trace
                            // and falls through to return false.
                            cts.Cancel();
                            ErrorMessageDialog.ShowErrorMessageWithStackTrace(e, telrara.Properties.Resources.Error);
                        }
                    }
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Produces a flat symbol per protector segment. The radius is Height/50 with a floor of
        /// 0.05: Height 10 gives 0.2, Height 1 gives 0.05.
        /// </summary>
        private static IEnumerable<Entity> GetProtector2DSymbol(ISparkProtector protector)
        {
            var radius = Math.Max(protector.Height / 50, 0.05);
            var color = protector.Color;
            foreach (var segment in protector.Segments)
            {
                // A segment whose ends share X and Y collapses to one point in plan, so it is
                // drawn as a circle there; every other segment becomes a line projected to z = 0.
                bool isVertical = Math.Abs(segment.P0.X - segment.P1.X) < 1E-6 && Math.Abs(segment.P0.Y - segment.P1.Y) < 1E-6;
                if (isVertical)
                {
                    var entity = new Circle(new Point3D(segment.P0.X, segment.P0.Y, 0.0), radius);
                    entity.ColorMethod = colorMethodType.byEntity;
                    entity.Color = color;
                    yield return entity;
                }
                else
                {
                    var entity = new Line(new Point3D(segment.P0.X, segment.P0.Y, 0.0), new Point3D(segment.P1.X, segment.P1.Y, 0.0));
                    entity.ColorMethod = colorMethodType.byEntity;
                    entity.Color = color;
                    yield return entity;
                }
            }
        }

        /// <summary>
        /// Returns layer-name groups in first-seen order, and section block entities through
        /// sectionsBlocks. It returns null when cancelled, so callers must check the token or the
        /// result.
        /// </summary>
        private static List<KeyValuePair<string, List<Entity>>> GetEntitiesToExport(ExportSettings settings, SingleProgress progress, CancellationTokenSource cts, out List<KeyValuePair<string, IList<Entity>>> sectionsBlocks)
        {
            var result = new List<KeyValuePair<string, List<Entity>>>();
            sectionsBlocks = new List<KeyValuePair<string, IList<Entity>>>();

            // Merges entities into an existing group with the same layer name, found by a linear
            // search, or appends a new group.
            void Add(string layerName, IEnumerable<Entity> entities)
            {
                var list = result.FirstOrDefault(x => x.Key == layerName).Value;
                if (list == null)
                {
                    list = new List<Entity>();
                    result.Add(new KeyValuePair<string, List<Entity>>(layerName, list));
                }
                list.AddRange(entities);
            }

            var factory = settings.Model.getFirstObject<IFactory>();
            var protectionManager = factory.getDirectChildCast<IProtectionManager>();
            var layerNameProtectors = Resources.LightningRods;
            var layerNameObjects = Resources.OtherObjects;
            // Zone layer name is the zone caption with commas replaced by dots.
            var layerNameProtectionZone = Resources.ProtectionZone + ". " + ((ZoneType)settings.SelectedZone).ZoneCaption()?.Replace(',', '.');

            // Current-view mode exports what is visible in the shared Model. It overwrites
            // settings.SelectedZone with the active zone, so the caller's settings object is
            // changed.
            if (settings.IsExportCurrentView)
            {
                var visibleEntities = Model.Entities.Where(e => e.Visible).ToArray();
                settings.SelectedZone = (int)protectionManager.ActiveZoneType;
                layerNameProtectionZone = Resources.ProtectionZone + ". " + protectionManager.ActiveZoneType.ZoneCaption()?.Replace(',', '.');
                // Adds one progress step per visible entity; every branch below increments exactly
                // once.
                progress.Count += visibleEntities.Length;
                foreach (var entity in visibleEntities)
                {
                    // Branches are checked in order and the first match wins. Zone entities are
                    // found by their data or by the zone block-name prefix; block references are
                    // expanded through Model.Blocks, and any other entity is wrapped in a
                    // one-element array.
                    if (entity.EntityData is IProtectionManager || (entity is BlockReference blockReference && blockReference.BlockName.StartsWith(ZoneTypeExtentions.ZONE_BLOCK_NAME_PREFIX)))
                    {
                        if (settings.IsIncludeProtectionZone)
                            Add(layerNameProtectionZone, (entity as BlockReference)?.GetEntities(Model.Blocks) ?? new[] { entity });

                        progress.Inc(1);
                    }
                    else if (entity is BlockReference protectorReference && entity.EntityData is ISparkProtector && !(entity.EntityData is IObjectWithGridProtector))
                    {
                        if (settings.IsIncludeProtectors)
                            Add(layerNameProtectors, protectorReference.GetEntities(Model.Blocks));

                        progress.Inc(1);
                    }
                    else if (entity.EntityData is ZoneType)
                    {
                        if (entity is BlockReference sectionReference && settings.IsIncludeSections)
                            sectionsBlocks.Add(new KeyValuePair<string, IList<Entity>>(sectionReference.BlockName, sectionReference.GetEntities(Model.Blocks)));

                        progress.Inc(1);
                    }
                    else if (settings.IsIncludeObjects)
                    {
                        Add(layerNameObjects, (entity as BlockReference)?.GetEntities(Model.Blocks) ?? new[] { entity });

                        progress.Inc(1);
                    }
                    else
                        progress.Inc(1);
                }
                if (cts.IsCancellationRequested)
                    return null;
            }
            else
            {
                // Three fixed steps for protectors, protection zone and objects; section progress
                // is counted separately below.
                progress.Count += 3;

                if (settings.IsIncludeSections || settings.IsIncludeVerticalSections)
                {
                    var sections = factory.getChildCast<IResultsManager>()?.GetAllChildsCast<ISection>();
                    if (sections != null)
                    {
                        progress.Caption = Resources.CalculationOutlines;
                        progress.Count += sections.Count;
                        foreach (var section in sections)
                        {
                            var isVertical = section is IVerticalSection;
                            if (isVertical ? !settings.IsIncludeVerticalSections : !settings.IsIncludeSections)
                            {
                                progress.Inc(1);
                                continue;
                            }

                            // Vertical sections use Contours when their outline flag is set;
                            // horizontal sections use Contours when outlines or 2D drawing is
                            // selected; otherwise Entities.
                            var outlines = (isVertical ? settings.IsVerticalSectionsOutlines : settings.IsSectionsOutlines || settings.Is2DDrawing) ?
                                section.Contours : section.Entities;

                            // Only the outline for the selected zone is exported, keyed by its
                            // block name, which later becomes the section layer and group name.
                            if (outlines.TryGetValue((ZoneType)settings.SelectedZone, out var block))
                            {
                                var outline = block.Item2;
                                sectionsBlocks.Add(new KeyValuePair<string, IList<Entity>>(outline.BlockName, outline.GetEntities(Model.Blocks)));
                            }

                            progress.Inc(1);
                        }
                    }
                }
                else
                {
                    // Keeps the section phase at exactly one step when no sections are requested.
                    progress.Count += 1;
                    progress.Inc(1);
                }

                if (cts.IsCancellationRequested)
                    return null;

                progress.Caption = Resources.Export;
                //Add objects
                if (settings.IsIncludeProtectors)
                {
                    var protectors = protectionManager.GetAllChildsCast<ISparkProtector>();

                    // 2D drawings get flat symbols from GetProtector2DSymbol instead of the
                    // protectors' model entities.
                    if (settings.Is2DDrawing)
                    {
                        foreach (var protector in protectors)
                            Add(layerNameProtectors, GetProtector2DSymbol(protector));
                    }
                    else
                    {
                        foreach (var e in protectors.OfType<IGraphicObject>().Select(x => x.GetEntity()))
                            Add(layerNameProtectors, (e as BlockReference)?.GetEntities(Model.Blocks) ?? new[] { e });
                    }
                }
                progress.Inc(1);

                // The solid protection zone is exported only for 3D output and only when a solid
                // exists for the selected zone.
                if (settings.IsIncludeProtectionZone && !settings.Is2DDrawing
                    && protectionManager.SolidZones.TryGetValue((ZoneType)settings.SelectedZone, out var polyface))
                {
                    Add(layerNameProtectionZone, new[] { polyface });
                }
                progress.Inc(1);

                // Other objects are taken from the zones manager and exported only for 3D output.
                if (settings.IsIncludeObjects && !settings.Is2DDrawing)
                {
                    var zonesManager = factory.getChildCast<IZonesManager>();
                    foreach (var e in zonesManager.GetAllChildsCast<IGraphicObject>().Select(x => x.GetEntity()))
                        Add(layerNameObjects, (e as BlockReference)?.GetEntities(Model.Blocks) ?? new[] { e });
                }
                progress.Inc(1);

                if (cts.IsCancellationRequested)
                    return null;
            }

            return result;
        }


        public static void Test()
        {
            // Two squares, 0..5 and 4..8, overlap in the square 4..5; their union is added to the
            // shared model, so Initialize must have run first.
            var reg1 = Region.CreatePolygon(new Point2D(0, 0), new Point2D(5, 0), new Point2D(5, 5), new Point2D(0, 5));
            var reg2 = Region.CreatePolygon(new Point2D(4, 8), new Point2D(8, 8), new Point2D(8, 4), new Point2D(4, 4));
            var res = Region.Union(reg1, reg2);
            foreach (var r in res)
                AddToModel(r);
        }
    }
}
