// Stand-in for netDxf.Header (the drawing variables of a DXF document): only $INSUNITS is used.
using netDxf.Units;

namespace netDxf.Header
{
	/// <summary>Header variables of a DXF document.</summary>
	public class HeaderVariables
	{
		/// <summary>$INSUNITS: the units of the drawing.</summary>
		public DrawingUnits InsUnits { get; set; } = DrawingUnits.Unitless;
	}
}
