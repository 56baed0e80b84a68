/*
 * Captures the as-built electrical and dimming configuration of a lighting load. It covers ballast
 * and interface ids, lamp counts, dimming range, low and high ends, fixture options and lamp life.
 * It is a plain property bag, and nothing here checks the values or relates one to another.
 */
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    /// <summary>
    /// As-built properties of a lighting load type
    /// </summary>
    public class LightingLoadTypePropertiesDTO : LoadTypePropertiesBaseDTO
    {
        /// <summary>
        /// The ballast info and interface ids are nullable, so an absent id can be told apart from
        /// an id of zero, whereas LoadInterfaceId below is a plain uint.
        /// </summary>
        public uint? BallastInfoId { get; set; }

        public uint? BallastInterfaceId { get; set; }

        public BlankingPulse BlankingPulse { get; set; }

        public BlipTimeOffset BlipTimeOffset { get; set; }

        public BlipWidth BlipWidth { get; set; }

        public byte ElectronicBypassTime { get; set; }

        public FrequencyFiltering FrequencyFiltering { get; set; }

        public uint LampQuantity { get; set; }

        public uint LampWattage { get; set; }

        public uint LoadInterfaceId { get; set; }

        public uint LoadInterfaceQuantity { get; set; }

        public Slushing Slushing { get; set; }

        public bool SoftStart { get; set; }

        public SoftwarePll SoftwarePll { get; set; }

        public bool VoltageCompensationAlgorithm { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.DimmingRangeType DimmingRange { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.LampType FixtureLampType { get; set; }

        public float BallastFactor { get; set; }

        public byte AbsoluteMinimumLevel { get; set; }

        /// <summary>
        /// LowEnd and HighEnd are kept alongside separate physical low and high ends, all four as
        /// ushort values from 0 to 65535.
        /// </summary>
        public ushort LowEnd { get; set; }

        public ushort HighEnd { get; set; }

        public ushort PhysicalLowEnd { get; set; }

        public ushort PhysicalHighEnd { get; set; }

        public int Size { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.FixtureDefaultControls DefaultControls { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.FixtureOptions Options { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.FixtureMountingType MountingType { get; set; }

        /// <summary>
        /// Lamp life expectancy is nullable, so null means no value was recorded.
        /// </summary>
        public uint? LampLifeExpectancy { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LightingLoadTypePropertiesDTO"/> class.
        /// </summary>
        public LightingLoadTypePropertiesDTO()
        {
        }
    }
}
