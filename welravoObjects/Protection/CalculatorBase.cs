/*
 * Computes protection zones as meshes, plus a LaTeX report, for each zone type that is both
 * supported by the calculator and selected by the caller. Calculate stores the protector list and
 * the current zone type in fields, then calls the rod path (single rods, rod pairs, then rod
 * triples built from the accepted pairs) and the hawser path (single hawsers, then hawser pairs).
 * Subclasses supply the numbers through the abstract H0/R0 and Hc/Rc methods; this class only
 * combines those values, builds the geometry through ProtectionEntityBuilder and formats the
 * tables. Every helper reads the zoneType and protectors fields, so they are meaningful only
 * during a Calculate call. Each helper returns its own report, which it clears when it yields no
 * zones, so empty categories leave no headings.
 */
using System;

using System.Collections.Concurrent;

using System.Collections.Generic;

using System.Linq;

using System.Text;

using System.Threading.Tasks;



using LaTeX;



using telrara.Controls.Dialogs.ParallelProgressDialog;

using telrara.Buses;

using telrara.Objects;

using telrara.Properties;



using welravo.BaseClasses;

using welravo.BaseClasses.Protection;



using devDept.Eyeshot.Entities;

using devDept.Geometry;






using SparkResources = welravo.Properties.Resources;



namespace welravo.Objects.Protection

{

    abstract class CalculatorBase

    {

        /// <summary>
        /// Runs one pass per zone type and fills the three concurrent dictionaries keyed by zone
        /// type. TryAdd keeps an entry that is already present, so a repeated key keeps its first
        /// result. The body has no await, so all the work runs synchronously before the returned
        /// task completes. parentProgress is advanced once per processed zone type, and this method
        /// also opens its own progress entry sized to that count.
        /// </summary>
        public async Task Calculate(List<ISparkProtector> allProtectors, ConcurrentDictionary<ZoneType, List<Mesh>> protectionZones, ConcurrentDictionary<ZoneType, Mesh> protectionSolidZones, ConcurrentDictionary<ZoneType, string> latexReport, SingleProgress parentProgress, ICollection<ZoneType> selectedZoneTypes)

        {

            // Keeps the order of myZoneTypes and drops anything not selected. For example,
            // myZoneTypes {A, B, C} with selected {C, A} gives {A, C}.
            ZoneType[] zoneTypes = myZoneTypes.Where(t => selectedZoneTypes.Contains(t)).ToArray();

            // With nothing to do, the method returns before protectors is assigned and before any
            // progress entry is created, so parentProgress is not advanced.
            if (!zoneTypes.Any())

                return;



            // The private Calc* helpers read this field instead of taking the list as a parameter.
            protectors = allProtectors;



            using (SingleProgress progress = ParallelProgressDialog.NewProgress("", zoneTypes.Length))

            {

                foreach (var zoneType in zoneTypes)

                {

                    progress.Caption = zoneType.ReliabilityString();

                    // Must be set before the helpers run, because they build image file names from
                    // it.
                    this.zoneType = zoneType;

                    StringBuilder report = new StringBuilder();



                    // Collects every solid mesh that ProtectionEntityBuilder adds for this zone
                    // type, across both the rod and hawser paths. They are unioned after the
                    // section closes.
                    var solids = new List<Mesh>();

                    // The report is converted to a string only after this using block ends, so
                    // anything the section writes when it is disposed is included in latexReport.
                    using (CLatexSection section = new CLatexSection(report, zoneType.ZoneCaption()))

                    {

                        var zones = new List<Mesh>();

                        // Rods are calculated before hawsers, and the zones list keeps that order.
                        zones.AddRange(CalcRods(solids, out var rodsReport));

                        report.AppendLine(rodsReport.ToString());

                        zones.AddRange(CalcHawsers(solids, out var hawserReport));

                        report.AppendLine(hawserReport.ToString());

                        protectionZones.TryAdd(zoneType, zones);

                    }

                    latexReport.TryAdd(zoneType, report.ToString());



                    // If UnionAll returns null, no solid entry is stored for this zone type, while
                    // the zone list and report are still stored.
                    var solidZone = MeshBooleanHelper.UnionAll(solids);

                    if (solidZone != null)

                        protectionSolidZones.TryAdd(zoneType, solidZone);



                    progress.Inc(1);

                    parentProgress.Inc(1);

                }

            }

        }



        /// <summary>
        /// Zone types this calculator can handle. It is not assigned in this class, and Calculate
        /// intersects it with the caller's selection.
        /// </summary>
        protected ZoneType[] myZoneTypes;

        /// <summary>
        /// Zone type currently being calculated. It is set per iteration in Calculate and used in
        /// temporary image file names.
        /// </summary>
        protected ZoneType zoneType;

        /// <summary>
        /// Protectors of every kind for the current Calculate call. The rod and hawser helpers
        /// filter it by CRod and CHawser.
        /// </summary>
        protected List<ISparkProtector> protectors;



