/*
 * Given a set of system ids, a provider returns the domain objects it keeps out of the transfer.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public interface INonTransferDataProvider
    {
        IEnumerable<IDomainObject> GetNonTransferData(IEnumerable<uint> systemIds);
    }
}
