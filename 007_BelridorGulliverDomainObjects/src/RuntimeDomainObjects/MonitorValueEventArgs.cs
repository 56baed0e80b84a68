/*
 * Wraps a list of monitor values as event data that handlers read through Values. The list is
 * stored by reference rather than copied, so handlers and the sender share the same list and a
 * null list reaches handlers as null.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    [BelridorLogging]
    public class MonitorValueEventArgs : EventArgs
    {
        private List<MonitorValue> values;

        #region init

        public MonitorValueEventArgs(List<MonitorValue> monitorValues)
        {
            this.values = monitorValues;
        }

        #endregion
        #region properties

        public List<MonitorValue> Values
        {
            get { return values; }
        }
        private static ILogger<MonitorValueEventArgs> Log => BelridorLogging<MonitorValueEventArgs>.Log;
        #endregion
    }
}
