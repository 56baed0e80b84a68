/*
 * Walks data for the listed system ids; the token lets a caller stop the walk early.
 */
using System.Collections.Generic;
using System.Threading;

namespace Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter
{
    public interface IDataTraverser
    {
        void Traverse(IEnumerable<uint> transferToSystemsList, CancellationToken cancellationToken);
    }
}
