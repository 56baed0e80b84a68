/*
 * Maps an EngravingType to the SelectedEngravingModeType shown to the user. Standard and Custom
 * are listed explicitly, and any other value returns Custom.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;

    /// <summary>
    /// The EngravingTypeExtentionMethods
    /// </summary>
    [BelridorLogging]
    public static class EngravingTypeExtentionMethods
    {
        /// <summary>
        /// The GetEngravingModeType
        /// </summary>
        /// <param name="engravingType">The engravingType<see cref="EngravingType"/></param>
        /// <returns>The <see cref="SelectedEngravingModeType"/></returns>
        public static SelectedEngravingModeType GetEngravingModeType(this EngravingType engravingType)
        {
            // Custom is the starting value, so an unlisted or out-of-range EngravingType returns
            // Custom.
            SelectedEngravingModeType selectedEngravingModeType = SelectedEngravingModeType.Custom;

            switch (engravingType)
            {
                case EngravingType.Suggestions:
                    selectedEngravingModeType = SelectedEngravingModeType.Suggestions;
                    break;
                case EngravingType.Custom:
                    selectedEngravingModeType = SelectedEngravingModeType.Custom;
                    break;
                // All unlisted values end here and keep the Custom default.
                default:
                    break;
            }

            return selectedEngravingModeType;
        }
    }
}
