/*
 * Holds the data of one tunable-white fixture: manufacturer name and model number, voltage type,
 * lamp wattage and quantity, load type, and low and high end values. Every property has a private
 * setter and is assigned only in the constructor, so an instance never changes after creation.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class WhiteTuneFixtureData
    {
        public string ManufactureName { get; private set; }
        public string ManufactureModelNumber { get; private set; }
        public VoltageTypes VoltageType { get; private set; }
        public uint LampWattage { get; private set; }
        public LoadType LoadType { get; private set; }
        public int LowEnd { get; private set; }
        public int HighEnd { get; private set; }
        public uint LampQuantity { get; private set; }

        /// <summary>
        /// Values are stored exactly as passed, with no range or null checks, so a lowEnd above
        /// highEnd is kept as it is.
        /// </summary>
        public WhiteTuneFixtureData(string manufactureName, string manufactureModel, VoltageTypes voltageType, uint lampWattage, LoadType loadType, int lowEnd, int highEnd, uint lampQuantity)
        {
            this.ManufactureName = manufactureName;
            this.ManufactureModelNumber = manufactureModel;
            this.VoltageType = voltageType;
            this.LampWattage = lampWattage;
            this.LoadType = loadType;
            this.HighEnd = highEnd;
            this.LowEnd = lowEnd;
            this.LampQuantity = lampQuantity;
        }

    }
}
