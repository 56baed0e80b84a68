/*
 * Supplies the files for a firmware upload and receives its progress. It holds file names per
 * system id, a device-to-Windows file name mapping and file contents by name. Callbacks fire at
 * clean start, at upload start and on progress.
 */
using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IFirmwareFileUploadRequester
    {
        Dictionary<uint, List<string>> SystemIdToFileNames { get; }

        Dictionary<string, string> DeviceFileNameToWindowsFilename { get; }

        Dictionary<string, Byte[]> FirmwareFiles { get; }

        void OnCleanFileSystemStart();

        void OnFileUploadStart();

        void NotifyFileUploadProgress(int totalNumberOfFilesToBeSent, int totalNumberOfFilesSent,
            List<ProgressInfo> firmwareFileUploadProgressData);
    }
}
