/*
 * Contract for logging a named activation event with string properties, with separate entries for
 * channel activity and general activity.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    interface IActivationLogger
    {
        void LogChannelActivityEvent(string eventName, IDictionary<string, string> fullProperties);
        void LogActivityEvent(string eventName, IDictionary<string, string> fullProperties);
    }
}
