// Stand-in for netDxf.Units (DrawingUnits): the drawing units written to $INSUNITS.
namespace netDxf.Units
{
	/// <summary>Drawing units; the values are the DXF $INSUNITS codes.</summary>
	public enum DrawingUnits
	{
		Unitless = 0,
		Millimeters = 4,
		Meters = 6,
	}
}
