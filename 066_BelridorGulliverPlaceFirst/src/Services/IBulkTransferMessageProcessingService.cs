/*
 * Contract for transferring many systems remotely in one call, returning a success flag. It also
 * reports a per-system transfer error to the cloud by place, session and cluster.
 */
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst.MessagePayload;

using System;

namespace Belridor.Gulliver.PlaceFirst.Services
{
    public interface IBulkTransferMessageProcessingService
    {
        bool MultiSystemRemoteTransfer(BulkRemoteTransferDto bulkRemoteTransferDto);
        void ReportBulkTransferErrorToCloud(Guid placeId, string transferSessionId, Guid systemClusterId, SystemSessionError<ISystemSessionError> systemSessionError);        
    }
}
