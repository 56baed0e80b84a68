/*
 * One fixture record from the fixture JSON. FixtureType is not stored but is rebuilt from
 * FixtureTypeName on every read, so lookups by type depend on that name. List and map properties
 * stay null when the JSON omits them.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.CyteMex
{
    public class SmartLampFixture
    {
        public SmartLampFixtureType FixtureType => SmartLampFixtureType.FromName(FixtureTypeName);

        public string FixtureTypeName { get; set; }

        public List<int> FixtureLengths { get; set; }

        public List<uint> Wattages { get; set; }

        public Dictionary<OblaniaLightBarLensStyle, float> LensStyleToWattageMap { get; set; }

        public List<VoltageTypes> VoltageTypes { get; set; }

        public bool IsObsolete { get; set; }
    }
}
