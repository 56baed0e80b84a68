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

		DelayedLongFadeToOff
	}
}
