/*
 * Computes health values for composite monitors by walking the monitor tree recursively and
 * reading leaf readings from the shared MonitorCache. DeviceFailureCalculator adds up
 * not-responding devices below each composite. The two response-state calculators fold child
 * states into one Responding, NotResponding or Unknown state, and the ballast variant judges its
 * leaves by its own failure checks. Each calculator writes a composite's result back to the cache
 * only when it differs from the cached one, and collects those changes in a list that it returns
 * to the caller. None of them supports the single-value CalculateValue call, which always throws.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Counts not-responding devices per composite monitor. A composite's count is the sum of its
    /// children's counts, so each level reports the failures in its whole subtree.
    /// </summary>
    [BelridorLogging]
    class DeviceFailureCalculator : IMonitorValueCalculateStrategy
    {

        private static ILogger<DeviceFailureCalculator> Log { get { return BelridorLogging<DeviceFailureCalculator>.Log; } }
        /// <summary>
        /// Cleared at the start of every calculation and returned by reference, so a caller's list
        /// is emptied and refilled by the next call and must be read before then.
        /// </summary>
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Always throws; this strategy works only through CalculateChildCompositeMonitorValues.
        /// </summary>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.CALCULATOR_METHOD_NOT_IMPLEMENTED, new object[] { "DeviceFailureStateCalculator", "CalculateValue" }));
        }
        /// <summary>
        /// DALI+ - calculates state of each child aggregated monitor. Recursively looks for a leaf and then aggregates
        /// its value. Monitors have processor state per object which has an attribute (DeviceAttributes)
        /// which says whether the device/load behind it is responsive. Processors HUGE, Large and Regular have such 
        /// monitors
        /// We use these monitors and count how many devices are unresponsive within a processor across all HUGE, LARGE and SMALL processors
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            calculatedValues.Clear();
            //passing primary level processor outer monitor id
            GetDeviceFailureState(monitorId);
            return calculatedValues;
        }
        /// <summary>
        /// Returns the not-responding count for monitorId, recursing into composites. Leaves count
        /// as 0 or 1 and are never added to the result list; only composites are.
        /// </summary>
        private int GetDeviceFailureState(MonitorIdentifier monitorId)
        {
            // A DeviceStateForConnectedDevices composite is treated like a leaf. Its own cached
            // response state is read instead of its children, so the count is only as current as
            // that cached state.
            if (monitorId is LeafMonitorIdentifier || (monitorId as CompositeMonitorIdentifier).MonitorValueCalculatorType == MonitorValueCalculatorType.DeviceStateForConnectedDevices)
            {
                MonitorValue lastValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
                // A monitor with no cached reading yet counts as responding (0).
                if (lastValue != null)
                {
                    if (Convert.ToByte(MonitorCache.Instance.GetLastUpdatedValue(monitorId).ParameterValue) == (byte)DeviceResponseStateEnum.NotResponding)
                    {
                        Log.LogInformation("DeviceFailureCalculator: ObjectId: {ObjectId} | ObjectType: {ObjectType} | PropertyNumber: {PropertyNumber} | Value: Not Responding", monitorId.ObjectId, ((WildcardMonitorIdentifier)monitorId).ObjectType, ((WildcardMonitorIdentifier)monitorId).PropertyNumber);
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            int nonRespondingCounter = 0;
            foreach (MonitorIdentifier child in (monitorId as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
            {
                int childState = GetDeviceFailureState(child);
                // When a child with the parent's own ObjectId fails, the running sum is discarded,
                // the count becomes 1 and later children are skipped. For example, children
                // counting 2 and then a failing same-object child give 1, not 3.
                if (child.ObjectId == monitorId.ObjectId && childState == 1)
                {
                    // If 1 device fails then make the count to max(1).
                    nonRespondingCounter = 1;
                    break;
                }
                else
                {
                    // A composite child returns its own subtree count, so counts add up level by
                    // level.
                    nonRespondingCounter += childState;
                }
            }

            MonitorValue currentValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
            // Only a new or changed count is cached and reported; an unchanged count is still
            // returned to the parent.
            if (currentValue == null || (currentValue != null && Convert.ToInt32(currentValue.ParameterValue) != nonRespondingCounter))
            {
                MonitorValue calcResult = new MonitorValue(monitorId, nonRespondingCounter);
                calculatedValues.Add(calcResult);
                Log.LogInformation("DeviceFailureCalculator: ObjectId: {ObjectId} | ObjectType: {ObjectType} | Total failure: {TotalFailure}",
                    monitorId.ObjectId, ((WildcardMonitorIdentifier)monitorId).ObjectType, nonRespondingCounter);
                MonitorCache.Instance.UpdateLastUpdatedValue(calcResult);
            }

            return nonRespondingCounter;
        }
    }

	/// <summary>
    /// Calculates the responding/not-responding for each monitor
    /// </summary>
    class DeviceResponseStateCalculator : IMonitorValueCalculateStrategy
    {
        /// <summary>
        /// Cleared per call and returned by reference, as in DeviceFailureCalculator.
        /// </summary>
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.CALCULATOR_METHOD_NOT_IMPLEMENTED, new object[] { "DeviceResponseStateCalculator", "CalculateValue" }));
        }

        /// <summary>
        /// This will calculate the response of the device. Our root is ring. This is recursive. The retrun ring state depends on the ree/subnet/dev
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            calculatedValues.Clear();
            GetDeviceResponseState(monitorId);
            return calculatedValues;
        }

        /// <summary>
        /// Returns the response-state byte for monitorId, reading leaves from the cache and folding
        /// the child states of composites.
        /// </summary>
        private byte GetDeviceResponseState(MonitorIdentifier monitorId)
        {
            if (monitorId is LeafMonitorIdentifier)
            {
                MonitorValue lastValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
                // A leaf without a cached reading is Unknown.
                if (lastValue != null)
                {
                    // For SWITCHED_LED_DRIVER and the object types 151 and 365, the cached value
                    // is a status code rather than a state. Null means Unknown, the three failure
                    // codes below mean NotResponding, and any other code means Responding.
                    if (((WildcardMonitorIdentifier)monitorId).ObjectType == ObjectType.SWITCHED_LED_DRIVER ||
                        (int)((WildcardMonitorIdentifier)monitorId).ObjectType == 151 ||
                        (int)((WildcardMonitorIdentifier)monitorId).ObjectType == 365)
                    {
                        object parameterValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId).ParameterValue;
                        if (parameterValue == null)
                        {
                            return (byte)DeviceResponseStateEnum.Unknown;
                        }
                        uint parameterValueUint = Convert.ToUInt32(parameterValue);

                        if (parameterValueUint == (ushort)GulliverConstants.ProtocolConstants.TB_DALI_SET_OUTPUT_FAILED ||
                            parameterValueUint == (ushort)GulliverConstants.ProtocolConstants.TB_SWITCHED_SET_OUTPUT_FAILED ||
                            parameterValueUint == (ushort)GulliverConstants.ProtocolConstants.DALI_LOAD_SHORTCIRCUIT)
                        {
                            return (byte)DeviceResponseStateEnum.NotResponding;

                        }
                        return (byte)DeviceResponseStateEnum.Responding;
                    }

                    // Other leaf types already cache a response-state byte, which is passed
                    // through unchanged.
                    return Convert.ToByte(MonitorCache.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
                }
                else
                {
                    return (byte)DeviceResponseStateEnum.Unknown;
                }
            }
            // Starts as Unknown, so a composite whose children never change it stays Unknown.
            byte deviceResponseState = (byte)DeviceResponseStateEnum.Unknown;
            List<byte> deviceResponseStateList = new List<byte>();
            // All children are evaluated before folding, even when an early one would decide the
            // result, so every composite in the subtree updates its cache and reports its changes.
            foreach (MonitorIdentifier child in (monitorId as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
            {
                deviceResponseStateList.Add(GetDeviceResponseState(child));
            }

            // A composite with no children counts as Responding.
            if (deviceResponseStateList.Count == 0)
            {
                deviceResponseState = (byte)DeviceResponseStateEnum.Responding;
            }

            foreach (byte state in deviceResponseStateList)
            {
                // the first node in unknown or not-responding state decides the overall state.
                // if all nodes are responding, or there are no nodes, the state is responding.
                if ((monitorId as CompositeMonitorIdentifier).MonitorValueCalculatorType == MonitorValueCalculatorType.DeviceStateForConnectedDevices)
                {
                    if (state == (byte)DeviceResponseStateEnum.Unknown)
                    {
                        deviceResponseState = (byte)DeviceResponseStateEnum.Unknown;
                        break;
                    }
                    else if (state == (byte)DeviceResponseStateEnum.NotResponding)
                    {
                        deviceResponseState = (byte)DeviceResponseStateEnum.NotResponding;
                        break;
                    }
                    else
                    {
                        deviceResponseState = (byte)DeviceResponseStateEnum.Responding;
                    }
                }
                else
                {
                    //this if else loop is for any other datatype like pulsate input processor, TRIM input processor, etc, 
                    //Occupancy sensors, daylight sensors.
                    if (state == (byte)DeviceResponseStateEnum.Responding)
                    {
                        // For other composite types, any Responding child makes the whole
                        // composite Responding, whatever the other children report.
                        deviceResponseState = (byte)DeviceResponseStateEnum.Responding;
                        break;
                    }
                    else if (state == (byte)DeviceResponseStateEnum.Unknown)
                    {
                        // An Unknown child keeps the result Unknown only while no child was
                        // NotResponding; once one was, the result stays NotResponding. Example:
                        // Unknown, NotResponding, Unknown gives NotResponding, while Unknown,
                        // Unknown gives Unknown.
                        if(deviceResponseState != (byte)DeviceResponseStateEnum.Unknown)
                        {
                            deviceResponseState = (byte)DeviceResponseStateEnum.NotResponding;
                        }
                    }
                    else
                    {
                        deviceResponseState = (byte)DeviceResponseStateEnum.NotResponding;
                    }
                }
            }
            MonitorValue currentValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
            // Only a new or changed state is cached and reported; the state is returned to the
            // parent either way.
            if (currentValue == null || (currentValue != null && Convert.ToByte(currentValue.ParameterValue) != deviceResponseState))
            {
                MonitorValue calcResult = new MonitorValue(monitorId, deviceResponseState);
                calculatedValues.Add(calcResult);
                MonitorCache.Instance.UpdateLastUpdatedValue(calcResult);
            }

            return deviceResponseState;
        }
    }
    /// <summary>
    /// Uses the same tree walk as DeviceResponseStateCalculator. Leaf status codes are judged with
    /// the ballast failure checks, and only DeviceResponseStateBallast composites fold their
    /// children.
    /// </summary>
    class DeviceResponseStateCalculatorForBallast : IMonitorValueCalculateStrategy
    {
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.CALCULATOR_METHOD_NOT_IMPLEMENTED, new object[] { "DeviceResponseStateCalculatorForBallast", "CalculateValue" }));
        }

        /// <summary>
        /// This will calculate the response of the device. Our root is ring. This is recursive. The retrun ring state depends on the ree/subnet/dev
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            calculatedValues.Clear();
            GetDeviceResponseState(monitorId);
            return calculatedValues;
        }

        private byte GetDeviceResponseState(MonitorIdentifier monitorId)
        {
            if (monitorId is LeafMonitorIdentifier)
            {
                MonitorValue lastValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
                if (lastValue != null)
                {
                    if (((WildcardMonitorIdentifier)monitorId).ObjectType == ObjectType.SWITCHED_LED_DRIVER ||
                        (int)((WildcardMonitorIdentifier)monitorId).ObjectType == 151 ||
                        (int)((WildcardMonitorIdentifier)monitorId).ObjectType == 365)
                    {
                        object parameterValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId).ParameterValue;
                        if (parameterValue == null)
                        {
                            return (byte)DeviceResponseStateEnum.Unknown;
                        }
                        uint parameterValueUint = Convert.ToUInt32(parameterValue);

                        // A code counts as a failure when IsMissingInAction or IsBallastFailed
                        // accepts it, when it equals TB_SWITCHED_SET_OUTPUT_FAILED, or when it is
                        // 65532; any other code means Responding.
                        if (Infrastructure.DomainObjectFramework.Compiler.Utilities.IsMissingInAction((ushort)parameterValueUint) ||
                            parameterValueUint == (ushort)GulliverConstants.ProtocolConstants.TB_SWITCHED_SET_OUTPUT_FAILED ||
                            Infrastructure.DomainObjectFramework.Compiler.Utilities.IsBallastFailed((ushort)parameterValueUint) ||
                            parameterValueUint == 65532)
                        {
                            return (byte)DeviceResponseStateEnum.NotResponding;

                        }
                        return (byte)DeviceResponseStateEnum.Responding;
                    }

                    return Convert.ToByte(MonitorCache.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
                }
                else
                {
                    return (byte)DeviceResponseStateEnum.Unknown;
                }
            }
            byte deviceResponseState = (byte)DeviceResponseStateEnum.Unknown;
            List<byte> deviceResponseStateList = new List<byte>();
            foreach (MonitorIdentifier child in (monitorId as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
            {
                deviceResponseStateList.Add(GetDeviceResponseState(child));
            }

            if (deviceResponseStateList.Count == 0)
            {
                deviceResponseState = (byte)DeviceResponseStateEnum.Responding;
            }

            // Children are folded only under a DeviceResponseStateBallast composite. For any other
            // type the loop changes nothing, so a composite with children stays Unknown, for
            // example one whose only child is Responding.
            foreach (byte state in deviceResponseStateList)
            {
                // the first node in unknown or not-responding state decides the overall state.
                // if all nodes are responding, or there are no nodes, the state is responding.
                if ((monitorId as CompositeMonitorIdentifier).MonitorValueCalculatorType == MonitorValueCalculatorType.DeviceStateForConnectedBallasts)
                {
                    if (state == (byte)DeviceResponseStateEnum.Unknown)
                    {
                        deviceResponseState = (byte)DeviceResponseStateEnum.Unknown;
                        break;
                    }
                    else if (state == (byte)DeviceResponseStateEnum.NotResponding)
                    {
                        deviceResponseState = (byte)DeviceResponseStateEnum.NotResponding;
                        break;
                    }
                    else
                    {
                        deviceResponseState = (byte)DeviceResponseStateEnum.Responding;
                    }
                }
            }
            MonitorValue currentValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
            if (currentValue == null || (currentValue != null && Convert.ToByte(currentValue.ParameterValue) != deviceResponseState))
            {
                MonitorValue calcResult = new MonitorValue(monitorId, deviceResponseState);
                calculatedValues.Add(calcResult);
                MonitorCache.Instance.UpdateLastUpdatedValue(calcResult);
            }

            return deviceResponseState;
        }
    }
}
