/*
 * Eyeshot scene control that turns mouse positions into world points on a working plane and passes
 * input and overlay drawing to the CWelraVoInstrumentController given through SetController. Each
 * move projects the cursor onto the plane, snaps it to the nearest object snap point or to the
 * grid, and stores it in current. Later down, up, double-click and overlay calls hand that point
 * to the controller. SetController must be called before key and mouse input arrives, since those
 * handlers use the controller directly. Each frame also resizes the grid around the scene, shifts
 * a map picture in perspective views and draws a scale bar in orthographic views.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using devDept.Eyeshot;
using devDept.Geometry;
using devDept.Graphics;
using welravo;
using CoordMouse = System.Drawing.Point;
using Color = System.Drawing.Color;
using MouseButton = System.Windows.Input.MouseButton;
using telrara.Helpers;
using telrara.Buses;
using devDept.Eyeshot.Entities;
using welravo.BaseClasses.Graphic;
using welravo.BaseClasses;
using MouseButtons = System.Windows.Forms.MouseButtons;
using welravo.Maps;
using System.Drawing;

namespace WelraVoEyeshot
{
	public class WelraVoEyeshotViewportLayout : Model
	{
		#region Private variables

		System.Windows.Controls.ToolTip tip;

		/// <summary>
		/// Working plane for projecting the cursor; it stays XY until SetPlane defines it from
		/// three points.
		/// </summary>
		Plane _plane = Plane.XY;
		Point3D p1 = Point3D.Origin, p2 = Point3D.Origin, p3 = Point3D.Origin;

		CWelraVoInstrumentController _controller = null;

		#endregion

		public enum ESnapType
		{
			None,
			Grid,
			Objects,
		}

		/// <summary>
		/// Cursor position in world coordinates after snapping, refreshed on mouse move and reused
		/// by later down, up, double-click and overlay calls.
		/// </summary>
		public Point3D current;
		public CoordMouse mouseLocation;

		/// <summary>
		/// Which snap, if any, adjusted current on the last processed move.
		/// </summary>
		public ESnapType CurrentSnapType = ESnapType.None;

		/// <summary>
		/// Constructor method
		/// </summary>
		public WelraVoEyeshotViewportLayout()
		{
			// Unlock() method sets Eyeshot for a full use. If not used, Eyeshot operates on a limited operation mode.
			Unlock("YOUR-EYESHOT-LICENSE-KEY");
		}

		public void SetController(CWelraVoInstrumentController controller)
		{ _controller = controller; }

		/// <summary>
		/// True while any toggle-style toolbar button is pushed; refreshed on mouse down and after
		/// mouse up.
		/// </summary>
		private bool _tool_bar_button_pushed = false;
		private bool _is_toolbar_pan_zoom_rotate_pushed = false;

		public override void InitializeViewports()
		{
			base.InitializeViewports();

			MessageBus.subscribeToMessage((int)welravo.Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_GRID_CHANGE, onGridShowChange);
			MessageBus.subscribeToMessage((int)welravo.Info.WelraVoMessageCode.CONFIG_BUS_OPTIONS_SAVED, onUpdateAllColors);

			WaitCursorMode = waitCursorType.Default;

			// Built-in selection, clipboard and rotate shortcuts are cleared so those keys do not
			// trigger the control's own actions.
			ShortcutKeys.DeleteSelection = System.Windows.Forms.Keys.None;
			ShortcutKeys.CopySelection = System.Windows.Forms.Keys.None;
			ShortcutKeys.CutSelection = System.Windows.Forms.Keys.None;
			ShortcutKeys.PasteSelection = System.Windows.Forms.Keys.None;
			ShortcutKeys.SelectAll = System.Windows.Forms.Keys.None;
			ShortcutKeys.GroupSelection = System.Windows.Forms.Keys.None;
			ShortcutKeys.UngroupSelection = System.Windows.Forms.Keys.None;
			ShortcutKeys.InvertSelection = System.Windows.Forms.Keys.None;
			ShortcutKeys.RotateLeft = System.Windows.Forms.Keys.None;
			ShortcutKeys.RotateRight = System.Windows.Forms.Keys.None;
			ShortcutKeys.RotateUp = System.Windows.Forms.Keys.None;
			ShortcutKeys.RotateDown = System.Windows.Forms.Keys.None;

			Rotate.ShowCenter = true;
			// Rotation uses the right button and pan the middle button, leaving the left button
			// unassigned here for instruments.
			Rotate.MouseButton = new devDept.Eyeshot.MouseButton(mouseButtonsZPR.Right, modifierKeys.None);
			Pan.MouseButton = new devDept.Eyeshot.MouseButton(mouseButtonsZPR.Middle, modifierKeys.None);
			GetBackground().TopColor = RenderContextUtility.ConvertColor(Color.FromArgb(237, 237, 237));

			// Use this method if you modify some parameter that can modify the User Interface elements (Like the Layers)
			CompileUserInterfaceElements();
			onUpdateAllColors(null);

			DisplayMode = displayType.Rendered;
			// The stored integer is cast straight to rendererType, default 0.
			Renderer = (rendererType)ConfigBus.getParameter<int>("RendererType", 0);

			AskForAntiAliasing = true;
			AntiAliasing = true;

			// Grid visibility is switched on at every start, and then all grid settings are
			// applied.
			ConfigBus.setParameter("GridShow", true);
			onGridShowChange(null);

			tip = new System.Windows.Controls.ToolTip();

			// подписываемся на нажатие кнопок из левой панели управления
			foreach (var button in GetToolBar().Buttons)
			{
				button.Click += ToolBarButton_Click;
			}

			EyeShotEntityHelper.Initialize(this);
		}

		void onUpdateAllColors(object arg)
		{
			SelectionColor = ColorHelper.ToColorSDC(ConfigBus.getParameter<int>("SelectedObjectColor", System.Drawing.Color.Lime.ToArgb()));
		}

		void onGridShowChange(object arg)
		{
			GetGrid().Visible = ConfigBus.getParameter<bool>("GridShow", true);
			CGraphicSettings.SnapToGrid = ConfigBus.getParameter<bool>("GridSnap", true);
			CGraphicSettings.GridAuto = ConfigBus.getParameter<bool>("GridAuto", false);
			CGraphicSettings.GridStep = ConfigBus.getParameter<double>("GridStep", 5.0);
			// A fixed step goes to the grid only when auto step is off; the auto step is applied
			// in UpdateGrid each frame.
			if(!CGraphicSettings.GridAuto)
				GetGrid().Step = CGraphicSettings.GridStep;
			Invalidate();
		}

		public void SetPlane(Point3D p1, Point3D p2, Point3D p3)
		{
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
			_plane = new Plane(p1, p2, p3);
		}

		public void OnKeyUpExternal(KeyEventArgs e)
		{
			// Lets outside code feed a key to the base control without notifying the instrument
			// controller.
			base.OnKeyUp(e);
		}

		protected override void OnKeyUp(System.Windows.Input.KeyEventArgs e)
		{
			base.OnKeyUp(e);

			_controller.OnKeyUp(e);
		}

		private void UpdateToolBarButtonPushed()
		{
			if (GetToolBar() == null)
				return;

			_tool_bar_button_pushed = false;
			foreach (var button in GetToolBar().Buttons)
			{
				if (button.StyleMode == ToolBarButton.styleType.Toggle && button.Pushed)
				{
					_tool_bar_button_pushed = true;
					break;
				}
			}
		}

		private void ToolBarButton_Click(object sender, EventArgs e)
		{
			var button = sender as ToolBarButton;
			_is_toolbar_pan_zoom_rotate_pushed = false;
			// The flag is reset on every click and set only for pulse-style rotate, pan or zoom
			// buttons, taking their pushed state.
			if (button != null && button.StyleMode == ToolBarButton.styleType.Pulse &&
				(button is RotateToolBarButton || button is PanToolBarButton || button is ZoomToolBarButton))
				_is_toolbar_pan_zoom_rotate_pushed = button.Pushed;
		}

		protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
		{
			// In rotate mode the base handler rotates and the camera is tilted with the Z axis; no
			// point or instrument update happens.
			if (ActionMode == actionType.Rotate)
			{
				base.OnMouseMove(e);
				Camera.Tilt(Vector3D.AxisZ);
				return;
			}
			if (!_is_toolbar_pan_zoom_rotate_pushed)
			{

				mouseLocation = RenderContextUtility.ConvertPoint(GetMousePosition(e));
				ScreenToPlane(mouseLocation, _plane, out current);

				Point3D result;
				// Object snap wins over grid snap; grid snap is tried only when no object snap
				// point is in range.
				if (CGraphicSettings.SnapToObjects && FindClosestSnapPoint(mouseLocation, out result))
				{
					current = result;
					CurrentSnapType = ESnapType.Objects;
				}
				else if (CGraphicSettings.SnapToGrid)
				{
					welravo.Utils.SnapToGrid(current, GetGrid().Step);
					CurrentSnapType = ESnapType.Grid;
				}
				else
					CurrentSnapType = ESnapType.None;


				// The point is still computed while a toggle button is pushed, but the controller
				// is not told about the move.
				if (!_tool_bar_button_pushed)
					_controller.OnMouseMove(e, current);
			}

			base.OnMouseMove(e);
		}

		private bool FindClosestSnapPoint(CoordMouse mousePos, out Point3D closest)
		{
			closest = null;
			var snappoints = GetObjectsSnapPoints();

			if (snappoints.Count == 0)
				return false;

			double maxDist = 10;  // пиксели
			double closestScreenDist = double.MaxValue;
			// Y is flipped because WorldToScreen measures from the bottom edge, while mouse
			// coordinates start at the top.
			Point2D mouse2D = new Point2D(mousePos.X, Size.Height - mousePos.Y);

			// Example: snap points 4 and 7 pixels away give the 4-pixel one, and a point 12 pixels
			// away is ignored. With none within 10 pixels the method returns false.
			foreach (var p in snappoints)
			{
				Point3D screenPt = WorldToScreen(p);
				double dist = Point2D.Distance(screenPt, mouse2D);

				if (dist <= maxDist && dist < closestScreenDist)
				{
					closestScreenDist = dist;
					closest = p;
				}
			}

			return closest != null;
		}

		private List<Point3D> GetObjectsSnapPoints()
		{
			List<Point3D> snappoints = new List<Point3D>();
			// Entities whose data is an IGraphicObject append their snap points into the one
			// shared list; others add nothing.
			foreach (devDept.Eyeshot.Entities.Entity ent in Entities)
			{
				var obj = ent.EntityData as IGraphicObject;

				if (obj != null)
					obj.GetSnapPoints(snappoints);
			}
			return snappoints;
		}

		/// <summary>
		/// Скрывает всплывающую подсказку
		/// </summary>
		private void CloseToolTip()
		{
			if (tip.IsOpen)
			{
				tip.Visibility = System.Windows.Visibility.Collapsed;
				tip.IsOpen = false;
				tip.Content = null;
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			CloseToolTip();
			base.OnMouseLeave(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			CloseToolTip();
			base.OnGotFocus(e);
		}

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{

			UpdateToolBarButtonPushed();

			// The controller gets presses only when they fall outside the toolbar and no toggle
			// button is pushed. It receives the last moved point, not a new projection of the
			// press. Otherwise the control just takes focus, and the base handler runs in both
			// cases.
			if (!_tool_bar_button_pushed && !(GetToolBar()?.Contains(RenderContextUtility.ConvertPoint(GetMousePosition(e))) ?? false))
			{
				_controller.OnMouseDown(e, e.ChangedButton, current);
			}
			else
			{

				if (IsFocused == false)
					Focus();

			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			// The base handler runs first here, and the toggle state is refreshed only after
			// forwarding, so a toggle pushed by this release affects the next events.
			base.OnMouseUp(e);

			if (!_tool_bar_button_pushed && !(GetToolBar()?.Contains(RenderContextUtility.ConvertPoint(GetMousePosition(e))) ?? false))
			{
				_controller.OnMouseUp(e, e.ChangedButton, current);
			}

			UpdateToolBarButtonPushed();
		}

		/// <summary>
		///Обработка двойного клика мыши 
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			// Tests the toolbar against the cursor stored by the last processed move.
			if (!GetToolBar().Contains(mouseLocation))
			{
				var me = e as System.Windows.Forms.MouseEventArgs;
				if (me != null)
				{
					// A non-default instrument gets the real button and the base double-click is
					// skipped; the default instrument always gets Left and the base handler still
					// runs.
					if (!_controller.IsDefaultInstrumentSelected())
					{

						MouseButton button = MouseButton.Left;
						if (me.Button == MouseButtons.Right)
							button = MouseButton.Right;
						else if (me.Button == MouseButtons.Middle)
							button = MouseButton.Middle;

						_controller.OnDoubleClick(button, current);
						return;
					}
					_controller.OnDoubleClick(MouseButton.Left, current);
				}
			}
			base.OnDoubleClick(e);
		}

		// overridden to draw on-screen graphics
		protected override void DrawOverlay(DrawSceneParams myParams)
		{

			// The scale bar is drawn before the instrument overlay; XOR and disabled depth testing
			// are set only for the base overlay afterwards.
			DrawScaleLine();

			if (!_tool_bar_button_pushed && !_is_toolbar_pan_zoom_rotate_pushed)
				_controller?.OnDrawOverlay(current);

			base.renderContext.EnableXOR(true);
			base.renderContext.SetState(depthStencilStateType.TestDisabled);
			base.DrawOverlay(myParams);
		}

		/// <summary>
		/// Candidate scale bar lengths in kilometres, largest first.
		/// </summary>
		readonly double[] scales = { 3000, 1000, 500, 200, 100, 50, 30, 10, 6, 3, 2, 0.8, 0.4, 0.2, 0.1, 0.05, 0.02, 0.01, 0.005, 0.001, 0.0001 };

		/// <summary>
		/// Picks the candidate nearest in kilometres and returns it in metres; ties keep the
		/// earlier, larger value. Example: 340 m is 0.34 km, whose nearest candidate is 0.4, so 400
		/// is returned.
		/// </summary>
		public double GetScale(double length_meters)
		{
			double diff = double.MaxValue;
			double scale = scales[0];
			double length_km = length_meters / 1000;
			foreach (var s in scales)
			{
				if (diff > Math.Abs(s - length_km))
				{
					diff = Math.Abs(s - length_km);
					scale = s;
				}
			}

			return scale * 1000;
		}

		public string GetScaleString(double length_meters)
		{

			// Formatted with the current culture; for example, 400 gives "400m" and 3000 gives
			// "3km".
			if (length_meters < 1000)
				return length_meters.ToString() + "m";
			else
				return (length_meters / 1000).ToString() + "km";
		}

		void DrawScaleLine()
		{
			if (Camera.ProjectionMode == projectionType.Orthographic)
				DrawScaleLine2D();
		}

		void DrawScaleLine2D()
		{
			float linesize = 5;

			// A 200-pixel bar starting 50 pixels from the right and top edges and pointing left is
			// projected onto the working plane to measure its world length.
			double length_pixel = GetScaleLinePixelLength();
			//Точка начала  
			var start = GetScaleLineLocation();
			var end = start + length_pixel * GetScaleLineDirection();
			Point3D start_world;
			ScreenToPlane(new CoordMouse((int)start.X, (int)start.Y), _plane, out start_world);
			Point3D end_world;
			ScreenToPlane(new CoordMouse((int)end.X, (int)end.Y), _plane, out end_world);

			// If either end does not project onto the plane, no bar is drawn.
			if (start_world != null && end_world != null)
			{

				var delta = new Vector3D(start_world, end_world);

				double image_part = 1;
				// For screenshots the length is scaled by the clamped output width (1 to 10000,
				// default 2048) divided by the control width.
				if (ParameterBus.getParameter<bool>("IsScreenshot", false))
					image_part = Math.Max(1, Math.Min(ConfigBus.getParameter<int>("ScreenshotSize", 2048), 10000)) / ActualWidth;

				var length_meters = delta.Length * image_part;
				double scaled_meters = GetScale(length_meters);
				// The bar is stretched so it shows exactly the rounded length. Example: 200 pixels
				// spanning 340 m round to 400 m, part is about 1.18, and the bar becomes about 235
				// pixels.
				double part = scaled_meters / length_meters;

				end = start + part * length_pixel * GetScaleLineDirection();

				renderContext.SetLineSize(linesize, true);
				renderContext.DrawLineStrip(start, end);

				var rotation = new Rotation(-Math.PI / 2, Vector3D.AxisZ);

				// Rotating the leftward direction by a quarter turn gives the perpendicular for
				// the end ticks, which stick out 10 pixels on one side and half the line width on
				// the other.
				var tickDirection = rotation * GetScaleLineDirection();

				renderContext.DrawLineStrip(start - (tickDirection * linesize / 2), start + (tickDirection * 10));

				renderContext.DrawLineStrip(end - (tickDirection * linesize / 2), end + (tickDirection * 10));

				var scaleText = GetScaleString(scaled_meters);

				var drawpoint = start + part * length_pixel / 2 * GetScaleLineDirection();

				using (var font = new Font("Tahoma", 12))
					DrawTextOutlined((int)drawpoint.X, (int)drawpoint.Y, scaleText, font,
											System.Drawing.Color.Black, System.Drawing.Color.White, 2, ContentAlignment.BottomCenter);
			}
		}

		Vector3D GetScaleLineDirection()
		{
			return new Vector3D(-1, 0);
		}

		Point3D GetScaleLineLocation()
		{
			return new Point3D(ActualWidth - 50, 50);
		}

		double GetScaleLinePixelLength()
		{
			return 200;
		}

		protected override void DrawViewport(DrawSceneParams myParams)
		{

			// Grid bounds and the map offset are updated before each base draw so the frame uses
			// them.
			UpdateGrid();

			UpdatePictureRenderBugFix();
			
			base.DrawViewport(myParams);

		}

		void UpdatePictureRenderBugFix()
		{
			// Runs only in perspective views and only for the first Picture entity, and only when
			// its data is an IMapInterface.
			if (Camera.ProjectionMode == projectionType.Orthographic)
				return;

			Entity mapEntity = null;
			foreach (var e in Entities)
			{
				if (e is Picture)
				{
					mapEntity = e;
					break;
				}
			}

			if (mapEntity != null && mapEntity.EntityData is IMapInterface)
			{

				var loc_vector = new Vector3D(Camera.Target, Camera.Location);
				loc_vector.Normalize();
				var angle = Vector3D.AngleBetween(Vector3D.AxisZ, loc_vector);

				// Starting from minus the top Z makes the target height absolute, so repeated
				// frames do not accumulate shifts.
				double dz = -mapEntity.BoxMax.Z;
				// When the target-to-camera direction is within about 94.5 degrees of +Z, the map
				// sinks further by sin(angle) times the camera's distance from the origin, divided
				// by 500. Example: an angle of 60 degrees, a distance of 1000 and a top at 0 give
				// a dz of about -1.73.
				if (angle < Math.PI / 2 + Math.PI / 40)
				{
					var sin = Math.Sin(angle);
					var loc_distance = new Vector3D(Camera.Location, Point3D.Origin).Length;
					dz -= sin * loc_distance / 500;
				}

				// Shifts of 0.01 or less are skipped, which avoids a regeneration every frame.
				if(Math.Abs(dz) > 0.01)
				{
					mapEntity.Translate(0, 0, dz);
					Entities.Regen();
				}
			}

		}

		/// <summary>
		/// Moves X and Y of p outward, away from zero, to a grid multiple in place. Example: with
		/// step 5, X 12 gives round(3.4)*5 = 15, X -12 gives -15, and 0 stays 0.
		/// </summary>
		public static void RoundUpToGrid(Point3D p, double step)
		{
			p.X = Math.Round(p.X / step + Math.Sign(p.X)) * step;
			p.Y = Math.Round(p.Y / step + Math.Sign(p.Y)) * step;
		}

		void UpdateGrid()
		{
			Grid grid = GetGrid();

			var visible = grid.Visible;
			if (visible)
			{
				double step = GetGridStep();
				if (CGraphicSettings.GridAuto)
					grid.Step = step;

				Entities.UpdateBoundingBox();
				GetBoxMinMax(out Point3D min, out Point3D max);

				RoundUpToGrid(min, step);
				RoundUpToGrid(max, step);

				// The grid covers the rounded scene box and at least -100 to 100 on both axes.
				grid.Min = new Point3D(Math.Min(-100, min.X), Math.Min(-100, min.Y));
				grid.Max = new Point3D(Math.Max(100, max.X), Math.Max(100, max.Y));
			}
		}

		void GetBoxMinMax(out Point3D min, out Point3D max)
		{
			// The box starts at the origin, so it always contains (0,0); with no entities the grid
			// stays at -100 to 100.
			min = new Point3D();
			max = new Point3D();
			foreach (var e in Entities)
			{
				max.X = Math.Max(max.X, e.BoxMax.X);
				max.Y = Math.Max(max.Y, e.BoxMax.Y);

				min.X = Math.Min(min.X, e.BoxMin.X);
				min.Y = Math.Min(min.Y, e.BoxMin.Y);
			}
		}

		double GetGridStep()
		{
			double step = CGraphicSettings.GridStep;
			if (CGraphicSettings.GridAuto)
			{
				// Example: a far plane of 2730 gives 54.6, rounded to 50; 300 gives 6, rounded to
				// 5; 20 gives 0.4. The result is then clamped to the range 0.01 to 100.
				step = Camera.Far / 50;

				if (step >= 10)
					step = Math.Round(step / 10) * 10;
				else if (step >= 5)
					step = Math.Round(step / 5) * 5;
				else if (step >= 1)
					step = Math.Round(step / 1) * 1;
				else
					step = Math.Round(step / 0.1) * 0.1;

				step = Math.Max(step, 0.01);

				step = Math.Min(step, 100);
			}

			return step;
		}
	}
}
