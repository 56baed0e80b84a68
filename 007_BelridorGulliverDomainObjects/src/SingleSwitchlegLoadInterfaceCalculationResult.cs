/*
 * Single-switchleg sizing result that adds the controlling device model and its maximum
 * controlling power to the base result. The constructor takes the device model first and hands the
 * interface model to the base.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class SingleSwitchlegLoadInterfaceCalculationResult : LoadInterfaceCalculationResult
    {
        private ModelInfo deviceModelInfo;
        private double? maxControllingPower;
        public ModelInfo DeviceModelInfo => deviceModelInfo;
        /// <summary>
        /// A stored -1 is reported as double.MaxValue, so a check such as power &lt;=
        /// MaxControllingPower always passes. A null value stays null.
        /// </summary>
        public double? MaxControllingPower => (maxControllingPower == -1) ? double.MaxValue : maxControllingPower;

        public SingleSwitchlegLoadInterfaceCalculationResult(ModelInfo deviceModelInfo, ModelInfo interfaceModelInfo, int loadInterfaceCount, double? maxControllerPower, double? maxInterfacePower)
            : base(interfaceModelInfo, loadInterfaceCount, maxInterfacePower)
        {
            this.deviceModelInfo = deviceModelInfo;
            this.maxControllingPower = maxControllerPower;
        }
    }
}
