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
		// members named by 007, written here; numbers not in the first commit
		SharedPreset,
		Standard,
		StandardSensor,
		// members named by 047, written here; numbers not in the first commit
		ForwardPhasePreset = 9,
		LowEndTrim = 10,
		Preset = 11,
		ReversePhasePreset = 12,
		Scenes = 13,
		Sequence = 14,
		Shades = 15
	}
}
