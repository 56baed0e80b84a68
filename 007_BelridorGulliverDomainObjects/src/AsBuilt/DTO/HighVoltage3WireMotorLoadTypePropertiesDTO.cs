/*
 * Holds the as-built timing settings of a three-wire high-voltage motor load: jog and off times
 * are raw bytes, while the interlock delay and jog-to-latch time are enumerated values.
 */
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    /// <summary>
    /// As-built properties of a high voltage 3 wire motor load type
    /// </summary>
    public class HighVoltage3WireMotorLoadTypePropertiesDTO : LoadTypePropertiesBaseDTO
    {
        public byte JogTime { get; set; }

        public byte TimeToOff { get; set; }

        public InterlockDelay InterlockDelay { get; set; }

        public JogToLatchTime JogToLatchTime { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HighVoltage3WireMotorLoadTypePropertiesDTO"/> class.
        /// </summary>
        public HighVoltage3WireMotorLoadTypePropertiesDTO()
        {
        }
    }
}
