using Belridor.Services.Core.LAPFramework.Enums;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The NTP configuration the processor settings screen gives a typed host name (Static) is the one the
/// time-source display shows with that host name.
/// </summary>
[Collection("Configured")]
public class NtpServerDisplayTests
{
    [Fact]
    public void AStaticTimeServerIsShownByItsHostName()
    {
        string shown = new NtpServerProperties { ConfigurationType = NtpServerConfigurationType.Static, Hostname = "time.lan" }.ToString();
        Assert.Contains("time.lan", shown);
        Assert.DoesNotContain("time.lan", new NtpServerProperties { ConfigurationType = NtpServerConfigurationType.DHCP, Hostname = "time.lan" }.ToString());
    }
}
