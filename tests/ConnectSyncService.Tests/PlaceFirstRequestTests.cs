/*
 * Builds a fresh container holding a UI event messenger, installs it as the shared service
 * locator's container, then sends the place-first request service a PWALoadedMessage and gathers
 * what it raises through ResponseCreated. The test waits for the answer, parses the one expected
 * reply as a SetContext message, and checks that it carries the signed-in user's token, an online
 * flag and the OpenArtifactRequest capability, while the filtered log text of that same reply
 * leaves the token out.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using CommunityToolkit.Mvvm.Messaging;
using Unity;
using Xunit;

namespace ConnectSyncService.Tests;

/// <summary>
/// 066's side of the embedded place-first page (PlaceFirstRequestService), for the signed-in user of this folder's fixture:
/// the page's requests in, its answers out through ResponseCreated, with the bootstrapper's event messenger.
/// </summary>
public class PlaceFirstRequestTests(SignedInService service) : IClassFixture<SignedInService>
{
    [Fact]
    public async Task ThePageIsAnsweredWithTheSignedInContextWhichIsLoggedWithoutTheToken()
    {
        var container = new UnityContainer();
        container.RegisterInstance<IUIEventMessenger>(new UIEventMessenger(new StrongReferenceMessenger(), null));
        Singleton<ServiceLocator>.Instance.Container = container;
        var requests = new PlaceFirstRequestService(null!, null!);
        var answers = new List<string>();
        requests.ResponseCreated += (_, answer) => answers.Add(answer);

        requests.ProcessRequest("{\"type\":\"PWALoadedMessage\",\"id\":\"1\"}");
        // Waits at most 50 × 100 ms, about 5 s, and stops as soon as the first answer arrives.
        for (int i = 0; i < 50 && answers.Count == 0; i++)
        {
            await Task.Delay(100);
        }

        Assert.True(PlaceFirstMessageDto.TryParse(Assert.Single(answers), out PlaceFirstMessageDto context, typeof(SetContextDto)));
        var payload = (SetContextDto)context.Payload!;
        Assert.Equal(("SetContext", UserManager.Instance.SecurityToken, false), (context.MessageType, payload.Token, payload.IsOffline));
        Assert.Contains("OpenArtifactRequest", payload.Capabilities);
        Assert.DoesNotContain(payload.Token, requests.GetFilteredLogMessage(answers[0]));
    }
}
