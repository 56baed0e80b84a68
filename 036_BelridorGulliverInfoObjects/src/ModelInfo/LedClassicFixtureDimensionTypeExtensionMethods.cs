/*
 * Maps a dimension kind plus a numeric id back to the matching option object, so code that stores
 * only that pair can recover the option. Each case passes the id to that dimension's own FromID,
 * which scans the dimension's members. The result is returned as the shared
 * LedClassicFixtureDimension base type.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Provides a set of extension methods to facilitate in the Led Classic Fixture dimension types.
    /// </summary>
    public static class LedClassicFixtureDimensionTypeExtensionMethods
    {
        /// <summary>
        /// Returns the member of the specified Led Classic Fixture dimension type that has the given id.
        /// </summary>
        public static LedClassicFixtureDimension GetLedClassicFixtureDimensionTypeInstance(this LedClassicFixtureDimensionType ledClassicFixtureDimensionType, int id)
        {
            // Null can come back in two ways. An id that no member of the chosen dimension carries
            // makes FromID return null, and a dimension value without a case here falls to the
            // default. Callers therefore have to check for null before using the result.
            switch (ledClassicFixtureDimensionType)
            {
                // Example: Family with id 2 returns Lale, while Family with id 9 returns null
                // because no family member has that ID.
                case LedClassicFixtureDimensionType.Family:
                    return LedClassicFixtureFamilies.FromID(id);
                case LedClassicFixtureDimensionType.FixtureType:
                    return LedClassicFixtureTypes.FromID(id);
                case LedClassicFixtureDimensionType.LightOrientation:
                    return LedClassicFixtureLightOrientations.FromID(id);
                case LedClassicFixtureDimensionType.Length:
                    return LedClassicFixtureLengths.FromID(id);
                case LedClassicFixtureDimensionType.NumberOfLamps:
                    return LedClassicFixtureNumberOfLamps.FromID(id);
                case LedClassicFixtureDimensionType.LampTypes:
                    return LedClassicFixtureLampTypes.FromID(id);
                case LedClassicFixtureDimensionType.Voltage:
                    return LedClassicFixtureVoltages.FromID(id);
                case LedClassicFixtureDimensionType.Suspension:
                    return LedClassicFixtureSuspensions.FromID(id);
                case LedClassicFixtureDimensionType.ControlOption:
                    return LedClassicFixtureControlOptions.FromID(id);
                case LedClassicFixtureDimensionType.Region:
                    return LedClassicFixtureRegions.FromID(id);
                case LedClassicFixtureDimensionType.ChassisFinish:
                    return LedClassicFixtureChassisFinish.FromID(id);
                case LedClassicFixtureDimensionType.ShellFinish:
                    return LedClassicFixtureShellFinish.FromID(id);
                default:
                    return null;
            }
        }
    }
}
