/*
 * Bundles the parameters of one device, such as voltage, supported voltages, model, feed, breaker
 * size and per-zone properties, into a single value type.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public struct DeviceParameters
    {
        public uint NumberOfFinsBroken;
        public VoltageTypes DeviceVoltage;
        /// <summary>
        /// Reference fields such as this list and the dictionary below stay shared between copies
        /// when the struct is copied.
        /// </summary>
        public List<VoltageTypes> DeviceSupportedVoltages;
        public ModelInfo DeviceModelInfo;
        public bool IsNeutralAvailable;
        public double LoadCircuitRating;
        public bool DeviceFeedDependsOnLoadVoltage;
        public Dictionary<ushort, ZoneParameters> DeviceProperties;
        public uint MaximumTVMCountForPanel;
        public uint DevicePosition;
        public BreakerSizeTypes BreakerSizeType;
        public bool IsSameFeedRequired;
        public bool IsMultiFeedDevice;
    }
}
