/*
 * Holds one row of the processor-to-system table: a processor's ID, its address inside its
 * processor system, that system's ID, its IP address and an optional certificate. Rows are built
 * from a project data reader, or from three numbers in the test constructor, and single fields are
 * then replaced through UpdateValue, keyed by column name.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;

[BelridorLogging]
internal class ProcessorToSystemMapInfo
{
    #region Constructor

    internal ProcessorToSystemMapInfo(IBelridorDataReader reader)
    {
        ProcessorID = reader.GetNotNullUInt32("ProcessorID");
        AddressOfProcessorInSystem = reader.GetNotNullUInt32("AddressOfProcessorInSystem");
        ProcessorSystemID = reader.GetNotNullUInt32("ProcessorSystemID");
        ProcessorIPAddress = reader.GetString("IPAddress");

        // The certificate column may be null; then no certificate is built and
        // ProcessorCertificate stays null.
        byte[] certificateData = reader.GetBinary("ProcessorCertificate");
        if (certificateData != null)
            ProcessorCertificate = X509CertificateBuilder.CreateNewX509Certificate(certificateData);
    }

    /// <summary>Constructor used only for testing</summary>
    internal ProcessorToSystemMapInfo(
        uint processordDomainObjectId,
        uint addressOfProcessorInSystem,
        uint systemDomainObjectId)
    {
        // IP address and certificate are not set here and stay null.
        ProcessorID = processordDomainObjectId;
        AddressOfProcessorInSystem = addressOfProcessorInSystem;
        ProcessorSystemID = systemDomainObjectId;
    }

    #endregion Constructor

    #region Public Methods and Properties

    public uint ProcessorID { get; private set; }
    public uint AddressOfProcessorInSystem { get; private set; }
    public uint ProcessorSystemID { get; private set; }
    public X509Certificate2 ProcessorCertificate { get; private set; }
    public string ProcessorIPAddress { get; private set; }

    /// <summary>
    /// Keys are column names, so the IP address is set by "IPAddress" rather than by the property
    /// name; a name that matches no case is ignored without error.
    /// </summary>
    public void UpdateValue(string propertyName, object propertyValue)
    {
        switch (propertyName)
        {
            // This is an unboxing cast, so the value must be a boxed uint; a boxed int or long
            // throws InvalidCastException, unlike the Convert calls used in ProcessorSystemInfo.
            case "ProcessorID": ProcessorID = (uint)propertyValue; break;
            case "AddressOfProcessorInSystem": AddressOfProcessorInSystem = (uint)propertyValue; break;
            case "ProcessorSystemID": ProcessorSystemID = (uint)propertyValue; break;
            // The as operator gives null for any value that is not an X509Certificate2, so such a
            // value clears the certificate.
            case "ProcessorCertificate": ProcessorCertificate = propertyValue as X509Certificate2; break;
            case "IPAddress": ProcessorIPAddress = Convert.ToString(propertyValue); break;
        }
    }
    #endregion Public Methods and Properties
}
