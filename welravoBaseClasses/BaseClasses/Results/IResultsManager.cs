/*
 * Describes a graphic results manager that holds one report string per zone type and a settable
 * section-outline flag. It renders result screenshots, taking a progress reporter and a
 * cancellation source.
 */
using telrara.Controls.Dialogs.ParallelProgressDialog;
using telrara.Objects;
using welravo.BaseClasses.Protection;
using System.Collections.Generic;
using System.Threading;

namespace welravo.BaseClasses.Results
{
    public interface IResultsManager : IObject, IGraphicObject
    {
        void GenerateResultsScreenshots(SingleProgress progress, CancellationTokenSource cancellationTokenSource);
        Dictionary<ZoneType, string> Reports { get; }
        bool IsSectionsOutlines { get; set; }
    }
}
