/*
 * Wraps a list of alert objects as event data that handlers read through Values. The constructor
 * keeps the caller's list reference without copying it, so the sender and every handler see the
 * same list, including any change made after raising the event.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    [BelridorLogging]
    public class AlertEventArgs : EventArgs
    {
        private List<AlertObject> values;

        #region initializers

        public AlertEventArgs(List<AlertObject> alerts)
        {
            this.values = alerts;
        }

        #endregion
        #region properties

        public List<AlertObject> Values
        {
            get { return values; }
        }
        private static ILogger<AlertEventArgs> Log => BelridorLogging<AlertEventArgs>.Log;
        #endregion
    }
}
