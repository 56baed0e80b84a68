/*
 * Result codes for a data file transfer. 6 has no member, 7 has the same name and value as
 * DatabaseProcessFlatFileResponse.ObjectActionGenericError, and Unknown is 65535, the largest
 * ushort value.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;

public enum DataFileTransferResponse
{
    Ok = 0,

    FileAlreadyExists = 1,

    TransferAlreadyInProgress = 2,

    NotEnoughMemory = 3,

    AllBlocksNotReceived = 4,

    OtherFailure = 5,

    //DataTransferPSE
    ObjectActionGenericError = 7,

    Unknown = 65535
}