        /// <summary>
        /// Runs the single rods, then the pairs, then (conditionally) the triples, and appends the
        /// sub-reports in that order. A sub-report with no zones has already been cleared, so
        /// appending it adds only a blank line.
        /// </summary>
        private List<Mesh> CalcRods(List<Mesh> solids, out StringBuilder report)

        {

            var rodZones = new List<Mesh>();

            report = new StringBuilder();



            var rods = protectors.OfType<CRod>().ToList();



            var singleRodZones = CalcSingleRods(rods, solids, out var singleRodsReport);

            report.AppendLine(singleRodsReport.ToString());

            rodZones.AddRange(singleRodZones);



            // The pairs output lists only pairs that produced zones. The triple search depends on
            // that list.
            var pairRodZones = CalcRodPairs(rods, solids, out var rodPairsReport, out var pairs);

            report.AppendLine(rodPairsReport.ToString());

            rodZones.AddRange(pairRodZones);



            // Triples are computed for the CalculatorRD subclass, or when the first protector in
            // the full list (not necessarily a rod) exposes a factory whose IsCalculateTripleRods
            // is true. A missing factory counts as false through ?. and ??.
            if (this is CalculatorRD || (protectors[0].getObjectCast<IFactory>()?.IsCalculateTripleRods ?? false))

            {

                var tripleRodZones = CalcMultipleRods(pairs, solids, out var tripleRodsReport);

                report.AppendLine(tripleRodsReport.ToString());

                rodZones.AddRange(tripleRodZones);

            }



            return rodZones;

        }



        /// <summary>
        /// Finds triangles of rods in which all three pairs were accepted by CalcRodPairs, then
        /// asks ProtectionEntityBuilder for the triple zone. Each pair tuple is (rod1, rod2, H01,
        /// H02, Hc, Rc), with rod1 earlier in the rod list than rod2.
        /// </summary>
        private List<Mesh> CalcMultipleRods(List<(CRod, CRod, double, double, double, double)> pairs, List<Mesh> solids, out StringBuilder report)

        {

            var rodZones = new List<Mesh>();

            report = new StringBuilder();



            // A triangle needs three distinct pairs, so with fewer than three the method returns
            // no zones and an empty report.
            if (pairs.Count < 3)

                return rodZones;



            // Undirected adjacency built from the accepted pairs: each rod maps to the set of rods
            // it formed a pair with.
            Dictionary<CRod, HashSet<CRod>> rodConnections = new Dictionary<CRod, HashSet<CRod>>();



            foreach (var pair in pairs)

            {

                if (!rodConnections.ContainsKey(pair.Item1))

                    rodConnections[pair.Item1] = new HashSet<CRod>();

                if (!rodConnections.ContainsKey(pair.Item2))

                    rodConnections[pair.Item2] = new HashSet<CRod>();



                rodConnections[pair.Item1].Add(pair.Item2);

                rodConnections[pair.Item2].Add(pair.Item1);

            }



            // Find all triples

            using (new CLatexSubSection(report, SparkResources.MultipleLightningRods))

            {

                report.AddParagraph(SparkResources.AboutMultipleLightningRods);

                StringBuilder result = new StringBuilder();

                using (CLatexTable table = report.NewTable("", 0.2, 0.4, 0.4))

                {

                    table.AddRow("№", SparkResources.LightningRods, "$r_c$, "+Resources.muMeter);

                    int i = 0;



                    // Only rods with at least two partners can be corners of a triangle. The three
                    // nested loops visit each triangle once per ordering of its corners.
                    foreach (var rod1 in rodConnections.Keys.Where(r => rodConnections[r].Count >= 2))

                    {

                        foreach (var rod2 in rodConnections[rod1].Where(r => rodConnections[r].Count >= 2))

                        {

                            foreach (var rod3 in rodConnections[rod1].Where(r => rodConnections[r].Count >= 2 && r != rod2))

                            {

                                // rod2 and rod3 are both neighbours of rod1, so adjacency between
                                // them closes the triangle.
                                if (rodConnections[rod2].Contains(rod3))

                                {

                                    // List.Find returns a default tuple, whose Item1 is null, when
                                    // nothing matches. Because pairs are stored as (earlier,
                                    // later), the three lookups all succeed only when rod1, rod2
                                    // and rod3 appear in rod-list order. For rods A, B, C listed
                                    // in that order, only rod1=A, rod2=B, rod3=C passes, so each
                                    // triangle is reported once.
                                    var pair12 = pairs.Find(x => x.Item1 == rod1 && x.Item2 == rod2);

                                    if (pair12.Item1 != null)

                                    {

                                        var pair23 = pairs.Find(x => x.Item1 == rod2 && x.Item2 == rod3);

                                        if (pair23.Item1 != null)

                                        {

                                            var pair31 = pairs.Find(x => x.Item1 == rod1 && x.Item2 == rod3);

                                            if (pair31.Item1 != null)

                                            {

                                                // The heights are taken from the tuples:
                                                // pair12.Item3 is rod1's H0, and pair23.Item3 and
                                                // Item4 are rod2's and rod3's H0. Item5 of each pair
                                                // is its Hc.
                                                rodZones.AddRange(ProtectionEntityBuilder.GetRodsTripleZone(rod1, rod2, rod3, pair12.Item3, pair23.Item3, pair23.Item4, pair12.Item5, pair23.Item5, pair31.Item5, solids));

                                                var name1 = rod1.Name.ToLatexValidString();

                                                var name2 = rod2.Name.ToLatexValidString();

                                                var name3 = rod3.Name.ToLatexValidString();

                                                // ++i numbers triangles from 1. Each triangle takes
                                                // three rows under a three-row number cell, one row
                                                // per side with that pair's Rc.
                                                table.AddRow(CLatexTable.Multirow(3, $"{++i}"), $"{name1} --- {name2}", $"{pair12.Item6:0.##}");

                                                table.AddRow("", $"{name2} --- {name3}", $"{pair23.Item6:0.##}");

                                                table.AddRow("", $"{name1} --- {name3}", $"{pair31.Item6:0.##}");

                                                var imgFileName = $"{zoneType}-{rod1.getId()}-{rod2.getId()}-{rod3.getId()}";



                                                var screenshotFile = TempFilesBus.GetTempFileName(imgFileName + "-3D.png");

                                                // Figure blocks go into result rather than report,
                                                // so all figures appear after the table instead of
                                                // between its rows.
                                                AddFigureSwitchedOff(result, name1 + " --- " + name2 + " --- " + name3, 

                                                    screenshotFile, "3D");



                                                screenshotFile = TempFilesBus.GetTempFileName(imgFileName + "-2D.png");

                                                AddFigureSwitchedOff(result, name1 + " --- " + name2 + " --- " + name3, 

                                                    screenshotFile, "2D");

                                            }

                                        }

                                    }

                                }

                            }

                        }

                    }

                }

                report.AppendLine(result.ToString());

            }



            // With no triangles, the subsection heading, intro paragraph and empty table are all
            // dropped.
            if (!rodZones.Any())

                report.Clear();



            return rodZones;

        }





