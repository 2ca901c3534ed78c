/*
 * Marks an object that can supply its own LaTeX text for use in reports.
 */
using telrara.Objects;

namespace welravo.BaseClasses
{
    public interface IReportingObject : IObject
    {
        string LatexCode { get; }
    }
}
