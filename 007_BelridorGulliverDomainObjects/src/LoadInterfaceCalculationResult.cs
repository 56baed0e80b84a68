/*
 * Base result of load-interface sizing: the chosen interface model, how many are needed and an
 * optional maximum external power. The values are set only by the constructor, and subclasses add
 * switchleg or ballast details. The multi-switchleg and ballast results pass null for the maximum
 * power.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class LoadInterfaceCalculationResult
    {
        private readonly ModelInfo loadInterfaceModelInfo;
        private readonly int loadInterfaceCount;
        private double? maxInterfacePower;

        public ModelInfo LoadInterfaceModelInfo => loadInterfaceModelInfo;
        public int LoadInterfaceQuantity => loadInterfaceCount;
        /// <summary>
        /// Max Total Power it could interface externally
        /// </summary>
        public double? MaxInterfacePower => maxInterfacePower;

        public LoadInterfaceCalculationResult(ModelInfo modelInfo, int loadInterfaceCount, double? maxInterfacePower)
        {
            loadInterfaceModelInfo = modelInfo;
            this.loadInterfaceCount = loadInterfaceCount;
            this.maxInterfacePower = maxInterfacePower;
        }
    }
}
