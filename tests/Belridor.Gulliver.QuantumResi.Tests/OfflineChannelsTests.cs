using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.QuantumResi.Common;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// The offline sign-in (ShellViewModel.OnOpenOfflineServerModeProject) hands the user the four offline
/// channels by their display names; the user manager reads them as the channels of no product.
/// </summary>
[Collection("Cloud")]
public class OfflineChannelsTests
{
    [Fact]
    public void TheOfflineSignInGivesTheUserTheOfflineChannelsWhichOfferNoProduct()
    {
        UserManager.Instance.AuthenticateWithoutInternetAccess(true);
        try
        {
            Singleton<ProductTypeController>.Instance.SetOfflineServerModeChannels();

            User user = UserManager.Instance.GetCurrentUser();
            // The reader maps only the channels that offer a product; the offline ones carry no first-commit channel's bit
            // (GenericOffline was LDLegacymyRoom's bit, a Quantum channel).
            Assert.Equal(ChannelTypes.None, user.ChannelTypes);
            Assert.Equal(ChannelTypes.None, "GenericOffline".GetChannelTypeForDisplayName());
            Assert.Empty(Singleton<ProductTypeController>.Instance.AvailableProductTypes);
        }
        finally
        {
            UserManager.Instance.RemoveUserDetail();
        }
    }
}
