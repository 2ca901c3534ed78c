/*
 * Holds the options an export dialog binds to. By default it exports the current view as 3D output
 * with every include flag on.
 */
using telrara.Buses;
using telrara.Model;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using welravo.Properties;

namespace welravo.Controls.Dialogs
{
	public class ExportSettings
	{
		public IModel Model { get; set; } = null;
		public bool IsExportCurrentView { get; set; } = true;
		public bool IsExportSelectedZone { get; set; } = false;
		public int SelectedZone { get; set; } = (int)ZoneType.so99;
		public bool Is2DDrawing { get; set; } = false;
		public bool IsIncludeProtectionZone { get; set; } = true;
		public bool IsIncludeSections { get; set; } = true;
		public bool IsSectionsOutlines { get; set; } = true;
		public bool IsIncludeVerticalSections { get; set; } = true;
		public bool IsVerticalSectionsOutlines { get; set; } = true;
		public bool IsIncludeProtectors { get; set; } = true;
		public bool IsIncludeObjects { get; set; } = true;
		/// <summary>
		/// Read from configuration each time an instance is created, defaulting to millimetres;
		/// ExportSettingsDialog writes it back on OK, so the last chosen unit carries over to the
		/// next export.
		/// </summary>
		public int SelectedUnits { get; set; } = ConfigBus.getParameter<int>("DxfExportUnits", (int)ExportUnits.Millimeters);  // 0 metre 1 mm
	}
}
