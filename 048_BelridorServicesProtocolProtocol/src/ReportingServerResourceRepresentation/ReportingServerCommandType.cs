/*
 * Reporting server commands that export or import logging data; zero is Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportingServerResourceRepresentation
{
    public enum ReportingServerCommandType
    {
        Unknown = 0,
        ExportLoggingData = 1,
        ImportLoggingData = 2 
    }
}