        /// <summary>
        /// Tries every unordered rod pair (j &lt; k), which is n(n-1)/2 pairs; four rods give six.
        /// A pair counts only if TryCalcRodsHcRc succeeds and the builder returns at least one
        /// mesh. Only counted pairs get a detail subsubsection, a table entry and an entry in
        /// pairs.
        /// </summary>
        private List<Mesh> CalcRodPairs(List<CRod> rods, List<Mesh> solids, out StringBuilder report, out List<(CRod, CRod, double, double, double, double)> pairs)

        {

            var pairZones = new List<Mesh>();

            report = new StringBuilder();



            pairs = new List<(CRod, CRod, double, double, double, double)>();

            // The summary table goes into a separate builder, so it can be placed after all the
            // per-pair detail sections under a results heading.
            StringBuilder tableReport = new StringBuilder();

            using (new CLatexSubSection(report, SparkResources.DoubleLightningRods))

            {

                using (CLatexTable table = tableReport.NewTable("", 0.1, 0.3, 0.1, 0.1, 0.1, 0.1, 0.1, 0.1))

                {

                    table.AddRow("№", SparkResources.LightningRods,

                                "$h$, " + Resources.muMeter,

                                "$h_0$, " + Resources.muMeter,

                                "$r_0$, " + Resources.muMeter,

                                "$L$, " + Resources.muMeter,

                                "$h_c$, " + Resources.muMeter,

                                "$r_c$, " + Resources.muMeter);

                    int i = 1;

                    for (int j = 0; j < rods.Count - 1; j++)

                    {

                        for (int k = j + 1; k < rods.Count; k++)

                        {

                            var rod1 = rods[j];

                            var rod2 = rods[k];



                            // L is the straight-line distance between the two rod locations.
                            double L = Point3D.Distance(rod1.Location, rod2.Location);

                            if (TryCalcRodsHcRc(rod1.Height, rod2.Height, L, out var H01, out var R01, out var H02, out var R02, out var Hc, out var Rc, out var reportRaw))

                            {

                                var z = ProtectionEntityBuilder.GetRodsPairZone(rod1, rod2, H01, R01, H02, R02, Hc, Rc, solids);

                                if (z.Any())

                                {

                                    pairZones.AddRange(z);

                                    // The tuple layout here is what CalcMultipleRods relies on:
                                    // the rods in list order, then H01, H02, Hc and Rc.
                                    pairs.Add((rod1, rod2, H01, H02, Hc, Rc));



                                    // The ¹ and ² marks tie the rod names to the "1)" and "2)"
                                    // parts of the report for unequal heights.
                                    using (new CLatexSubSubSection(report, string.Format("{0}. {1}¹ --- {2}²", i, rod1.Name.ToLatexValidString(), rod2.Name.ToLatexValidString())))

                                    {

                                        report.AppendLine(reportRaw.ToString());

                                        var prefix = $"{zoneType}-{rod1.getId()}-{rod2.getId()}";



                                        var screenshotFile = TempFilesBus.GetTempFileName(prefix + "-3D.png");

                                        AddFigureSwitchedOff(report, (rod1.Name + " --- " + rod2.Name).ToLatexValidString(), screenshotFile, "3D");



                                        screenshotFile = TempFilesBus.GetTempFileName(prefix + "-2D.png");

                                        AddFigureSwitchedOff(report, (rod1.Name + " --- " + rod2.Name).ToLatexValidString(), screenshotFile, "2D");

                                    }



                                    // Two rows per pair. L, Hc and Rc are shared between the rods,
                                    // so they span both rows, and the second row leaves those
                                    // cells empty.
                                    table.AddRow(

                                        CLatexTable.Multirow(2, $"{i}"),

                                        rod1.Name.ToLatexValidString(),

                                        $"{rod1.Height:0.##}",

                                        $"{H01:0.##}",

                                        $"{R01:0.##}",

                                        CLatexTable.Multirow(2, $"{L:0.##}"),

                                        CLatexTable.Multirow(2, $"{Hc:0.##}"),

                                        CLatexTable.Multirow(2, $"{Rc:0.##}"));



                                    table.AddRow("",

                                        rod2.Name.ToLatexValidString(),

                                        $"{rod2.Height:0.##}",

                                        $"{H02:0.##}",

                                        $"{R02:0.##}",

                                        "", "", "");



                                    // Numbering advances only for accepted pairs, so rejected
                                    // pairs leave no gaps.
                                    i++;

                                }

                            }

                        }

                    }

                }

                using (new CLatexSubSubSection(report, SparkResources.CalculationResults))

                    report.AppendLine(tableReport.ToString());

            }



            // The report is cleared when no pair yields zones, including the case of fewer than
            // two rods.
            if (!pairZones.Any())

                report.Clear();



            return pairZones;

        }



