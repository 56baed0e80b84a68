using System.Net;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

[Collection("Configured")]
public class BusinessRuleTests
{
    [Fact]
    public void ReservedDnsAddressIsRefusedAndAnOrdinaryOneGoesThrough()
    {
        // As ProcessorSystem registers the rule on its DNS addresses; creating a rule registers it with the manager.
        ValidateIPAddressNotUsingReservedAddressRule.Create(typeof(ProcessorSystem), "PreferredDnsAddress", "VALIDATION_IP_ADDRESS_RESERVED");
        var manager = BusinessRuleManager.Instance;

        manager.PreValidate(typeof(ProcessorSystem), null, "PreferredDnsAddress", IPAddress.Parse("192.168.1.20"));
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(ProcessorSystem), null, "PreferredDnsAddress", IPAddress.Parse("127.0.0.1")));
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(ProcessorSystem), null, "PreferredDnsAddress", IPAddress.Parse("224.0.37.1")));
    }

    [Fact]
    public void ProxyHostNamesAreCheckedByTheirKind()
    {
        // As ProcessorSystem registers the host-name rule on its proxy settings.
        IsHostNameValidRule.Create(typeof(ProcessorSystem), "HttpsProxyHostname", I18NStringKey.ProxyAddressValidationErrorMsg);
        IsHostNameValidRule.Create(typeof(ProcessorSystem), "SocksProxyHostname", I18NStringKey.ProxyAddressValidationErrorMsg);
        var manager = BusinessRuleManager.Instance;

        manager.PreValidate(typeof(ProcessorSystem), null, "HttpsProxyHostname", "proxy.site-7.example");
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(ProcessorSystem), null, "HttpsProxyHostname", "proxy_site"));
        // An IPv6 address is refused for the HTTPS proxy and taken for the SOCKS proxy.
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(ProcessorSystem), null, "HttpsProxyHostname", "fe80::1"));
        manager.PreValidate(typeof(ProcessorSystem), null, "SocksProxyHostname", "fe80::1");
    }
}

[Collection("Configured")]
public class ProjectRuleTests
{
    [Fact]
    public void ProjectIdAndNameAreCheckedByTheRulesTheProjectRegisters()
    {
        // The project registers its rules in its static constructor, as the program does when it first touches Project.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Project).TypeHandle);
        var manager = BusinessRuleManager.Instance;

        manager.PreValidate(typeof(Project), null, "MyProjectsProjectId", "AB12");
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(Project), null, "MyProjectsProjectId", "AB-12"));
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(Project), null, "MyProjectsProjectId", new string('7', 51)));
        manager.PreValidate(typeof(Project), null, "Name", "Hotel lobby");
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(Project), null, "Name", "Hotel/lobby"));
    }
}
