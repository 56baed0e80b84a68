/*
 * Fetches support-file upload metadata from the IoT service, in a legacy form and a current form;
 * either result may be null.
 */
using Belridor.Gulliver.TelsaTra.Dto.UploadSupportFile;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra.Services.UploadSupportFile;

public interface IIoTSupportFileUploadApiService
{
    Task<IoTSupportFileUploadDto?> GetLegacySupportFileUploadMetaData(CancellationToken cancellationToken = default);

    Task<IoTSupportFileUploadDto?> GetSupportFileUploadMetaData(CancellationToken cancellationToken);
}
