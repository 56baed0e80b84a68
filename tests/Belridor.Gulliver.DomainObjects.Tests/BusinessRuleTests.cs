using System.Net;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>The processor system's owner type, standing for ProcessorSystem while that class is not yet in the build.</summary>
internal sealed class DnsOwner
{
}

[Collection("Configured")]
public class BusinessRuleTests
{
    [Fact]
    public void ReservedDnsAddressIsRefusedAndAnOrdinaryOneGoesThrough()
    {
        // As ProcessorSystem registers the rule on its DNS addresses; creating a rule registers it with the manager.
        ValidateIPAddressNotUsingReservedAddressRule.Create(typeof(DnsOwner), "PreferredDnsAddress", "VALIDATION_IP_ADDRESS_RESERVED");
        var manager = BusinessRuleManager.Instance;

        manager.PreValidate(typeof(DnsOwner), null, "PreferredDnsAddress", IPAddress.Parse("192.168.1.20"));
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(DnsOwner), null, "PreferredDnsAddress", IPAddress.Parse("127.0.0.1")));
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(DnsOwner), null, "PreferredDnsAddress", IPAddress.Parse("224.0.37.1")));
    }
}
