/*
 * Checks how the engraving fetch queue behaves when an id is subscribed again from inside its own
 * callback. Each test signs a user in and runs Init, and Dispose tears the container down and
 * removes the user detail, so each test gets a new queue.
 */
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Xunit;

namespace Belridor.Gulliver.Engraving.Tests;

/// <summary>Faults mended in the queue of engraving fetches that EngravingServicesContainer.Init makes.</summary>
public class EngravingFetchQueueTests : IClassFixture<ServiceFolder>, IDisposable
{
    public EngravingFetchQueueTests(ServiceFolder folder)
    {
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
        EngravingServicesContainer.Init();
    }

    public void Dispose()
    {
        EngravingServicesContainer.TearDown();
        UserManager.Instance.RemoveUserDetail();
    }

    [Fact]
    public void AnIdSubscribedAgainWhileItsCallbackRunsIsFetchedAgain()
    {
        IEngravingRequestQueueHandler queue = EngravingServicesContainer.GetEngravingRequestQueueHandler();
        Guid id = Guid.NewGuid();
        var second = new TaskCompletionSource<Guid>();

        // The inner Subscribe runs while the first callback is still running. The second callback
        // completing the task within 30 seconds shows that the id was queued and fetched again
        // rather than dropped.
        queue.Subscribe(id, (_, _) => queue.Subscribe(id, (guid, _) => second.SetResult(guid)));

        Assert.True(second.Task.Wait(TimeSpan.FromSeconds(30)));
        Assert.Equal(id, second.Task.Result);
    }
}
