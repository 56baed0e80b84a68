/*
 * Contract for bulk operations across many systems: on-premises upload, migration from server mode
 * and firmware upgrade. The methods return nothing; results for each system come through the
 * OnSystemResultReceived event.
 */
using Belridor.Gulliver.PlaceFirst.MessagePayload;

using System;

namespace Belridor.Gulliver.PlaceFirst.Services
{
    public interface IXCBulkOperationMessageProcessingService
    {
        event Action<XCBulkOperationSystemResult> OnSystemResultReceived;

        void MultiSystemOnPremUpload(BulkUploadDto bulkUploadDto, string placeXid, string localPackagePath);
        void BulkMigrationToBelridorConnectFromServerMode(BulkUploadDto bulkMigrationToBelridorConnectDto, string localPackagePath);
        void MultiSystemQSFirmwareUpgrade(BulkUploadDto bulkQSFirmwareUpgradeDto);
    }
}
