/*
 * Multi-switchleg sizing result recording whether the switchleg can be controlled directly, the
 * power draw and the fixture count, all fixed at construction. It always passes null as the base
 * maximum interface power, so MaxInterfacePower is null for these results.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class MultiSwitchlegLoadInterfaceCalculationResult : LoadInterfaceCalculationResult
    {
        private readonly bool canControlSwitchlegDirectly;
        public bool CanControlSwitchlegDirectly => canControlSwitchlegDirectly;

        private readonly double powerDraw;
        public double PowerDraw => powerDraw;

        private readonly double numberOfFixtures;
        /// <summary>
        /// The fixture count is kept as a double and exposed under the name NumberOfFixture.
        /// </summary>
        public double NumberOfFixture => numberOfFixtures;

        public MultiSwitchlegLoadInterfaceCalculationResult(bool canControlLoad, ModelInfo interfaceModelInfo, int loadInterfaceCount, double powerDraw, double numberOfFixtures)
            : base(interfaceModelInfo, loadInterfaceCount, null)
        {
            this.canControlSwitchlegDirectly = canControlLoad;
            this.powerDraw = powerDraw;
            this.numberOfFixtures = numberOfFixtures;
        }
    }
}
