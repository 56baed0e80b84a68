/*
 * Implements IDelayProvider with a real Task.Delay; cancelling the token ends the wait with a
 * cancellation exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class SystemDelayProvider : IDelayProvider
    {
        public async Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            await Task.Delay(delay, cancellationToken);
        }
    }
}
