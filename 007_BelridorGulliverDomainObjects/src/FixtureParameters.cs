/*
 * Describes one fixture type in a zone. FixtureBoostedPower rounds power times boost, so 45 W at
 * 1.5 gives 68, and TotalPower multiplies that by NumberOfFixtures, matching the per-fixture term
 * in ZoneParameters.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public  struct FixtureParameters
    {
        public uint FixturePower;
        public uint NumberOfFixtures;
        public uint NumberOfEmergencyFixtures;
        public double LoadBoostPercentage;
        public bool IsControlledByAWN;
        public bool IsSmartLoadFixture;
        public ModelInfo BallastInterface;

        public uint FixtureBoostedPower => (uint)Math.Round(FixturePower * LoadBoostPercentage);
        public uint TotalPower => (uint)Math.Round(FixtureBoostedPower * (double)NumberOfFixtures);
    }
}
