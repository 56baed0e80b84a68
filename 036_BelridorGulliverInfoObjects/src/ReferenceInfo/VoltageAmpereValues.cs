/*
 * Holds the four voltage and breaker-size defaults for one country and product type, fixed at
 * construction and exposed read-only. LocationVoltageAmperageInfo builds and caches these objects,
 * using None for all four values when the database has no row.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class VoltageAmpereValues
    {
        #region Fields

        private VoltageTypes mostCommonVoltage;
        private BreakerSizeTypes mostCommonAmperage;
        private VoltageTypes alternateVoltage;
        private BreakerSizeTypes alternateAmperage;

        #endregion

        #region Properties

        public VoltageTypes MostCommonVoltage
        {
            get { return mostCommonVoltage; }
        }

        public BreakerSizeTypes MostCommonAmperage
        {
            get { return mostCommonAmperage; }
        }

        public VoltageTypes AlternateVoltage
        {
            get { return alternateVoltage; }
        }

        public BreakerSizeTypes AlternateAmperage
        {
            get { return alternateAmperage; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Arguments are stored as given, with no validation. There are no setters, so the values
        /// never change afterwards.
        /// </summary>
        public VoltageAmpereValues(VoltageTypes mostCommonVoltage, BreakerSizeTypes mostCommonAmperage, VoltageTypes alternateVoltage, BreakerSizeTypes alternateAmperage)
        {
            this.mostCommonVoltage = mostCommonVoltage;
            this.mostCommonAmperage = mostCommonAmperage;
            this.alternateVoltage = alternateVoltage;
            this.alternateAmperage = alternateAmperage;
        }

        #endregion
    }
}
