// Stand-in for devDept Eyeshot (devDept.Graphics): the render context, textures, materials and
// the colour and point conversions. The render context accepts every call and draws nothing;
// the conversions are real.
using System;
using System.Drawing;
using devDept.Geometry;

namespace devDept.Graphics
{
	/// <summary>
	/// Stands in for the rendering API: CreateTexture1D ignores its colours and filters and returns
	/// an empty texture, whereas Eyeshot builds a one-dimensional texture from them.
	/// </summary>
	public enum depthStencilStateType { TestDisabled }

	public enum textureFilteringFunctionType { Linear, Nearest }

	public class RenderContextBase
	{
		public void EnableXOR(bool enable) { }
		public void SetState(depthStencilStateType state) { }
		public void SetLineSize(float size, bool updateShader = true, bool force = false) { }
		public void SetPointSize(float size, bool updateShader = true, bool force = false) { }
		public void SetColorWireframe(Color color, bool updateShader = true) { }
		public void DrawLines(Point3D[] points) { }
		public void DrawLineStrip(params Point3D[] points) { }
		public void DrawLineLoop(Point3D[] points) { }
		public void DrawPoints(Point3D[] points) { }

		public TextureBase CreateTexture1D(Color[] colors, textureFilteringFunctionType minFilter, textureFilteringFunctionType magFilter) => new TextureBase();
		public void SetTexture(TextureBase texture) { }
		public void CloseTexture() { }
	}

	public class TextureBase : IDisposable
	{
		public void Dispose() { }
	}

	public class Material { }

	public class ShaderParameters
	{
		public bool Lighting { get; set; }
		public bool Texture1D { get; set; }
	}

	public static class RenderContextUtility
	{
		public static System.Windows.Media.Brush ConvertColor(Color color) =>
			new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));

		public static System.Drawing.Point ConvertPoint(System.Windows.Point point) => new System.Drawing.Point((int)point.X, (int)point.Y);
	}
}
