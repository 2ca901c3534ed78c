// Stand-in for devDept Eyeshot (devDept.Eyeshot): the Model control.
// An inert WPF control: it draws nothing (a transparent surface, so that it still gets the mouse),
// renders blank bitmaps, and keeps its scene in real collections (Entities, Blocks, Labels,
// Materials). Screen and world are related by a fixed top view, one pixel per unit, origin at the
// control's centre. It calls InitializeViewports once when initialized and hands WPF's mouse-leave,
// got-focus and double-click on to its own EventArgs virtuals, as the project's subclass expects.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using Bitmap = System.Drawing.Bitmap;
using Color = System.Drawing.Color;
using ContentAlignment = System.Drawing.ContentAlignment;
using Font = System.Drawing.Font;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Size = System.Drawing.Size;

namespace devDept.Eyeshot
{
	public class Model : Control
	{
		readonly Grid grid = new Grid();
		readonly ToolBar toolBar = new ToolBar();
		readonly BackgroundSettings background = new BackgroundSettings();
		readonly ViewCubeIcon viewCube = new ViewCubeIcon();
		bool initialized;

		/// <summary>The drawing context of overlays: it draws nothing.</summary>
		public RenderContextBase renderContext = new RenderContextBase();

		public Model()
		{
			Entities = new EntityList { Owner = this };
		}

		public EntityList Entities { get; }
		public BlockKeyedCollection Blocks { get; } = new BlockKeyedCollection();
		public Collection<Labels.Label> Labels { get; } = new Collection<Labels.Label>();
		public Collection<Material> Materials { get; } = new Collection<Material>();

		public Camera Camera { get; private set; } = new Camera(Point3D.Origin, 100, new Quaternion(0, 0, 0, 1), projectionType.Perspective, 40, 1);
		public actionType ActionMode { get; set; }
		public bool AntiAliasing { get; set; }
		public bool AskForAntiAliasing { get; set; }
		public bool AnimateCamera { get; set; }
		public displayType DisplayMode { get; set; }
		public rendererType Renderer { get; set; }
		public Color SelectionColor { get; set; }
		public waitCursorType WaitCursorMode { get; set; }
		public PanSettings Pan { get; } = new PanSettings();
		public RotateSettings Rotate { get; } = new RotateSettings();
		public ShortcutKeysSettings ShortcutKeys { get; } = new ShortcutKeysSettings();

		/// <summary>The control's laid-out size in pixels.</summary>
		public Size Size => new Size((int)ActualWidth, (int)ActualHeight);

		public void Unlock(string key) { }

		public virtual void InitializeViewports() { }

		protected virtual void DrawOverlay(DrawSceneParams data) { }
		protected virtual void DrawViewport(DrawSceneParams data) { }

		protected virtual void OnMouseLeave(EventArgs e) { }
		protected virtual void OnGotFocus(EventArgs e) { }

