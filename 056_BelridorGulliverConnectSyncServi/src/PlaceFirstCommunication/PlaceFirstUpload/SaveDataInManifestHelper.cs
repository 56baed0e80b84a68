/*
 * Serializes an upload message object to a manifest file in the request folder, using the local
 * file service for that folder; it logs before and after the write and never throws.
 */
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.PlaceFirst;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication.PlaceFirstUpload
{
    [BelridorLogging]
    internal static class SaveDataInManifestHelper
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        /// <summary>
        /// Save the file inbetween to allow recovery on failure or for debugging purpose
        /// </summary>
        /// <param name="dto">Data Transfer Object to be saved inside the manifest</param>
        /// <param name="requestFolder">Folder path where manifest is getting stored</param>
        internal static void AddDetailsInManifestFile(PlaceFirstMessageDto dto, string requestFolder)
        {
            try
            {
                Log.LogInformation("Writing save Manifest request in {RequestFolder}", requestFolder);
                // The service resolved for requestFolder writes dto as JSON under the name
                // Manifest.json in that folder.
                ConnectSyncServicesContainer.GetLocalFileService(requestFolder).Write(dto, "Manifest.json");
                Log.LogInformation("Save request Manifest written in {RequestFolder}", requestFolder);
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, so the caller goes on as if the manifest
                // had been saved and gets no signal that it was not.
                Log.LogError(ex, "File upload details could not be saved in manifest file for request:{RequestFolder}", requestFolder);
            }
        }
    }
}
