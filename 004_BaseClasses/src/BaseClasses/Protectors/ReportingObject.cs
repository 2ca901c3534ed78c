using telrara.Objects;
using telrara.Reports;

namespace welravo.BaseClasses
{
    public interface IReportingObject : IObject
    {
        string LatexCode { get; }
    }
}
