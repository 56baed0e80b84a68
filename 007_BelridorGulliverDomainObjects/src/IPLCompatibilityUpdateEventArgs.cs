/*
 * Carries a compatibility result as a property-change notification, under the property name the
 * validator supplies, so handlers can treat it like a PropertyChanged event and read the result.
 */
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class IPLCompatibilityUpdateEventArgs : PropertyChangedEventArgs
    {
        public IPLCompatibilityTestResult IPLCompatibilityTestResult { get; private set; }

        private static ILogger<IPLCompatibilityUpdateEventArgs> Log => BelridorLogging<IPLCompatibilityUpdateEventArgs>.Log;

        internal IPLCompatibilityUpdateEventArgs(string propertyName, IPLCompatibilityTestResult compatibilityTestResult) : base(propertyName)
        {
            this.IPLCompatibilityTestResult = compatibilityTestResult;
        }
    }
}
