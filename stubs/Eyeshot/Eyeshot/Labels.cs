// Stand-in for devDept Eyeshot (devDept.Eyeshot.Labels): screen labels.
// They keep the attributes the project sets; nothing is drawn.
using System;
using System.Drawing;
using devDept.Geometry;

namespace devDept.Eyeshot.Labels
{
	public abstract class Label : IDisposable
	{
		/// <summary>The project's object this label belongs to.</summary>
		public object LabelData { get; set; }
		public bool Selectable { get; set; } = true;
		public bool Visible { get; set; } = true;

		public void Dispose() { }
	}

	/// <summary>A text with a leader from the anchor point, offset in pixels.</summary>
	public class LeaderAndText : Label
	{
		public LeaderAndText(Point3D anchorPoint, string text, Font font, Color color, Vector2D offset) { }

		public Color FillColor { get; set; }
	}
}