        /// <summary>
        /// Computes each rod's H0/R0 through the subclass, then the shared Hc/Rc for distance L. On
        /// false the caller ignores every output and the report.
        /// </summary>
        private bool TryCalcRodsHcRc(double H1, double H2, double L, out double H01, out double R01, out double H02, out double R02, out double Hc, out double Rc, out StringBuilder report)

        {

            // The unequal-height branch can fail without assigning these, so they are zeroed
            // first. In the equal-height branch, the subclass call assigns them.
            Hc = Rc = 0;

            report = new StringBuilder();

            // sH2 is formatted even though only the unequal-height branch prints it.
            string sH1 = H1.ToStringExToLatex("0.##");

            string sH2 = H2.ToStringExToLatex("0.##");

            string sL = L.ToStringExToLatex("0.##");

            // This is an exact double comparison, so 20.0 and 20.0000001 take the unequal-height
            // branch.
            if (H1 == H2)

            {

                // The H0/R0 report from the subclass is not included in the pair report. The
                // single-rod section already prints the same derivation.
                GetRodH0R0(H1, out H01, out R01, out var reportH0R0);

                H02 = H01;

                R02 = R01;



                report.AddParagraph($"{SparkResources.DistanceBetweenLightningRods}: $L = {sL}$~{Resources.muMeter}. {SparkResources.Height}: $h = {sH1}$~{Resources.muMeter}.");

                if (TryHcRcForSingleRodsPair(H1, H01, R01, L, out Hc, out Rc, out var HcRcReport1))

                {

                    report.AppendLine(HcRcReport1.ToString());



                    return true;

                }



            }

            else

            {

                // Each rod gets its own H0/R0, and reportH0R0 is overwritten and then discarded.
                GetRodH0R0(H1, out H01, out R01, out var reportH0R0);

                GetRodH0R0(H2, out H02, out R02, out reportH0R0);

                report.AddParagraph($"{SparkResources.DistanceBetweenLightningRods}: $L = {sL}$~{Resources.muMeter}. {SparkResources.LightningRodsOfDifferentHeights}.");

                report.AddParagraph($"1) {SparkResources.Height}: $h = {sH1}$~{Resources.muMeter}.");

                // The pair is evaluated once from each rod's own height with the same L. A failure
                // on either side rejects the whole pair.
                if (TryHcRcForSingleRodsPair(H1, H01, R01, L, out var Hc1, out var Rc1, out var HcRcReport1))

                {

                    report.AppendLine(HcRcReport1.ToString());

                    report.AddParagraph($"2) {SparkResources.Height}: $h = {sH2}$~{Resources.muMeter}.");

                    if (TryHcRcForSingleRodsPair(H2, H02, R02, L, out var Hc2, out var Rc2, out var HcRcReport2))

                    {

                        report.AppendLine(HcRcReport2.ToString());

                        // The shared values are the arithmetic mean: for example Hc1 = 10 and Hc2
                        // = 14 give Hc = 12, and Rc1 = 3 and Rc2 = 5 give Rc = 4.
                        Hc = (Hc1 + Hc2) / 2;

                        Rc = (Rc1 + Rc2) / 2;



                        string sHc1 = Hc1.ToStringExToLatex("0.##");

                        string sHc2 = Hc2.ToStringExToLatex("0.##");

                        string sHc = Hc.ToStringExToLatex("0.##");



                        string sRc1 = Rc1.ToStringExToLatex("0.##");

                        string sRc2 = Rc2.ToStringExToLatex("0.##");

                        string sRc = Rc.ToStringExToLatex("0.##");



                        report.AddParagraph($"{SparkResources.Thus}, $h_c = (h_{{c1}} + h_{{c2}}) / 2 = ({sHc1} + {sHc2}) / 2 = {sHc}$~{Resources.muMeter};");

                        report.AddParagraph($"$r_c = (r_{{c1}} + r_{{c2}}) / 2 = ({sRc1} + {sRc2}) / 2 = {sRc}$~{Resources.muMeter}.");

                        return true;

                    }

                }

            }

            return false;

        }







