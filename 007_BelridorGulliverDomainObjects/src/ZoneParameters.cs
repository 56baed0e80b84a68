/*
 * Sums a zone's fixture list into total normal and emergency wattage and total fixture counts.
 * Every total is recomputed from FixtureParameters on each read, so the list must be assigned
 * before any total is read. Copying this struct copies only the list reference, so the copies
 * share one list.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public struct ZoneParameters
    {
        private string feed;
        public string Feed 
        { 
            // An empty feed string is reported as null, so callers see a single value for no feed.
            get => feed == string.Empty ? null : feed; 
            set => feed = value; 
        }
        public List<FixtureParameters> FixtureParameters;
        public PowerUnitType PowerUnitType;
        public LoadType LoadType;
        public VoltageTypes Voltage;
        public double LoadCircuitRating;
        public ModelInfo BallastInfo;

        public uint TotalWattage
        {
            get
            {
                uint toReturn = 0;
                foreach (FixtureParameters fp in FixtureParameters)
                {
                    // Power times boost is rounded before it is multiplied by the count, and
                    // Math.Round rounds halves to even. For example, 45 W at 1.5 gives 67.5, which
                    // rounds to 68, and 3 fixtures give 204.
                    toReturn += (uint)Math.Round(Math.Round(fp.FixturePower * fp.LoadBoostPercentage) * fp.NumberOfFixtures);
                }

                return toReturn;
            }
        }
        public uint TotalEmergencyWattage
        {
            get
            {
                uint toReturn = 0;
                foreach (FixtureParameters fp in FixtureParameters)
                {
                    // Uses the same rounded per-fixture power, multiplied by
                    // NumberOfEmergencyFixtures instead of NumberOfFixtures.
                    toReturn += (uint)Math.Round(Math.Round(fp.FixturePower * fp.LoadBoostPercentage) * fp.NumberOfEmergencyFixtures);
                }

                return toReturn;
            }
        }
        public uint TotalFixtureQuantity
        {
            get
            {
                return (uint)FixtureParameters.Sum(fp => fp.NumberOfFixtures);
            }
        }
        public uint TotalEmergencyFixtures
        {
            get
            {
                return (uint)FixtureParameters.Sum(fp => fp.NumberOfEmergencyFixtures);
            }
        }
    }
}
