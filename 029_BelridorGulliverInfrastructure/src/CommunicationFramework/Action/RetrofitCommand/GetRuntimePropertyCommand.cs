/*
 * Builds the request that reads a runtime property of a leaf object. All payload handling comes
 * from RuntimePropertyCommand, and this class only supplies the operation code.
 */
using System;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand
{
    /// <summary>
    /// This class is used to implement the GetRuntimePropertyCommand
    /// </summary>
    public class GetRuntimePropertyCommand : RuntimePropertyCommand
    {
        /// <summary>
        /// The token defaults to CancellationToken.None, so the request can only be cancelled if a
        /// token is passed in.
        /// </summary>
        public GetRuntimePropertyCommand(LeafMonitorIdentifier monitorId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            : base(monitorId, cancellationToken)
        {
        }

        public override ushort GetOperationId()
        {
            return (ushort)Operation.GetRuntimeProperty;
        }
    }
}
