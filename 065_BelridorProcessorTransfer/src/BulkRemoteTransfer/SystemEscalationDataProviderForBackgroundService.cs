/*
 * Answers escalation-data requests from the first processor system of the fetched project. The
 * device list comes from that system's cached model view, while the certificate and private key
 * are read directly from the system.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.BelteVan.Interfaces;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
using System.Security.Cryptography.X509Certificates;

namespace Belridor.ProcessorTransfer.BulkRemoteTransfer;

public class SystemEscalationDataProviderForBackgroundService : ISystemEscalationDataProvider
{    
    public MasterDeviceList GetMasterDeviceList(bool generateNew, bool allowEmpty = false)
    {
        // Index 0 is used on every call, so a project with no processor systems throws, and any
        // further systems are never consulted.
        var procSystemView = ModelViewCache.GetModelView<ProcessorSystemModelView>(Project.Fetch().AllProcessorSystems[0]);
        return procSystemView.GetMasterDeviceList(generateNew, allowEmpty);
    }

    public X509Certificate2 GetSubSystemCertificateV2()
    {
        return Project.Fetch().AllProcessorSystems[0].SubSystemCertificateV2;
    }

    public byte[] GetSubSystemPrivateKeyV2()
    {
        return Project.Fetch().AllProcessorSystems[0].SubSystemPrivateKeyV2;
    }
}
