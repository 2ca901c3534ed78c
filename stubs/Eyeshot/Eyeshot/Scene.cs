// Stand-in for devDept Eyeshot (devDept.Eyeshot): camera, blocks, grid, toolbar, navigation and
// shortcut settings, rendering parameters and enums of the Model control. They only hold values:
// nothing here draws, animates or navigates.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Threading;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;

namespace devDept.Eyeshot
{
	public enum actionType { None, Rotate }
	public enum displayType { Rendered }
	public enum modifierKeys { None }
	public enum mouseButtonsZPR { Middle, Right }

	/// <summary>The project stores this as an int (1 is its 3D default, perspective).</summary>
	public enum projectionType { Orthographic = 0, Perspective = 1 }

	public enum rendererType { Direct3D, Native, OpenGL }
	public enum viewType { FrontLeftTop, FrontTopLeftIso, Top }
	public enum waitCursorType { Default }

	public class Camera : IDisposable
	{
		public Camera(Point3D target, double distance, Quaternion rotation, projectionType projectionMode, double focalLength, double zoomFactor)
		{
			Target = target;
			Distance = distance;
			Rotation = rotation;
			ProjectionMode = projectionMode;
			FocalLength = focalLength;
			ZoomFactor = zoomFactor;
			Location = new Point3D(target.X, target.Y, target.Z + distance);
		}

		public Point3D Target { get; set; }
		public Point3D Location { get; set; }
		public double Distance { get; set; }
		public Quaternion Rotation { get; set; }
		public projectionType ProjectionMode { get; set; }
		public double FocalLength { get; set; }
		public double ZoomFactor { get; set; }
		public double Far { get; set; } = 1000;
		public bool Anaglyph3D { get; set; }

		/// <summary>
		/// Empty in this stub, so the camera never moves, unlike Eyeshot, where Tilt turns the
		/// camera.
		/// </summary>
		public void Tilt(Vector3D axis) { }

		internal Camera Copy() => (Camera)MemberwiseClone();

		public void Dispose() { }
	}

	public class Block : IDisposable
	{
		public Block(string name) { Name = name; }

		public string Name { get; }
		public EntityList Entities { get; } = new EntityList();

		public void Dispose() { }
	}

	public class Grid
	{
		public Point3D Min { get; set; } = new Point3D(-100, -100);
		public Point3D Max { get; set; } = new Point3D(100, 100);
		public double Step { get; set; } = 10;
		public bool Visible { get; set; } = true;
	}

	public class BackgroundSettings
	{
		public System.Windows.Media.Brush TopColor { get; set; }
	}

	public class ViewCubeIcon
	{
		public bool Visible { get; set; } = true;
	}

	/// <summary>The toolbar: it has no buttons and covers no point.</summary>
	public class ToolBar
	{
		public List<ToolBarButton> Buttons { get; } = new List<ToolBarButton>();

		/// <summary>
		/// Always false in this stub, so no point counts as over the toolbar, unlike Eyeshot, which
		/// tests the point against the toolbar's drawn area.
		/// </summary>
		public bool Contains(System.Drawing.Point point) => false;
	}

	public class ToolBarButton : DispatcherObject
	{
		public enum styleType { Pulse, Toggle }

		public event EventHandler Click;

		public bool Enabled { get; set; } = true;
		public bool Pushed { get; set; }
		public styleType StyleMode { get; set; }
		public string ToolTipText { get; set; }
	}

	public class RotateToolBarButton : ToolBarButton { }
	public class PanToolBarButton : ToolBarButton { }
	public class ZoomToolBarButton : ToolBarButton { }

	/// <summary>A mouse button with modifier keys, for navigation.</summary>
	public class MouseButton
	{
		/// <summary>
		/// Both arguments are dropped in this stub, unlike Eyeshot, which keeps the button and
		/// modifier keys to use for navigation.
		/// </summary>
		public MouseButton(mouseButtonsZPR button, modifierKeys modifiers) { }
	}

	public class PanSettings
	{
		public MouseButton MouseButton { get; set; }
	}

	public class RotateSettings
	{
		public MouseButton MouseButton { get; set; }
		public bool ShowCenter { get; set; }
		public bool Enabled { get; set; } = true;
	}

	public class ShortcutKeysSettings
	{
		public Keys CopySelection { get; set; }
		public Keys CutSelection { get; set; }
		public Keys DeleteSelection { get; set; }
		public Keys GroupSelection { get; set; }
		public Keys InvertSelection { get; set; }
		public Keys PasteSelection { get; set; }
		public Keys RotateDown { get; set; }
		public Keys RotateLeft { get; set; }
		public Keys RotateRight { get; set; }
		public Keys RotateUp { get; set; }
		public Keys SelectAll { get; set; }
		public Keys UngroupSelection { get; set; }
	}

	public class DrawSceneParams { }

	public class RegenParams { }

	public class CompileParams
	{
		public RenderContextBase RenderContext { get; set; }
	}

	public class DrawParams
	{
		public ShaderParameters ShaderParams { get; set; }
	}

	public class RenderParams
	{
		public RenderContextBase RenderContext { get; set; }
		public ShaderParameters ShaderParams { get; set; }
	}
}
