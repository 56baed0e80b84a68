/*
 * Kinds of zone control UI.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Metadata about Zone Control UI Types
    /// </summary>
    public enum ZoneControlUIType
    {
        Unknown = 0,
        Default = 1,
        /// <summary>
        /// Written as 1 &lt;&lt; 1, this equals 2, so the values run 0 to 4 with no gap; the enum
        /// is not [Flags].
        /// </summary>
        HeatingVentilationAirConditioning = 1 << 1,
        Slider = 3,
        DMXChannel = 4,
        // members named by 007, written here; numbers not in the first commit
        DesignHvac = 5,
        Normal = 6,
        HVAC = 7,
        // named by 033, written here; numbers not in the first commit
        HVAC_Controller_Preset1 = 8,
        SeeTempKeypadZone = 9
    }
}
