/*
 * Project commands; TransferProjectFile is the only one besides Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    public enum ProjectCommandType
    {
        Unknown = 0,
        TransferProjectFile = 1
    }
}
