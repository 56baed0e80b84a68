/*
 * Bundles public Action fields for a completed and a failed ExportToOQT operation, together with a
 * static logger for the class.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    [BelridorLogging]
    public class ExportToOQTCallback
    {
        public Action ExportToOQTCompleteCallback;
        public Action ExportToOQTFailCallback;
        private static ILogger<ExportToOQTCallback> Log => BelridorLogging<ExportToOQTCallback>.Log;
    }
}
