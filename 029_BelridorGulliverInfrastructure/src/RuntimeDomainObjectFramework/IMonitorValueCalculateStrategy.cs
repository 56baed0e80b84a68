namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface that specifies the contract for the composte subscriber.
    /// </summary>
    public interface IMonitorValueCalculateStrategy
    {
        /// <summary>
        /// Calculate the value for the given monitor id.
        /// </summary>
        /// <param name="id">Monitor id value that is to be calculated.</param>
        /// <returns>Calculated value for the monitor id.</returns>
        object CalculateValue(MonitorIdentifier id);

        /// <summary>
        /// Gets the child composite monitor values for the specified parent monitor.
        /// </summary>
        /// <param name="monitorId">Monitor Id for which child composite values are to be obtained.</param>
        /// <returns>Child composite monitor values of parent monitor Id.</returns>
        List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId);
    }
}
