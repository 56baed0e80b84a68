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
		ConditionalProgramming
	}
}