        /// <summary>
        /// Every rod gets a zone from its own H0/R0, a detail subsubsection with two commented-out
        /// figures, and a summary row. The zone list is empty, and the report cleared, only when
        /// there are no rods.
        /// </summary>
        private List<Mesh> CalcSingleRods(List<CRod> singleRods, List<Mesh> solids, out StringBuilder report)

        {

            var rodZone = new List<Mesh>();

            report = new StringBuilder();



            StringBuilder tableReport = new StringBuilder();

            using (new CLatexSubSection(report, SparkResources.SingleLightningRods))

            {

                // The five width fractions match the five header cells below: number, name, h, h0,
                // r0.
                using (CLatexTable table = tableReport.NewTable("", 0.1, 0.6, 0.1, 0.1, 0.1))

                {

                    table.AddRow("№", SparkResources.LightningRod, "$h$, " + Resources.muMeter, "$h_0$, " + Resources.muMeter, "$r_0$, " + Resources.muMeter);

                    int i = 1;

                    foreach (var rod in singleRods)

                    {

                        GetRodH0R0(rod.Height, out var H0, out var R0, out var reportRaw);

                        rodZone.Add(ProtectionEntityBuilder.GetRodZone(rod, H0, R0, solids));

                        using (new CLatexSubSubSection(report, $"{i}. {rod.Name.ToLatexValidString()}"))

                        {

                            report.AppendLine(reportRaw.ToString());

                            var prefix = $"{zoneType}-{rod.getId()}";



                            var screenshotFile = TempFilesBus.GetTempFileName(prefix + "-3D.png");

                            AddFigureSwitchedOff(report, rod.Name.ToLatexValidString(), screenshotFile, "3D");



                            screenshotFile = TempFilesBus.GetTempFileName(prefix + "-2D.png");

                            AddFigureSwitchedOff(report, rod.Name.ToLatexValidString(), screenshotFile, "2D");

                        }



                        table.AddRow($"{i}",

                                   rod.Name.ToLatexValidString(),

                                   $"{rod.Height:0.##}",

                                   $"{H0:0.##}",

                                   $"{R0:0.##}");

                        i++;

                    }

                }

                using (new CLatexSubSubSection(report, SparkResources.CalculationResults))

                    report.AppendLine(tableReport.ToString());

            }



            if (!rodZone.Any())

                report.Clear();



            return rodZone;

        }

        /// <summary>
        /// Subclass rule for a pair of rods of equal height h with the given H0/R0 and distance L.
        /// Returning false rejects the pair, and on true hc, rc and the report are used.
        /// </summary>
        protected abstract bool TryHcRcForSingleRodsPair(double h, double h0, double r0, double L, out double hc, out double rc, out StringBuilder report);

        /// <summary>
        /// Subclass rule giving H0 and R0 for a single rod of height h, along with a report of the
        /// derivation.
        /// </summary>
        protected abstract void GetRodH0R0(double h, out double H0, out double R0, out StringBuilder report);



        /// <summary>
        /// Hawsers have only single and pair calculations. Single-hawser zones come before pair
        /// zones in the returned list.
        /// </summary>
        private List<Mesh> CalcHawsers(List<Mesh> solids, out StringBuilder report)

        {

            var hawsersZone = new List<Mesh>();

            report = new StringBuilder();



            var hawsers = protectors.OfType<CHawser>().ToList();



            var singleHawsersZone = CalcSingleHawsers(hawsers, solids, out var reportSingleHawsers);

            report.AppendLine(reportSingleHawsers.ToString());



            var hawserPairsZone = CalcHawserPairs(hawsers, solids, out var reportHawserPairs);

            report.AppendLine(reportHawserPairs.ToString());



            hawsersZone.AddRange(singleHawsersZone);

            hawsersZone.AddRange(hawserPairsZone);



            return hawsersZone;

        }



