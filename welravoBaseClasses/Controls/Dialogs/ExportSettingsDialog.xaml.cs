/*
 * Lets the user edit an ExportSettings instance. The constructor builds the zone and unit lists
 * the XAML binds to, corrects the selected zone and then loads the UI. Checking the 2D option
 * switches off and locks the layers that do not apply, and OK stores the chosen units in
 * configuration before closing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;
using telrara.Model;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using welravo.Properties;

namespace welravo.Controls.Dialogs
{
	/// <summary>
	/// Логика взаимодействия для ExportSettingsDialog.xaml
	/// </summary>
	public partial class ExportSettingsDialog : Window
	{
		public ExportSettings ExportSettings { get; }
		public IEnumerable<ComboBoxItem> ZoneTypeNames { get; }
		public IEnumerable<ComboBoxItem> UnitsNames { get; }

		public ExportSettingsDialog(ExportSettings exportSettings)
		{
			ExportSettings = exportSettings;

			// Zone types come from the model's first factory; with no model or no factory, every
			// ZoneType value is offered.
			var selectedCalculationZonesType = ExportSettings.Model?.getFirstObject<IFactory>()?.SelectedCalculationZoneTypes() ??
												typeof(ZoneType).GetEnumValues().Cast<ZoneType>().ToList();

			// Refreshing names for data bindings support.
			ZoneTypeNames = selectedCalculationZonesType.Select(x => new ComboBoxItem() {Content = x.ReliabilityString(), Tag = (int) x} ).ToList();
			UnitsNames = new List<ComboBoxItem> {  new ComboBoxItem() { Content = welravo.Properties.Resources.ExportUnitsMeters, Tag = (int)ExportUnits.Meters },
													new ComboBoxItem() { Content = welravo.Properties.Resources.ExportUnitsMillimeters, Tag = (int)ExportUnits.Millimeters } };

			// A stored zone that is not offered is replaced by the first one offered, e.g. a
			// stored so99 with [so9, so999] on offer becomes so9. An empty list leaves it
			// unchanged, and the specific-zone option is disabled below.
			if (!selectedCalculationZonesType.Contains((ZoneType)ExportSettings.SelectedZone) && selectedCalculationZonesType.Any())
				ExportSettings.SelectedZone = (int)selectedCalculationZonesType.First();

			InitializeComponent();

			Resources["UIScale"] = ConfigBus.UIScale;

			rbSpecificZone.IsEnabled = selectedCalculationZonesType.Any();
		}

		private void ZoneType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Ignored until the window has loaded, so the initial selection from binding does not
			// tick the specific-zone option.
			if (IsLoaded)
				rbSpecificZone.IsChecked = true;
		}

		private void Is2DDrawing_Changed(object sender, RoutedEventArgs e)
		{
			var is2Dexport = cb2DDrawing.IsChecked == true;
			if (is2Dexport)
			{
				cbIncludeProtectionZone.IsChecked = false;
				cbIncludeObjects.IsChecked = false;
				cbIncludeVerticalSections.IsChecked = false;
			}
			cbIncludeProtectionZone.IsEnabled = !is2Dexport;
			cbIncludeObjects.IsEnabled = !is2Dexport;
			cbIncludeVerticalSections.IsEnabled = !is2Dexport;

		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		private void BtnOK_Click(object sender, RoutedEventArgs e)
		{
			ConfigBus.setParameter("DxfExportUnits", ExportSettings.SelectedUnits);
			DialogResult = true;
			Close();
		}
	}
}
