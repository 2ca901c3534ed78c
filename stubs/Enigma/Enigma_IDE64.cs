// Stand-in for Enigma_IDE64, the Enigma Protector licence API (over the vendor's enigma_ide64.dll),
// which can't be had here. It always refuses: the protection is never reported as working and no
// registration key or trial days are left. There is no key, setting or switch that changes this.
// The class is in the global namespace, where AboutDialog (welravo.Controls.Dialogs) and
// ReportCreateInstrument (welravo.Instruments) see it.

/// <summary>Licence checks of the Enigma Protector: always refused.</summary>
public static class Enigma_IDE64
{
	/// <summary>Whether the protection runs and the licence is in order: never.</summary>
	public static bool EP_CheckupIsEnigmaOk() => false;

	/// <summary>Days left on the registration key: none.</summary>
	public static int EP_RegKeyDaysLeft() => 0;

	/// <summary>Days left of the trial: none.</summary>
	public static int EP_TrialDaysLeft() => 0;
}
