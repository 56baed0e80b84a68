/*
 * The venetian blind and after-hours values that the command tables (ControlTypeCommandTypeParameterTypeReference)
 * and the domain objects name. Declared nowhere in the first commit; written from their callers:
 * VenetianBlindAffectedProperties are flags (lift, tilt, both; a stored 0 reads as Level, both);
 * the level values are plain numbers of their own.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    [Flags]
    public enum VenetianBlindAffectedProperties
    {
        None = 0,
        LiftLevelOnly = 1,
        AffectLift = LiftLevelOnly,
        TiltLevelOnly = 2,
        AffectTilt = TiltLevelOnly,
        AffectsTiltLevel = TiltLevelOnly,
        AffectBothLiftAndTilt = LiftLevelOnly | TiltLevelOnly,
        Level = AffectBothLiftAndTilt,
        AllExceptPosition = 4,
    }

    public enum LevelValuesForVenetianShade
    {
        Open = 0,
        Tilt = 1,
    }

    public enum LevelValuesForAfterHoursState
    {
        Disabled = 0,
        Enabled = 1,
        VacancyActive = 2,
        Overridden = 3,
    }
}
