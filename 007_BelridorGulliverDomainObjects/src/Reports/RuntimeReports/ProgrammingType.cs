/*
 * Programming kinds, numbered implicitly 0 to 5; NormalProgramming is the default.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
	public enum ProgrammingType
	{
		NormalProgramming,
		SharedScene,
		RaiseLower,
		CCIProgramming,
		AdvanceConditional,
		SimpleConditional,
	}
}
