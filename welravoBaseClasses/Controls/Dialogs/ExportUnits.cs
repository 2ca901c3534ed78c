/*
 * Selects meters or millimeters as the unit used when exporting.
 */
namespace welravo.Controls.Dialogs
{
    public enum ExportUnits
    {
        Meters,
        Millimeters
    }
}
