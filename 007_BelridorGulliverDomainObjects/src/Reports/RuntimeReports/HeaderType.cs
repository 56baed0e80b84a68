/*
 * Header kinds for runtime programming reports, numbered implicitly 0 to 11 in order.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
	public enum HeaderType
	{
		KeypadProgrammingReport,
		SharedScene,
		Sequences,
		LoadShed,
		VacationMode,
		SecurityMode,
		AreaScene,
		ShadePreset,
		RaiseLower,
		SharedSceneOnButton,
		CCIProgramming,
		ConditionalProgramming,
		// members named by 047, written here; numbers not in the first commit
		ControlStation = 13,
		PhasePreset = 14,
		// members named by 047's keypad programming report, written here; numbers not in the first commit
		Preset = 16,
		SequenceStep = 18,
		InputSequence = 19,
		HousekeepingSequence = 20,
		LED = 21,
		Diagnostics = 22
	}
}