		/// <summary>Gets a System.Windows.Forms.MouseEventArgs for a WPF double click.</summary>
		protected virtual void OnDoubleClick(EventArgs e) { }

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			if (initialized) return;
			initialized = true;
			InitializeViewports();
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			OnMouseLeave((EventArgs)e);
		}

		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);
			OnGotFocus((EventArgs)e);
		}

		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			var p = e.GetPosition(this);
			var button = e.ChangedButton == System.Windows.Input.MouseButton.Right ? System.Windows.Forms.MouseButtons.Right
				: e.ChangedButton == System.Windows.Input.MouseButton.Middle ? System.Windows.Forms.MouseButtons.Middle
				: System.Windows.Forms.MouseButtons.Left;
			OnDoubleClick(new System.Windows.Forms.MouseEventArgs(button, 2, (int)p.X, (int)p.Y, 0));
		}

		// a transparent surface so that hit testing finds the control
		protected override void OnRender(DrawingContext drawingContext) =>
			drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));

		public void Invalidate() => InvalidateVisual();

		public void CompileUserInterfaceElements() { }

		public BackgroundSettings GetBackground() => background;
		public Grid GetGrid() => grid;
		public ToolBar GetToolBar() => toolBar;
		public ViewCubeIcon GetViewCubeIcon() => viewCube;

		public System.Windows.Point GetMousePosition(MouseEventArgs e) => e.GetPosition(this);

		public void DrawTextOutlined(int x, int y, string text, Font font, Color textColor, Color outlineColor, float outlineWidth, ContentAlignment alignment) { }

		/// <summary>The point of the plane under the screen point (top view: straight down the Z axis).</summary>
		public bool ScreenToPlane(System.Drawing.Point screen, Plane plane, out Point3D point)
		{
			double x = screen.X - ActualWidth / 2, y = ActualHeight / 2 - screen.Y;
			var onXY = new Point3D(x, y, 0);
			var normal = Vector3D.Cross(plane.AxisX, plane.AxisY);
			if (Math.Abs(normal.Z) > 1e-9)
			{
				// move along Z onto the plane
				double z = -plane.DistanceTo(onXY) / normal.Z;
				point = new Point3D(x, y, z);
			}
			else point = plane.PointAt(plane.Project(onXY));
			return true;
		}

		/// <summary>Screen coordinates (Y up from the bottom edge) of the world point in the top view.</summary>
		public Point3D WorldToScreen(Point3D p) => WorldToScreen(p.X, p.Y, p.Z);

		public Point3D WorldToScreen(double x, double y, double z) => new Point3D(x + ActualWidth / 2, y + ActualHeight / 2, 0);

		public void AdjustNearAndFarPlanes() { }

		public void SetView(viewType view, bool animate, bool animateCamera) { }

		public void OrientCamera(Point3D location, Point3D target)
		{
			Camera.Location = new Point3D(location.X, location.Y, location.Z);
			Camera.Target = new Point3D(target.X, target.Y, target.Z);
		}

		public void SaveView(out Camera camera) => camera = Camera.Copy();

		public void RestoreView(Camera camera) => Camera = camera.Copy();

		public void ZoomFit(IList<Entity> entities, bool selectedOnly) { }
		public void ZoomFit(IList<Entity> entities, bool selectedOnly, int margin) { }
		public void ZoomFit(bool selectedOnly, int margin) { }

		/// <summary>Nothing is on screen: no entity is found.</summary>
		public int[] GetAllCrossingEntities(Rectangle rectangle, bool firstOnly) => new int[0];
		public int[] GetAllEnclosedEntities(Rectangle rectangle) => new int[0];
		public int GetEntityUnderMouseCursor(System.Drawing.Point mouse, bool firstOnly) => -1;

		/// <summary>Clears the scene's entities and labels.</summary>
		public void Clear()
		{
			Entities.Clear();
			Labels.Clear();
		}

		// rendering gives blank bitmaps of the asked size
		public Bitmap RenderToBitmap(Rectangle rectangle, double scale, bool transparent, bool overlay) =>
			Blank(rectangle.Width * scale, rectangle.Height * scale);

		public Bitmap RenderToBitmap(RectangleF rectangle, Size size, int samples, bool transparent, bool overlay) =>
			Blank(size.Width, size.Height);

		public Bitmap RenderToBitmap(Size size) => Blank(size.Width, size.Height);

		public Bitmap RenderToBitmap(double scale) => Blank(ActualWidth * scale, ActualHeight * scale);

		static Bitmap Blank(double width, double height)
		{
			int Clamp(double v) => double.IsNaN(v) ? 1 : (int)Math.Max(1, Math.Min(10000, v));
			var bitmap = new Bitmap(Clamp(width), Clamp(height));
			using (var g = System.Drawing.Graphics.FromImage(bitmap)) g.Clear(Color.White);
			return bitmap;
		}
	}

	/// <summary>The entities of a Model or a Block.</summary>
	public class EntityList : Collection<Entity>
	{
		internal Model Owner { get; set; }

		/// <summary>Adds the entity with its own colour.</summary>
		public void Add(Entity entity, Color color)
		{
			entity.Color = color;
			entity.ColorMethod = colorMethodType.byEntity;
			Add(entity);
		}

		public void AddRange(IEnumerable<Entity> entities)
		{
			foreach (var e in entities.ToList()) Add(e);
		}

		public void Regen()
		{
			foreach (var e in this) e.Regen(null);
		}

		public void UpdateBoundingBox() { }

		protected override void InsertItem(int index, Entity item)
		{
			if (Owner != null && item is BlockReference reference) reference.Blocks = Owner.Blocks;
			base.InsertItem(index, item);
		}
	}

	/// <summary>Blocks by name; adding a block with a name in use replaces the old one.</summary>
	public class BlockKeyedCollection : KeyedCollection<string, Block>
	{
		protected override string GetKeyForItem(Block item) => item.Name;

		protected override void InsertItem(int index, Block item)
		{
			if (Contains(item.Name))
			{
				int old = IndexOf(this[item.Name]);
				RemoveItem(old);
				if (old < index) index--;
			}
			base.InsertItem(index, item);
		}

		public bool TryGetValue(string name, out Block block)
		{
			block = name != null && Contains(name) ? this[name] : null;
			return block != null;
		}
	}
}
