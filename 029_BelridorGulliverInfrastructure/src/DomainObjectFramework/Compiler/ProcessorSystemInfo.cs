/*
 * Holds one row of the processor-system table: the system's ID, its address within the domain, a
 * multicast address, a TCP address and optional port with a flag choosing TCP, and an optional
 * subsystem certificate. Rows come from a project data reader or from the unit-test constructor,
 * and single fields are then replaced through UpdateValue by column name.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;

[BelridorLogging]
internal class ProcessorSystemInfo
{
    #region Constructor

    /// <summary>Constructor</summary>
    internal ProcessorSystemInfo(IBelridorDataReader dataReader)
    {
        ProcessorSystemID = dataReader.GetNotNullUInt32("ProcessorSystemID");
        AddressOfSystemInDomain = dataReader.GetNotNullUInt32("AddressOfSystemInDomain");
        MulticastAddress = dataReader.GetString("MulticastAddress");
        TcpAddress = dataReader.GetString("TcpAddress");
        TcpPort = dataReader.GetUInt32("TcpPort");
        UseTcpConnection = dataReader.GetBool("UseTcpConnection");

        // A null certificate column skips the build and leaves SubsystemCertificate null.
        byte[] certificateData = dataReader.GetBinary("SubsystemCertificate");
        if (certificateData != null)
            SubsystemCertificate = X509CertificateBuilder.CreateNewX509Certificate(certificateData);
    }

    /// <summary>Constructor used only for unit tests</summary>
    internal ProcessorSystemInfo(
        uint systemDomainObjectId,
        uint addressOfSystemInDomain,
        string multicastAddress,
        string tcpAddress,
        uint? tcpPort,
        bool useTcpConnection)
    {
        // No certificate is taken here, so SubsystemCertificate stays null.
        ProcessorSystemID = systemDomainObjectId;
        AddressOfSystemInDomain = addressOfSystemInDomain;
        MulticastAddress = multicastAddress;
        TcpAddress = tcpAddress;
        TcpPort = tcpPort;
        UseTcpConnection = useTcpConnection;
    }
    #endregion Constructor

    #region Public Methods and  Properties

    public uint ProcessorSystemID { get; private set; }
    public uint AddressOfSystemInDomain { get; private set; }
    public string MulticastAddress { get; private set; }
    public string TcpAddress { get; private set; }
    public uint? TcpPort { get; private set; }
    public bool UseTcpConnection { get; private set; }
    public X509Certificate2 SubsystemCertificate { get; private set; }

    /// <summary>
    /// Values pass through Convert, so a boxed int, long or numeric string is accepted for the
    /// numeric fields and turned into uint; Convert throws OverflowException for negative or
    /// too-large numbers. Names that match no case are ignored.
    /// </summary>
    public void UpdateValue(string propertyName, object propertyValue)
    {
        switch (propertyName)
        {
            case "ProcessorSystemID": ProcessorSystemID = Convert.ToUInt32(propertyValue); break;
            case "AddressOfSystemInDomain": AddressOfSystemInDomain = Convert.ToUInt32(propertyValue); break;
            case "MulticastAddress": MulticastAddress = Convert.ToString(propertyValue); break;
            case "TcpAddress": TcpAddress = Convert.ToString(propertyValue); break;
            // Convert.ToUInt32 alone would turn null into 0, so the null check keeps "no port"
            // apart from port 0.
            case "TcpPort": TcpPort = propertyValue == null ? null : (uint?)Convert.ToUInt32(propertyValue); break;
            // A null value becomes false here, turning the TCP connection off.
            case "UseTcpConnection": UseTcpConnection = Convert.ToBoolean(propertyValue); break;
            case "SubsystemCertificate": SubsystemCertificate = propertyValue as X509Certificate2; break;
        }
    }
    #endregion Public Properties and Methods
}
