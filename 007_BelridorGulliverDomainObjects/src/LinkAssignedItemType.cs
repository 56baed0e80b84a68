using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines the type of items that can be assigned to Link and can draw some power
    /// </summary>
    public enum LinkAssignedItemType
    {
        /// <summary>
        /// unknown
        /// </summary>
        Unknown = 0x00,
        
        /// <summary>
        /// Control station power supply
        /// </summary>
        ControlStationpowerSupply = 0x01,
        
        /// <summary>
        /// Enclousre Power supply
        /// </summary>
        EnclosurePowerSupply = 0x02,

        /// <summary>
        /// Control station power drawing
        /// </summary>
        ControlStationPowerDrawing = 0x03,

        /// <summary>
        /// Enclosure power drawing
        /// </summary>
        EnclosurePowerDrawing = 0x04,

        /// <summary>
        /// Other item.
        /// </summary>
        Others = 0x05,
    }
}
