/*
 * Wraps a list of incoming command values as event data so handlers can read it through Values.
 * The list reference passed to the constructor is stored as is and not copied, so later changes
 * the sender makes to that list are visible to every handler.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

[BelridorLogging]
public class IncomingCommandEventArgs : EventArgs
{
    private List<IncomingCommandValue> values;
    #region init

    public IncomingCommandEventArgs(List<IncomingCommandValue> incomingCommandValues)
    {
        this.values = incomingCommandValues;
    }

    #endregion

    #region properties

    public List<IncomingCommandValue> Values
    {
        get { return values; }
    }
    private static ILogger<IncomingCommandEventArgs> Log => BelridorLogging<IncomingCommandEventArgs>.Log;
    #endregion
}
