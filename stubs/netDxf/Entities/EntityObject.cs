// Stand-in for netDxf.Entities.EntityObject: the base of the drawable entities (colour and layer).
using netDxf.Tables;

namespace netDxf.Entities
{
	/// <summary>Base of the DXF entities.</summary>
	public abstract class EntityObject
	{
		private Layer _layer = new Layer(Layer.DefaultName);
		private AciColor _color = AciColor.ByLayer;

		/// <summary>Colour; ByLayer unless set.</summary>
		public AciColor Color
		{
			get => _color;
			set => _color = value ?? AciColor.ByLayer;
		}

		/// <summary>Layer; "0" unless set.</summary>
		public Layer Layer
		{
			get => _layer;
			set => _layer = value ?? new Layer(Layer.DefaultName);
		}
	}
}