        private List<Mesh> CalcHawserPairs(List<CHawser> hawsers, List<Mesh> solids, out StringBuilder report)

        {

            // Builds 3D points from only the X and Y of the 2D segment ends, so the support
            // segments are passed to the builder flat.
            Segment3D To3D(Segment2D segment2D)

            {

                return new Segment3D(new Point3D(segment2D.P0.X, segment2D.P0.Y), new Point3D(segment2D.P1.X, segment2D.P1.Y));

            }



            List<Mesh> pairZones = new List<Mesh>();

            report = new StringBuilder();



            StringBuilder tableReport = new StringBuilder();

            using (new CLatexSubSection(report, SparkResources.DoubleHawsers))

            {

                // The eleven column widths match the second header row. The first header row
                // groups them as 5 + 3 + 3 columns.
                using (CLatexTable table = tableReport.NewTable("", 0.05, 0.5, 0.05, 0.05, 0.05, 0.05, 0.05, 0.05, 0.05, 0.05, 0.05))

                {

                    table.AddRow(CLatexTable.Multicolumn(5, SparkResources.LightningRods),

                                CLatexTable.Multicolumn(3, SparkResources.FirstPairOfSupports),

                                CLatexTable.Multicolumn(3, SparkResources.SecondPairOfSupports));



                    table.AddRow("№", Resources.Name,

                                "$h$, " + Resources.muMeter,

                                "$h_0$, " + Resources.muMeter,

                                "$r_0$, " + Resources.muMeter,

                                "$L$, " + Resources.muMeter,

                                "$h_c$, " + Resources.muMeter,

                                "$r_c$, " + Resources.muMeter,

                                "$L$, " + Resources.muMeter,

                                "$h_c$, " + Resources.muMeter,

                                "$r_c$, " + Resources.muMeter);



                    int i = 1;

                    for (int j = 0; j < hawsers.Count - 1; j++)

                    {

                        for (int k = j + 1; k < hawsers.Count; k++)

                        {

                            var hawser1 = hawsers[j];

                            var hawser2 = hawsers[k];



                            // Each pair of supports is assumed to join matching ends of the two
                            // hawsers: the Vertices[0] ends together and the Vertices[1] ends
                            // together.
                            var supp1Segment = new Segment2D(hawser1.Vertices[0], hawser2.Vertices[0]);

                            var supp2Segment = new Segment2D(hawser1.Vertices[1], hawser2.Vertices[1]);



                            var intersectionType = Segment2D.Intersection(supp1Segment, supp2Segment, out var point1, out var point2, 0.1);



                            // If those joining segments meet within tolerance 0.1 (any result
                            // other than NoIntersection), the ends are paired crosswise instead.
                            // For example, hawser1 (0,0)–(10,0) and hawser2 (10,5)–(0,5) give
                            // crossing segments (0,0)–(10,5) and (10,0)–(0,5), which become
                            // (0,0)–(0,5) and (10,0)–(10,5).
                            if (intersectionType != segmentIntersectionType.NoIntersection)

                            {

                                supp1Segment = new Segment2D(hawser1.Vertices[0], hawser2.Vertices[1]);

                                supp2Segment = new Segment2D(hawser1.Vertices[1], hawser2.Vertices[0]);

                            }



                            // reportRaw is overwritten by the second call and never used. Only the
                            // H0/R0 values matter here.
                            GetHawserH0R0(hawser1.Height, out var H01, out var R01, out var reportRaw);

                            GetHawserH0R0(hawser2.Height, out var H02, out var R02, out reportRaw);



                            // Each support segment gets its own Hc/Rc, computed from its own
                            // length. Because of &&, the second segment is not evaluated when the
                            // first fails, and the pair is skipped.
                            if (TryCalcHawsersHcRc(hawser1.Height, H01, R01, hawser2.Height, H02, R02, supp1Segment.Length, out var Hc1, out var Rc1, out var reportHcRc1) &&

                                TryCalcHawsersHcRc(hawser1.Height, H01, R01, hawser2.Height, H02, R02, supp2Segment.Length, out var Hc2, out var Rc2, out var reportHcRc2))

                            {

                                var z = ProtectionEntityBuilder.GetHawsersPairZone(hawser1, hawser2, H01, R01, H02, R02,

                                    (To3D(supp1Segment), Hc1, Rc1), (To3D(supp2Segment), Hc2, Rc2), solids);



                                if (z.Any())

                                {

                                    pairZones.AddRange(z);



                                    var sL1 = supp1Segment.Length.ToStringExToLatex("0.##");

                                    var sHc1 = Hc1.ToStringExToLatex("0.##");

                                    var sRc1 = Rc1.ToStringExToLatex("0.##");



                                    var sL2 = supp2Segment.Length.ToStringExToLatex("0.##");

                                    var sHc2 = Hc2.ToStringExToLatex("0.##");

                                    var sRc2 = Rc2.ToStringExToLatex("0.##");



                                    // The detail section shows the "a)" first-support and "b)"
                                    // second-support calculations, then the two commented-out
                                    // figures.
                                    using (new CLatexSubSubSection(report, $"{i}. {hawser1.Name.ToLatexValidString()}¹ --- {hawser2.Name.ToLatexValidString()}²:"))

                                    {

                                        report.AddParagraph("a) " + SparkResources.FirstPairOfSupports + ".");

                                        report.AppendLine(reportHcRc1.ToString());



                                        report.AddParagraph("b) " + SparkResources.SecondPairOfSupports + ".");

                                        report.AppendLine(reportHcRc2.ToString());



                                        var prefix = $"{zoneType}-{hawser1.getId()}-{hawser2.getId()}";



                                        var screenshotFile = TempFilesBus.GetTempFileName(prefix + "-3D.png");

                                        AddFigureSwitchedOff(report, (hawser1.Name + " --- " + hawser2.Name).ToLatexValidString(), screenshotFile, "3D");



                                        screenshotFile = TempFilesBus.GetTempFileName(prefix + "-2D.png");

                                        AddFigureSwitchedOff(report, (hawser1.Name + " --- " + hawser2.Name).ToLatexValidString(), screenshotFile, "2D");

                                    }



                                    // The hawser-specific columns come first; then each support
                                    // pair's L, Hc and Rc span both rows of this hawser pair.
                                    table.AddRow(CLatexTable.Multirow(2, $"{i}"),

                                                hawser1.Name.ToLatexValidString(),

                                                $"{hawser1.Height:0.##}",

                                                $"{H01:0.##}",

                                                $"{R01:0.##}",

                                                CLatexTable.Multirow(2, $"{sL1}"),

                                                CLatexTable.Multirow(2, $"{sHc1}"),

                                                CLatexTable.Multirow(2, $"{sRc1}"),

                                                CLatexTable.Multirow(2, $"{sL2}"),

                                                CLatexTable.Multirow(2, $"{sHc2}"),

                                                CLatexTable.Multirow(2, $"{sRc2}"));



                                    table.AddRow("",

                                                hawser2.Name.ToLatexValidString(),

                                                $"{hawser2.Height:0.##}",

                                                $"{H02:0.##}",

                                                $"{R02:0.##}",

                                                "", "", "", "", "", "");



                                    i++;

                                }

                            }

                        }

                    }

                }

                using (new CLatexSubSubSection(report, SparkResources.CalculationResults))

                    report.AppendLine(tableReport.ToString());



                // Unlike the other helpers, the clear and the return sit inside the subsection
                // using block.
                if (!pairZones.Any())

                    report.Clear();



                return pairZones;

            }

        }



