/*
 * Internal provider contract for providers that draw on several domain object types, given in
 * SourceDomainObjectTypes.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    internal interface IDomainObjectListDataProvider : IDataProvider
    {
        List<ObjectType> SourceDomainObjectTypes { get; }
    }
}
