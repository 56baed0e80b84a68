/*
 * Ballast-interface sizing result that adds, at construction, whether the interfaces are
 * fixture-mounted. It passes null as the base maximum interface power, so MaxInterfacePower is
 * always null here.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contains ballast interface calculation results
    /// </summary>
    public partial class BallastInterfaceResult : LoadInterfaceCalculationResult
    {
        private readonly bool isFixtureMount;
        /// <summary>
        /// Fixture Mount flag
        /// </summary>
        public bool IsFixtureMount => isFixtureMount;

        public BallastInterfaceResult(ModelInfo interfaceModelInfo, int loadInterfaceCount, bool isFixtureMount)
                : base(interfaceModelInfo, loadInterfaceCount, null)
        {
            this.isFixtureMount = isFixtureMount;
        }
    }
}
