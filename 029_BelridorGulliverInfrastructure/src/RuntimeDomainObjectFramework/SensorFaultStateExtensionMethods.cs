/*
 * Turns a sensor fault state into a fixed priority rank from 0 to 5, so callers can order zones by
 * how serious their sensor's fault is.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
	public static class SensorFaultStateExtensionMethods
	{
        /// <summary>
        /// Gets the priority assigned to any zone containing a sensor in the specified fault state.  Lower numbers are 
        /// higher priority (used when deciding which zones to add points to situations's diagnostic context, or which 
        /// zone to use as a situation's associated zone)
        /// </summary>
        /// <param name="faultState"></param>
        /// <returns></returns>
        public static byte GroupFaultPriority(this SensorFaultState faultState)
        {
            byte groupFaultPriority;
            // Ranks follow the case order. For example, a zone whose sensor is SENSOR_LOW_BATTERY
            // (3) outranks one in QSM_WAIT (4) but gives way to QSM_VANISHED (2). Any value
            // without a case, such as a number cast to SensorFaultState, throws
            // ArgumentOutOfRangeException, so a new enum member needs its own case here.
            switch(faultState)
            {
                // Highest priority (lowest number)
                case SensorFaultState.UNKNOWN:
                    groupFaultPriority = 0;
                    break;
                case SensorFaultState.SENSOR_VANISHED:
                    groupFaultPriority = 1;
                    break;
                case SensorFaultState.QSM_VANISHED:
                    groupFaultPriority = 2;
                    break;
                case SensorFaultState.SENSOR_LOW_BATTERY:
                    groupFaultPriority = 3;
                    break;
                case SensorFaultState.QSM_WAIT:
                    groupFaultPriority = 4;
                    break;
                // Lowest priority (highest number)
                case SensorFaultState.NORMAL:
                    groupFaultPriority = 5;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(faultState));
            }
            return groupFaultPriority;
        }
	}
}
