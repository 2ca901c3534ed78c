/*
 * Contract for the object that runs the calculation and holds its per-project calculation and
 * report settings, together with image and climate data. OptionsGroupStoredInProject copies these
 * settings by matching property names, so renaming one here silently stops it being copied.
 */
using telrara;
using telrara.Objects;
using System.Threading.Tasks;
using devDept.Eyeshot.Entities;

namespace welravo.BaseClasses
{
    public interface IFactory : IObject, IImagedObject, IClimate
    {
        /// <summary>
        /// Runs asynchronously and takes a CancellationToken so a caller can cancel it.
        /// </summary>
        Task Calculate(System.Threading.CancellationToken cancellationToken);
        bool IsCalculated { get; }

        void Clear();

        string Address                      { get; set; }


        //report


        string ReportCoordinatorPost        { get; set; }
        string ReportCoordinatorName        { get; set; }



        //Calculation
        bool IsCalculateTripleRods { get; set; }

        /// <summary>
        /// One flag per zone kind, each paired with a ReportIsInclude flag below that
        /// OptionsGroupStoredInProject clears when its zone is not calculated.
        /// </summary>
        bool IsCalculateRDA        { get; set; }
        bool IsCalculateRDB        { get; set; }
        bool IsCalculateSO9        { get; set; }
        bool IsCalculateSO99       { get; set; }
        bool IsCalculateSO999      { get; set; }
        bool IsCalculateSphere20   { get; set; }
        bool IsCalculateSphere30   { get; set; }
        bool IsCalculateSphere45   { get; set; }
        bool IsCalculateSphere60   { get; set; }

        //Report
        bool ReportIsIncludeCalculationRDA        { get; set; }
        bool ReportIsIncludeCalculationRDB        { get; set; }
        bool ReportIsIncludeCalculationSO9        { get; set; }
        bool ReportIsIncludeCalculationSO99       { get; set; }
        bool ReportIsIncludeCalculationSO999      { get; set; }
        bool ReportIsIncludeCalculationSphere20   { get; set; }
        bool ReportIsIncludeCalculationSphere30   { get; set; }
        bool ReportIsIncludeCalculationSphere45   { get; set; }
        bool ReportIsIncludeCalculationSphere60   { get; set; }

        bool ReportIsIncludeSinglesVisualization3D { get; set; }
        bool ReportIsIncludeSinglesVisualization2D { get; set; }
        //Report Screenshot
        int ReportImagesAspectRatio { get; set; }
        /// <summary>
        /// OptionsGroupStoredInProject clamps this to at least 0.1 and shows it as a percentage.
        /// </summary>
        double ReportImagesResolution { get; set; }
        bool ReportIsIncludeGraphics { get; set; }
        bool ReportIsIncludeDocsOfSoftware { get; set; }
    }
}
