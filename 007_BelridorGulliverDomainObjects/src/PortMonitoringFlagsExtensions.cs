/*
 * Sets, clears and tests bits in PortMonitoringFlags. Because the enum is a value type, Set
 * returns a new value that callers must store, as Port does.
 */
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects
{
    public static class PortMonitoringFlagsExtensions
    {
        private static PortMonitoringFlags Add(this PortMonitoringFlags currentValue, PortMonitoringFlags value)
        {
            // A bitwise OR turns the given bits on and keeps the others.
            currentValue |= value;
            return currentValue;
        }
        private static PortMonitoringFlags Remove(this PortMonitoringFlags currentValue, PortMonitoringFlags value)
        {
            // ANDing with the complement clears only the given bits.
            currentValue &= ~value;
            return currentValue;
        }
        public static PortMonitoringFlags Set(this PortMonitoringFlags currentValue, PortMonitoringFlags value, bool set)
        {
            if (set)
                return Add(currentValue, value);
            return Remove(currentValue, value);
        }
        public static bool IsSet(this PortMonitoringFlags currentValue, PortMonitoringFlags value)
        {
            // Every bit of the mask must be present. For example, flags holding only LedMon give
            // false against LedMon|ZoneMon.
            return (currentValue & value) == value;
        }

    }
}
