using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Represents the name of the delegate that handles the DBObjAuditEvent.
    /// </summary>
    /// <param name="sender">Represents the object that raised the DBObjAuditEvent.</param>
    /// <param name="e">Represents the event data</param>
    public delegate bool AuditResultsEventHandler(object sender, AuditResultsEventArgs e);
}
