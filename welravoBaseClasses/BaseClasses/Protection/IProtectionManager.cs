/*
 * Defines the protection-zone contracts. One is an object that acts as a spark protector, is also
 * a polygon object, and reports grid and facet flags. The other is a manager that computes zones
 * asynchronously under a cancellation token, exposes per-zone results, and refreshes zone colors
 * and solid-zone transparency. It also renders screenshots while taking a progress reporter and a
 * cancellation source.
 */
using telrara.Controls.Dialogs.ParallelProgressDialog;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace welravo.BaseClasses.Protection
{
    public interface IObjectWithGridProtector : ISparkProtector, IPolygonObject
    {
        bool IsGridEnabled { get; }
        bool IsFacetsProtected { get; }
    }

    public interface IProtectionManager : IObject, IImagedObject, IGraphicObject, IReportingObject
    {
        ZoneType ActiveZoneType { get; set; }
        Task Calculate(CancellationToken cancellationToken);

        /// <summary>
        /// The three maps are keyed by ZoneType, so one zone type can hold several meshes, one
        /// solid mesh and one report string.
        /// </summary>
        ConcurrentDictionary<ZoneType, List<Mesh>> Zones { get; }
        ConcurrentDictionary<ZoneType, Mesh> SolidZones { get; }
        ConcurrentDictionary<ZoneType, string> ZonesReports { get; }

        void GenerateZonesScreenshots(SingleProgress progress, CancellationTokenSource cancellationTokenSource);
        void UpdateSolidZoneTransparency();
        void UpdateZoneColors();
    }
}
