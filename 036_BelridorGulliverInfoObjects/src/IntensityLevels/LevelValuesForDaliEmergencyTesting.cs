using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Levels supported for DALI EmergencyTesting.
    /// </summary>
    public enum LevelValuesForDaliEmergencyTesting : int
    {
        /// <summary>
        /// Unknown
        /// </summary>
        [I18NInformation(I18NLabels.UnkownIntensity)]
        Unknown = 0,
        /// <summary>
        /// Functionality States Test
        /// </summary>
        [I18NInformation(I18NLabels.FunctionTest)]
        Function = 1,
        /// <summary>
        /// Duration States Test
        /// </summary>
        [I18NInformation(I18NLabels.DurationTest)]
        Duration = 2
    }
}
