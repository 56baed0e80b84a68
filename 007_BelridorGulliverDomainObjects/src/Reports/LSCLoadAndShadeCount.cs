/*
 * Accumulates counts for a load and shade report: most tallies are plain settable numbers, while
 * ballast quantities are summed per fixture through the update method rather than set directly.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    public class LSCLoadAndShadeCount
    {
        public double LSC_T_SeriesCount { get; set; }
        public int LSC_LL_Count { get; set; }
        public double LSC_IntegratedFixtureCount { get; set; }
        public double LSC_AWNIntegratedFixtureCount { get; set; }
        public uint LSC_ShadeCount { get; set; }
        public int LSC_Fixture_DaliCount { get; set; }
        public Dictionary<Fixture, double> LSC_Fixture_BallastCount_Mapping { get; } = new();

        /// <summary>
        /// Sums repeated entries: adding 2 then 1.5 for one fixture stores 3.5; a new fixture
        /// starts at its first quantity.
        /// </summary>
        public void AddOrUpdateLSCFixtureBallastCountMapping(Fixture fixture, double quantity)
        {
            if (LSC_Fixture_BallastCount_Mapping.ContainsKey(fixture))
            {
                LSC_Fixture_BallastCount_Mapping[fixture] += quantity;
            }
            else
            {
                LSC_Fixture_BallastCount_Mapping.Add(fixture, quantity);
            }
        }
    }
}
