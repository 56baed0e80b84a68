using System.Net;
using Belridor.Services.Core.LeapClientFramework.Tests;
using Xunit;

namespace Belridor.Services.Core.MQTTFramework.Tests;

/// <summary>
/// A publish that reaches no client is reported as not sent.
/// </summary>
public class UnsentPublishTests
{
    [Fact]
    public void APublishWithNoClientToSendItIsReportedAsNotSent()
    {
        var strategy = new MqttCommunicationClientStrategy(IPAddress.Loopback, new TaskWorkSequencer()) { IsConnected = true };

        Assert.False(strategy.Publish("{\"CommuniqueType\":\"ReadRequest\"}"));
    }
}