        /// <summary>
        /// Follows the same scheme as TryCalcRodsHcRc. The difference is that H0/R0 for both
        /// hawsers are passed in, and L is the length of one support segment, not the distance
        /// between the hawsers.
        /// </summary>
        private bool TryCalcHawsersHcRc(double H1, double H01, double R01, double H2, double H02, double R02, double L, out double Hc, out double Rc, out StringBuilder report)

        {

            Hc = Rc = 0;

            report = new StringBuilder();

            string sH1 = H1.ToStringExToLatex("0.##");

            string sH2 = H2.ToStringExToLatex("0.##");

            string sL = L.ToStringExToLatex("0.##");

            // With equal heights, only the first hawser's H01/R01 is used. With unequal heights,
            // both are evaluated against the same L and averaged, as for rods.
            if (H1 == H2)

            {

                report.AddParagraph($"{SparkResources.DistanceBetweenSupports}: $L = {sL}$~{Resources.muMeter}. {SparkResources.Height}: $h = {sH1}$~{Resources.muMeter}.");

                if (TryHcRcForSingleHawsersPair(H1, H01, R01, L, out Hc, out Rc, out var HcRcReport1))

                {

                    report.AppendLine(HcRcReport1.ToString());

                    return true;

                }

            }

            else

            {

                report.AddParagraph($"{SparkResources.DistanceBetweenSupports}: $L = {sL}$~{Resources.muMeter}. {SparkResources.LightningRodsOfDifferentHeights}.");

                report.AddParagraph($"1) {SparkResources.Height}: $h = {sH1}$~{Resources.muMeter}.");

                if (TryHcRcForSingleHawsersPair(H1, H01, R01, L, out var Hc1, out var Rc1, out var HcRcReport1))

                {

                    report.AppendLine(HcRcReport1.ToString());

                    report.AddParagraph($"2) {SparkResources.Height}: $h = {sH2}$~{Resources.muMeter}.");

                    if (TryHcRcForSingleHawsersPair(H2, H02, R02, L, out var Hc2, out var Rc2, out var HcRcReport2))

                    {

                        report.AppendLine(HcRcReport2.ToString());

                        Hc = (Hc1 + Hc2) / 2;

                        Rc = (Rc1 + Rc2) / 2;



                        string sHc1 = Hc1.ToStringExToLatex("0.##");

                        string sHc2 = Hc2.ToStringExToLatex("0.##");

                        string sHc = Hc.ToStringExToLatex("0.##");



                        string sRc1 = Rc1.ToStringExToLatex("0.##");

                        string sRc2 = Rc2.ToStringExToLatex("0.##");

                        string sRc = Rc.ToStringExToLatex("0.##");



                        report.AddParagraph($"{SparkResources.Thus}, $h_c = (h_{{c1}} + h_{{c2}}) / 2 = ({sHc1} + {sHc2}) / 2 = {sHc}$~{Resources.muMeter};");

                        report.AddParagraph($"$r_c = (r_{{c1}} + r_{{c2}}) / 2 = ({sRc1} + {sRc2}) / 2 = {sRc}$~{Resources.muMeter}.");

                        return true;

                    }

                }

            }

            return false;

        }



