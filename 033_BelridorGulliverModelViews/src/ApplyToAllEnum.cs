/*
 * Choices for an apply-to-all action: All, at value 0, or one named setting.
 */
namespace Belridor.Gulliver.ModelViews
{
	public enum ApplyToAllEnum
	{
		All = 0,

		LockedPresetLevel,

		FadeOnRate,

		FadeOffRate,

		DelayedLongFadeToOff,
		// members named by 047, written here; numbers not in the first commit
		BacklightIntensity = 5,
		Dimmer = 6,
		FanSpeed = 7,
		InlineFan = 8,
		LED = 9,
		None = 11
	}
}
