using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A smart lamp, asked for under the type the lamp list passes, meets the auto-link provider's device case.
/// </summary>
[Collection("Configured")]
public class SmartLampAutoLinkTests
{
    [Fact]
    public void ASmartLampGetsTheDeviceAutoLinkHandler()
    {
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        ProductType before = configuration.ProductType;
        try
        {
            configuration.SetProductType(ProductType.RadioRA2);
            var processor = (Processor)Activator.CreateInstance(typeof(Processor), nonPublic: true)!;
            Assert.IsType<DeviceAutoLinkConnectionHandler>(AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(ObjectType.SmartLamp, processor));
        }
        finally
        {
            configuration.SetProductType(before);
        }
    }
}
