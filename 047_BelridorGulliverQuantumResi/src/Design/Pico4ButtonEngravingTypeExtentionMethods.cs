/*
 * Maps a Pico4ButtonEngravingType to the SelectedEngravingModeType used as the editing mode. The
 * Standard, Suggestions and Custom each map to their own mode, and every other value maps to Custom.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// The Pico4ButtonEngravingTypeExtentionMethods
    /// </summary>
    [BelridorLogging]
    public static class Pico4ButtonEngravingTypeExtentionMethods
    {
        /// <summary>
        /// The GetEngravingModeType
        /// </summary>
        /// <param name="pico4ButtonEngravingType">The pico4ButtonEngravingType<see cref="Pico4ButtonEngravingType"/></param>
        /// <returns>The <see cref="SelectedEngravingModeType"/></returns>
        public static SelectedEngravingModeType GetEngravingModeType(this Pico4ButtonEngravingType pico4ButtonEngravingType)
        {
            // Custom is the starting value, so any engraving type not listed in the switch returns
            // Custom.
            SelectedEngravingModeType selectedEngravingModeType = SelectedEngravingModeType.Custom;

            switch (pico4ButtonEngravingType)
            {
                case Pico4ButtonEngravingType.Standard:
                    selectedEngravingModeType = SelectedEngravingModeType.Standard;
                    break;
                case Pico4ButtonEngravingType.Custom:
                    selectedEngravingModeType = SelectedEngravingModeType.Custom;
                    break;
                case Pico4ButtonEngravingType.Suggestions:
                    selectedEngravingModeType = SelectedEngravingModeType.Suggestions;
                    break;
                // Every other Pico4ButtonEngravingType value ends here and keeps the Custom
                // default set above.
                default:
                    break;
            }

            return selectedEngravingModeType;
        }
    }
}