        /// <summary>
        /// Every hawser gets zones from its own H0/R0, a detail subsubsection with two
        /// commented-out figures, and a summary row. GetHawserZone yields a collection, so the
        /// results are merged with AddRange.
        /// </summary>
        private List<Mesh> CalcSingleHawsers(List<CHawser> singleHawsers, List<Mesh> solids, out StringBuilder report)

        {

            var hawserZone = new List<Mesh>();

            report = new StringBuilder();



            StringBuilder tableReport = new StringBuilder();

            using (new CLatexSubSection(report, SparkResources.SingleHawsers))

            {

                using (CLatexTable table = tableReport.NewTable("", 0.1, 0.6, 0.1, 0.1, 0.1))

                {

                    table.AddRow("№", SparkResources.LightningRod, "$h$, " + Resources.muMeter, "$h_0$, " + Resources.muMeter, "$r_0$, " + Resources.muMeter);

                    int i = 1;

                    foreach (var hawser in singleHawsers)

                    {

                        GetHawserH0R0(hawser.Height, out var H0, out var R0, out var reportRaw);

                        hawserZone.AddRange(ProtectionEntityBuilder.GetHawserZone(hawser, H0, R0, solids));

                        using (new CLatexSubSubSection(report, $"{i}. {hawser.Name.ToLatexValidString()}"))

                        {

                            report.AppendLine(reportRaw.ToString());

                            var prefix = $"{zoneType}-{hawser.getId()}";



                            var screenshotFile = TempFilesBus.GetTempFileName(prefix + "-3D.png");

                            AddFigureSwitchedOff(report, hawser.Name.ToLatexValidString(), screenshotFile, "3D");



                            screenshotFile = TempFilesBus.GetTempFileName(prefix + "-2D.png");

                            AddFigureSwitchedOff(report, hawser.Name.ToLatexValidString(), screenshotFile, "2D");

                        }

                        table.AddRow($"{i}",

                                   hawser.Name.ToLatexValidString(),

                                   $"{hawser.Height:0.##}",

                                   $"{H0:0.##}",

                                   $"{R0:0.##}");

                        i++;

                    }

                }

                using (new CLatexSubSubSection(report, SparkResources.CalculationResults))

                    report.AppendLine(tableReport.ToString());

            }



            // This is empty only when there are no hawsers or when every builder call returned no
            // meshes.
            if (!hawserZone.Any())

                report.Clear();



            return hawserZone;

        }

        /// <summary>
        /// Subclass rule for a pair of hawser supports of equal height h at distance L. Returning
        /// false rejects that support pair, and with it the hawser pair.
        /// </summary>
        protected abstract bool TryHcRcForSingleHawsersPair(double h, double h0, double r0, double L, out double hc, out double rc, out StringBuilder HcRcReport);



        /// <summary>
        /// Writes a LaTeX figure block in which every line starts with %%3D or %%2D. Since % begins
        /// a LaTeX comment, the figure does not render as written, and the tag tells the two
        /// variants apart, for example "%%2D\end{figure}". The file name and caption are inserted
        /// as given.
        /// </summary>
        private void AddFigureSwitchedOff(StringBuilder report, string caption, string screenshotFilename, string suffix)

        {

            report.AppendLine($"%%{suffix}" + @"\begin{figure}[h]");

            report.AppendLine($"%%{suffix}" + @"\includegraphics[width=16cm]{" + screenshotFilename + "}");

            report.AppendLine($"%%{suffix}" + @"\caption{" + caption + "}");

            report.AppendLine($"%%{suffix}" + @"\end{figure}");

        }



        /// <summary>
        /// Subclass rule giving H0 and R0 for a single hawser of height h, along with a report of
        /// the derivation.
        /// </summary>
        protected abstract void GetHawserH0R0(double h, out double H0, out double R0, out StringBuilder report);



    }

}
