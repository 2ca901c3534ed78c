/*
 * Describes a reportable result with images and a potential risk value. A point result adds a
 * location, an integer CalcPoint and a way to add heat flux and frequency pairs.
 */
using telrara.Objects;
using devDept.Geometry;
using devDept.Graphics;

namespace welravo.BaseClasses.Results
{
    public interface IResult : IReportingObject, IImagedObject
    {
        double PotentialRisk { get; }
    }

    public interface IPointResult : IResult, IPointObject
    {
        int CalcPoint { get; }
        void AddHeatfluxFrequency(double heatflux, double frequency);
    }
}
