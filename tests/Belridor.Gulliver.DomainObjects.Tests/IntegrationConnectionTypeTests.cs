using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The integration device's mTLS tick (033 ThirdPartyDeviceModelView, WPF here) stores SecureElementBasedmTLS when
/// ticked and RawTCPConnection when unticked; 007's rule, as ThirdPartyDevice registers it, takes the socket connection on
/// any product and the secure element on a QSProcessor alone.
/// </summary>
[Collection("Configured")]
public class IntegrationConnectionTypeTests
{
    [Fact]
    public void TheTickedAndUntickedConnectionTypesPassTheRuleWhereTheirProductsAllow()
    {
        ValidateIntegrationDeviceConnectionTypeRule.Create(typeof(ThirdPartyDevice), "IntegrationDeviceConnectionType", I18NConstants.IntegrationDeviceConnectionTypeNotSupported);
        var device = (ThirdPartyDevice)RuntimeHelpers.GetUninitializedObject(typeof(ThirdPartyDevice));
        var manager = BusinessRuleManager.Instance;
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        ProductType before = configuration.ProductType;
        try
        {
            configuration.SetProductType(ProductType.Quantum);
            manager.PreValidate(typeof(ThirdPartyDevice), device, "IntegrationDeviceConnectionType", IntegrationDeviceConnectionType.RawTCPConnection);
            Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(ThirdPartyDevice), device, "IntegrationDeviceConnectionType", IntegrationDeviceConnectionType.SecureElementBasedmTLS));
            configuration.SetProductType(ProductType.QSProcessor);
            manager.PreValidate(typeof(ThirdPartyDevice), device, "IntegrationDeviceConnectionType", IntegrationDeviceConnectionType.SecureElementBasedmTLS);
        }
        finally
        {
            configuration.SetProductType(before);
        }
    }
}
