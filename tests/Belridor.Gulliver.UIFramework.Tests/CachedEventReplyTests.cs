using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Practices.Composite.Events;
using Xunit;

/// <summary>
/// A cached event whose subscriber replies by publishing it again delivers every payload once, in order.
/// </summary>
public class CachedEventReplyTests
{
    public sealed class Reply : CachedEvent<string>
    {
    }

    [Fact]
    public void ASubscriberThatPublishesAgainGetsEachPayloadOnceInOrder()
    {
        var reply = new EventAggregator().GetEvent<Reply>();
        var received = new List<string>();
        bool replied = false;
        reply.Subscribe(payload =>
        {
            received.Add(payload);
            if (!replied)
            {
                replied = true;
                reply.Publish("pong");
            }
        }, ThreadOption.PublisherThread, true, null);

        reply.Publish("ping");

        Assert.Equal(new[] { "ping", "pong" }, received);
    }
}
