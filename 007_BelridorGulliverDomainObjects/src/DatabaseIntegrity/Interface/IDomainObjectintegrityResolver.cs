using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.Interface
{
    /// <summary>
    /// Provides interface for DI integrity issue resolver implementation.
    /// </summary>
    interface IDomainObjectintegrityResolver
    {
        /// <summary>
        /// Gets the DI integrity issues if exists.
        /// </summary>
        /// <param name="domainObject">DI to check integrity issue.</param>
        IEnumerable<DatabaseIntegrityIssueDetail> GetIntegrityIssue(IDomainObject domainObject);
    }
}
