/*
 * Computes the fault state of a sensor group by walking its identifier tree. Leaves read their
 * state from the monitor cache. Each composite level feeds its children's states into a priority
 * queue and takes the first dequeued state as its own. Every composite level whose state changed,
 * nested subgroups included, is added to the result list and written to the cache.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.RuntimeServer
{
    class SensorGroupFaultStateCalculator : IMonitorValueCalculateStrategy
    {
        #region Private Fields

        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion

        #region IMonitorValueCalculateStrategy Members

        /// <summary>
        /// Returns the changed values for the whole tree in recursion order, nested groups before
        /// their parent. The list is the reused field, cleared on each call.
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue(monitorId);
            return calculatedValues;
        }

        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.Exception_MethodNotSupported, "SensorGroupFaultCalculator", "CalculateValue"));  
        }
        #endregion

        #region Private Functions

        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }
        
        private SensorFaultState GetValue(MonitorIdentifier monitorId)
        {
            // A leaf never adds a value of its own; its state only feeds its parent's calculation.
            if (monitorId is LeafMonitorIdentifier)
            {
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null && Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null )
                {
                    // Enum.Parse accepts either the member name or its number as text, so the
                    // cached value may be stored in either form.
                    return (SensorFaultState)Enum.Parse(typeof(SensorFaultState), Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue.ToString());
                }
                else
                {
                    return SensorFaultState.Invalid;
                }
            }

            // Queue capacity is the number of SensorFaultState members, one for each possible
            // priority.
            PriorityQueue<SensorFaultState> queue = new PriorityQueue<SensorFaultState>(Convert.ToUInt16(Enum.GetValues(typeof(SensorFaultState)).Length));
            foreach (MonitorIdentifier childMonitorId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                SensorFaultState state = GetValue(childMonitorId);
                queue.Enqueue(state, (ushort)SensorFaultStateExtensionMethods.GroupFaultPriority(state));
            }
            // The group takes whichever state the queue yields first for the priorities given by
            // GroupFaultPriority.
            SensorFaultState groupFaultState = queue.Dequeue();

            MonitorValue value = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            // A value is emitted when there was no cached state and the new one is not Invalid, or
            // when the cached state differs. Example: with no cached value and an Invalid result,
            // nothing is emitted and the cache is not written.
            if ((value == null || value.ParameterValue == null) && groupFaultState != SensorFaultState.Invalid
                || (value != null && GetState(value) != groupFaultState))
            {
                MonitorValue monitorValue = new MonitorValue(monitorId, groupFaultState);
                calculatedValues.Add(monitorValue);
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);
            }
            return groupFaultState;
        }

        private SensorFaultState GetState(MonitorValue value)
        {
            if(value.ParameterValue != null )
            {
                // A cached group value is converted to a byte and cast back to the enum; a null
                // parameter reads as Invalid.
                return (SensorFaultState)Convert.ToByte(value.ParameterValue);
            }
            
            return SensorFaultState.Invalid;
        }
        #endregion
    }
}
