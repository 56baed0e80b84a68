namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Interface for Sensor Incompatible Cache Manager Resolver for getting sensor 
    /// incompatible connection calculator
    /// </summary>
    public interface ISensorIncompatibleConnectionsCalculatorResolver
    {
        /// <summary>
        /// Resolve sensor incompatible connections calculator
        /// </summary>
        /// <returns>The <see cref="ISensorIncompatibleConnectionsCalculator"/></returns>
        ISensorIncompatibleConnectionsCalculator ResolveSensorIncompatibleConnectionsCalculator();
    }
}
