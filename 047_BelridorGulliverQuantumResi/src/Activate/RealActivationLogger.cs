/*
 * Implements IActivationLogger by passing each event name and property dictionary unchanged to
 * DaldeVoUtilities: channel activity events go to LogChannelActivityEvent and
 * other activity events go to LogAppCenterEvent, with no filtering.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    [BelridorLogging]

    internal class RealActivationLogger : IActivationLogger
    {
        public void LogChannelActivityEvent(string eventName, IDictionary<string, string> fullProperties)
        {
            DaldeVoUtilities.LogChannelActivityEvent(eventName, fullProperties);
        }

        public void LogActivityEvent(string eventName, IDictionary<string, string> fullProperties)
        {
            DaldeVoUtilities.LogAppCenterEvent(eventName, fullProperties);
        }
    }
}
