/*
 * Holds the parameters for one remote transfer: place and system ids, the transfer file path and
 * session id, plus a cancellation token and a status object that callers can supply through init.
 */
using System;
using System.Threading;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;

namespace Belridor.ProcessorTransfer
{
    public class RemoteTransferViaBackgroundWorkerRequest : ITransferRequest
    {
        public RemoteTransferViaBackgroundWorkerRequest(Guid placeId, Guid systemId, string transferFilePath, string sessionId)
        {
            SystemId = systemId;
            TransferFilePath = transferFilePath;
            SessionId = sessionId;
            PlaceId = placeId;
            // Each request gets its own fresh status object unless an object initializer replaces
            // it.
            TransferStatus = new TransferStatusObject();
        }
        public Guid SystemId { get; }
        public string TransferFilePath { get; }
        public string SessionId { get; }
        public Guid PlaceId { get; }
        /// <summary>
        /// When not set, this is the default token, which is never cancelled.
        /// </summary>
        public CancellationToken CancellationToken { get; init; }
        public TransferStatusObject TransferStatus { get; init; }
    }
}
