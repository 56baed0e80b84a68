/*
 * Lets a caller see whether changes are waiting for transfer, list the registered compilers and
 * collect the domain objects that still need transferring. HasPendingChanges can be set as well as
 * read.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    public interface IPartialUpdateObjectTypeProvider
    {
        bool HasPendingChanges { get; set; }
        IEnumerable<ICompilerProcessor> ListOfRegisteredCompilers { get; }
        IEnumerable<IDomainObject> GetAllDomainObjectsThatNeedTransfer();
    }
}
