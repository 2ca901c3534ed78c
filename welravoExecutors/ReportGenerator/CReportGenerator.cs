/*
 * Builds a LaTeX report for the model's first factory and writes it to a file. GenerateReport
 * looks up the factory and its zones, protection and optional results managers, then fills one
 * CLatexDocument chapter by chapter: title, introduction, rods and meshes, the selected zone
 * calculations, conclusion, bibliography and appendices. The zone chapters combine report text and
 * screenshots that the managers produce partway through the run. A shared progress bar advances
 * along the way, and the cancellation token is checked between stages. A cancelled run returns
 * without writing any file.
 */
using telrara.Buses;
using telrara.Controls.Dialogs.ParallelProgressDialog;
using telrara.Model;
using telrara.Objects;
using LaTeX;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using welravo.BaseClasses.Results;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Resources = welravo.Properties.Resources;

namespace welravo.Executors.ReportGenerator
{
    /// <summary>
    /// Turns the model's factory into a LaTeX source file; it writes the .tex text only and does
    /// not compile it.
    /// </summary>
    public class CReportGenerator
    {
        private readonly IModel _model;

        public CReportGenerator(IModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Progress is sized by this fixed total; the increments in GenerateReport and those made
        /// by the screenshot generators are meant to add up to it.
        /// </summary>
        private int GetReportProgressStepsCount()
        {
            return 21;
        }

        public void GenerateReport(string reportFileName, CancellationTokenSource cancellationTokenSource)
        {
            int progressStepsCount = GetReportProgressStepsCount();

            using SingleProgress progress = ParallelProgressDialog.NewProgress(Resources.Introduction, progressStepsCount);
            // The model must contain a factory with zones and protection managers; the
            // null-forgiving operators only silence warnings, so a missing one throws on first
            // use. The results manager is the only optional one and is null-checked below.
            IFactory factory = _model.getFirstObject<IFactory>()!;
            IZonesManager protectionZonesManager = factory.getChildCast<IZonesManager>()!;
            IProtectionManager protectionManager = factory.getChildCast<IProtectionManager>()!;
            IResultsManager? resultsManager = factory.getChildCast<IResultsManager>();

            StringBuilder latexText;
            // The document appends into the StringBuilder handed out here, and the builder is
            // written to disk only after this using block has disposed the document.
            using (CLatexDocument latexDocument = new CLatexDocument(out latexText))
            {
                /// заголовок
                latexDocument.AppendLine($@"\title{{{factory.getName().ToLatexValidString()} \\{Resources.CalculationOfLightningProtectionZones}}}");
                latexDocument.AppendLine($@"\author{{{ParameterBus.getParameter("ProgramName", string.Empty)}}}");
                latexDocument.AppendLine(@"\maketitle");

                using (latexDocument.NewChapter(Resources.Introduction))
                {
                    // The introduction template comes from this assembly's own resources, not the
                    // shared welravo ones, and its <FactoryName/> and <FactoryAddress/>
                    // placeholders are replaced with LaTeX-escaped factory values.
                    var latexIntroduction =
                        Executors.Properties.Resources.Intro
                            .Replace("<FactoryName/>", factory.Name.ToLatexValidString())
                            .Replace("<FactoryAddress/>", factory.Address.ToLatexValidString());
                    latexDocument.AppendLine(latexIntroduction);
                }

                progress.Inc();

                using (latexDocument.NewChapter(Resources.LightningRodsProperties))
                {
                    WelraVoObjectComparer welraVoObjectComparer = new();
                    // Rods are sorted with WelraVoObjectComparer so the table order is the
                    // comparer's, not the child order. The query is deferred, so Any() and the
                    // foreach below each enumerate and sort it again.
                    var strikeRods = protectionManager.getChildsCast<ISparkProtector>().OrderBy<ISparkProtector, IObject>(x => x, welraVoObjectComparer);
                    // The section and its table are emitted only when at least one rod exists; an
                    // empty list leaves the chapter without a rods section.
                    if (strikeRods.Any())
                    {
                        using CLatexSection section = latexDocument.NewSection(Resources.RodsAndHawsers);
                        using CLatexTable table = latexDocument.NewTable(string.Empty, 0.5, 0.5);
                        table.AddRow(Resources.LightningRod, $"{Resources.Height}, {telrara.Properties.Resources.muMeter}");
                        foreach (var protector in strikeRods)
                        {
                            table.AddRow($"{protector.Name.ToLatexValidString()}", $"{protector.Str("Height")}");
                        }
                    }

                    // Only zone objects with IsGridEnabled set are listed; buildings without a
                    // mesh are skipped.
                    var gridRods = protectionZonesManager.getChildsCast<IObjectWithGridProtector>().Where(x => x.IsGridEnabled);
                    if (gridRods.Any())
                    {
                        using CLatexSection section = latexDocument.NewSection(Resources.LightningProtectionMeshes);
                        using CLatexTable table = latexDocument.NewTable(string.Empty, 0.5, 0.5);
                        table.AddRow(Resources.BuildingsWithLightningProtectionMesh, $"{Resources.Height}, {telrara.Properties.Resources.muMeter}");
                        foreach (var protector in gridRods)
                        {
                            table.AddRow($"{protector.Name.ToLatexValidString()}", $"{protector.Str("Height")}");
                        }
                    }
                }

                // Returning here leaves the using block, so no report file is written.
                if (cancellationTokenSource.IsCancellationRequested) return;

                // The screenshots have to be generated before the zone chapters below, because
                // those chapters reference the PNG files by name.
                protectionManager.GenerateZonesScreenshots(progress, cancellationTokenSource);

                if (resultsManager == null)
                {
                    // Without a results manager, the progress bar is moved on by 9 steps instead
                    // of producing results screenshots.
                    progress.Inc(9);
                }
                else
                {
                    resultsManager.GenerateResultsScreenshots(progress, cancellationTokenSource);
                }

                progress.Caption = Resources.CalculationResults;

                #region Расчет зон ЗУП

                // Zone types are added in a fixed order (rdA, then rdB), and that order is the
                // order of their sections in the chapter.
                var protectionZonesTypes = new List<ZoneType>();

                if (factory.ReportIsIncludeCalculationRDA)
                {
                    protectionZonesTypes.Add(ZoneType.rdA);
                }

                if (factory.ReportIsIncludeCalculationRDB)
                {
                    protectionZonesTypes.Add(ZoneType.rdB);
                }

                if (protectionZonesTypes.Any())
                {
                    using (latexDocument.NewChapter(Resources.CalculationOfRD))
                    {
                        foreach (ZoneType zoneType in protectionZonesTypes)
                        {
                            // A zone type that was selected but has no entry in ZonesReports is
                            // skipped entirely, including its figures.
                            if (protectionManager.ZonesReports.TryGetValue(zoneType, out string? report))
                            {
                                if (factory.ReportIsIncludeSinglesVisualization3D)
                                {
                                    // In LaTeX a % starts a comment, so deleting the %%3D marker
                                    // turns any line prefixed with it into visible content; the
                                    // same applies to %%2D below.
                                    report = report.Replace("%%3D", string.Empty);
                                }

                                if (factory.ReportIsIncludeSinglesVisualization2D)
                                {
                                    report = report.Replace("%%2D", string.Empty);
                                }

                                latexDocument.AppendLine($"{report}");

                                using (latexDocument.NewSubSection(Resources.TotalProtectionZone))
                                {
                                    // The figure paths are the temp file name for the zone type
                                    // plus -3D.png and -2D.png, so they must match the names used
                                    // when the screenshots were generated.
                                    var zonePic = TempFilesBus.GetTempFileName($"{zoneType}");
                                    latexDocument.AddFigure(Resources.TotalProtectionZone, $"{zonePic}-3D.png");
                                    latexDocument.AddFigure(Resources.TotalProtectionZone, $"{zonePic}-2D.png");

                                    // Results text is appended only when a results manager exists
                                    // and holds a report for this zone type.
                                    if (resultsManager != null && resultsManager.Reports.TryGetValue(zoneType, out string? rep))
                                    {
                                        latexDocument.AppendLine($"{rep}");
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion Расчет зон ЗУП

                #region Расчет СО

                var soZonesTypes = new List<ZoneType>();

                // These flags pick which SO zone types appear, in the order so9, so99, so999. The
                // chapter is produced the same way as the RD chapter above.
                if (factory.ReportIsIncludeCalculationSO9)
                {
                    soZonesTypes.Add(ZoneType.so9);
                }

                if (factory.ReportIsIncludeCalculationSO99)
                {
                    soZonesTypes.Add(ZoneType.so99);
                }

                if (factory.ReportIsIncludeCalculationSO999)
                {
                    soZonesTypes.Add(ZoneType.so999);
                }

                if (soZonesTypes.Any())
                {
                    using (latexDocument.NewChapter(Resources.CalculationOfSO))
                    {
                        foreach (ZoneType zoneType in soZonesTypes)
                        {
                            if (protectionManager.ZonesReports.TryGetValue(zoneType, out string? report))
                            {
                                if (factory.ReportIsIncludeSinglesVisualization3D)
                                {
                                    report = report.Replace("%%3D", string.Empty);
                                }

                                if (factory.ReportIsIncludeSinglesVisualization2D)
                                {
                                    report = report.Replace("%%2D", string.Empty);
                                }

                                latexDocument.AppendLine($"{report}");

                                using (latexDocument.NewSubSection(Resources.TotalProtectionZone))
                                {
                                    var soPic = TempFilesBus.GetTempFileName($"{zoneType}");
                                    latexDocument.AddFigure(Resources.TotalProtectionZone, $"{soPic}-3D.png");
                                    latexDocument.AddFigure(Resources.TotalProtectionZone, $"{soPic}-2D.png");

                                    if (resultsManager != null && resultsManager.Reports.TryGetValue(zoneType, out string? rep))
                                    {
                                        latexDocument.AppendLine($"{rep}");
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion Расчет СО

                #region Расчет Сфер

                var sphereZonesTypes = new List<ZoneType>();

                // The sphere radii are checked in the order 20, 30, 45, 60. An empty list omits
                // the rolling-sphere chapter.
                if (factory.ReportIsIncludeCalculationSphere20)
                {
                    sphereZonesTypes.Add(ZoneType.r20);
                }

                if (factory.ReportIsIncludeCalculationSphere30)
                {
                    sphereZonesTypes.Add(ZoneType.r30);
                }

                if (factory.ReportIsIncludeCalculationSphere45)
                {
                    sphereZonesTypes.Add(ZoneType.r45);
                }

                if (factory.ReportIsIncludeCalculationSphere60)
                {
                    sphereZonesTypes.Add(ZoneType.r60);
                }

                if (sphereZonesTypes.Any())
                {
                    using (latexDocument.NewChapter(Resources.CalculationOfRollingSphere))
                    {
                        foreach (ZoneType zoneType in sphereZonesTypes)
                        {
                            // Unlike the RD and SO chapters, a missing report only skips the text
                            // here. The section with its figures and the results text is still
                            // emitted for every selected sphere type.
                            if (protectionManager.ZonesReports.TryGetValue(zoneType, out string? report))
                            {
                                latexDocument.AppendLine($"{report}");
                            }

                            // Each sphere type gets its own section headed by ZoneCaption, and the
                            // results text follows after that section is closed.
                            using (latexDocument.NewSection(zoneType.ZoneCaption()))
                            {
                                var spherePic = TempFilesBus.GetTempFileName($"{zoneType}");
                                latexDocument.AddFigure(Resources.TotalProtectionZone, $"{spherePic}-3D.png");
                                latexDocument.AddFigure(Resources.TotalProtectionZone, $"{spherePic}-2D.png");
                            }

                            if (resultsManager != null && resultsManager.Reports.TryGetValue(zoneType, out string? rep))
                            {
                                latexDocument.AppendLine($"{rep}");
                            }
                        }
                    }
                }

                #endregion Расчет Сфер

                using (latexDocument.NewChapter(Resources.Conclusion))
                {
                    latexDocument.AddParagraph(Resources.ConclusionOfCompliance);
                }
                progress.Inc();

                if (cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                // Bibliography text is taken from this assembly's resources, while the chapter
                // title comes from the shared welravo resources.
                using (latexDocument.NewChapter(Resources.Bibliography))
                {
                    latexDocument.AppendLine(Executors.Properties.Resources.Bibliography);
                }

                if (factory.ReportIsIncludeGraphics)
                {
                    using (latexDocument.NewChapter(Resources.Applications))
                    {
                        if (factory.ReportIsIncludeGraphics)
                        {
                            using (latexDocument.NewSection(Resources.ReportIsIncludeGraphics))
                            {
                                latexDocument.AddParagraph("...");
                            }
                        }
                    }
                }

                progress.Inc();

                if (cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }
            }

            File.WriteAllText(reportFileName, latexText.ToString());
        }

        /// <summary>
        /// Wraps a single object's LaTeX code with an empty title so it can be previewed on its
        /// own, outside a full report.
        /// </summary>
        public static string GenerateReportPreview(IReportingObject reportingObject)
        {
            // The \title{ } supplies a blank title ahead of the object's LatexCode.
            return $@"\title{{ }}{reportingObject.LatexCode}";
        }
    }
}
