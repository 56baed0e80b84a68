/*
 * Parameter kinds for project commands; Base64File is the only one besides Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    public enum ProjectCommandParameterType
    {
        Unknown = 0,
        Base64File = 1
    }
}
