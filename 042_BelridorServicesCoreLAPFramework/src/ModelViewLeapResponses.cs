/*
 * Declared nowhere in the first commit; written from their callers in 033 (SftpDatabaseDownloader,
 * CloudDatabaseDownloader, LinkRequestHandler, TransferDeviceStatusManager, SwitchLegRequestHandler,
 * ZoneRequestHandler): the replies to a database backup (the file package to fetch over SFTP), to
 * a read of a link's associated link nodes (each node with its parent device), to a switch-leg
 * identify command and to a chroma zone's tuning commands.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class BackupDatabaseResponse : LeapCommandResponse
    {
        public BackupDatabaseResponseBody Body { get; set; }
    }

    public class BackupDatabaseResponseBody : LeapCommandResponseBody
    {
        public SftpFileParameters FilePackage { get; set; }
    }

    public class LinkNodeExpandedDefinitionResponse : LeapCommandResponse
    {
        public LinkNodeExpandedDefinitionResponseBody Body { get; set; }
    }

    public class LinkNodeExpandedDefinitionResponseBody : LeapCommandResponseBody
    {
        public List<LinkNodeExpandedDefinition> LinkNodesExpanded { get; set; }
    }

    /// <summary>
    /// One link node with the device it belongs to.
    /// </summary>
    public class LinkNodeExpandedDefinition
    {
        public DeviceDefinition Parent { get; set; }
    }

    public class SwitchLegIdentifyCommandResponse : LeapCommandResponse
    {
        public LeapCommandResponseBody Body { get; set; }
    }

    public class ChromaZoneRequestResponse : LeapCommandResponse
    {
        public LeapCommandResponseBody Body { get; set; }
    }

    // Written from their callers in 033 (ProcessorTransferManagerBase, LeapDeviceUpdater,
    // RemoteProcessorFirmwareUpgradeManager, TransferStatusHelper): the reply to a device transfer
    // (its progress resources in the header), the list of firmware update sessions, the error code
    // of a refused firmware session and a device's firmware update state.
    public class DeviceTransferCommandResponse : LeapCommandResponse
    {
    }

    public class FirmwareUpdateSessionsCommandResponse : LeapCommandResponse
    {
        public FirmwareUpdateSessionsCommandResponseBody Body { get; set; }
    }

    public class FirmwareUpdateSessionsCommandResponseBody : LeapCommandResponseBody
    {
        public List<FirmwareUpdateSessionInformation> FirmwareUpdateSessions { get; set; }
    }

    /// <summary>
    /// Error codes of a refused BeginFirmwareUpdateSession; the number is not in the first commit.
    /// </summary>
    public enum BeginFirmwareUpdateSessionCommandErrorType
    {
        FirmwareUpdateInProgress = 1
    }

    public class DeviceFirmwareUpdateStatus
    {
        public bool UpdateRequired { get; set; }
    }
}
